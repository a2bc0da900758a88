/*
 * Settings window created once on first request, with the SetPutPage singleton placed in its
 * setPutHost content. Closing only hides the window, so every later show reuses the same window
 * and page.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Main.View.Setput
{
    /// <summary>
    /// 页签式设置页 SetPutPage 的宿主窗口，由 SetView.ShowSetWindow / HiddenSetWindow 显示和隐藏
    /// </summary>
    public partial class SetPutWindow : Window
    {
        private static SetPutWindow instance;
        private static object _lock = new object();

        public static SetPutWindow GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new SetPutWindow();
                    }
                }
            }
            return instance;
        }

        private SetPutWindow()
        {
            InitializeComponent();
            setPutHost.Content = SetPutPage.GetInstance();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 只隐藏，单例可再次显示
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A closed WPF Window cannot be shown again while the static instance still refers to
            // it, so the close is cancelled and the window is hidden instead.
            e.Cancel = true;
            this.Hide();
        }
    }
}
