/*
 * Code-behind for the reminder popup. Clicking the close element stops the reminder through
 * RemindViewHandle and closes the window; pressing the left button elsewhere drags the window.
 */
using System.Windows;
using System.Windows.Input;
using Main.ImplViewHandle;

namespace Main.View.Reminder
{
    /// <summary>
    /// 到期提醒弹窗：显示提醒时间和内容，关闭时停止提示音
    /// </summary>
    public partial class Reminder : Window
    {
        public Reminder()
        {
            InitializeComponent();
        }

        private void close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RemindViewHandle.GetInstance().StopReminder();
            // Marking the event handled stops it from bubbling on to ancestor handlers, such as a
            // window-level drag handler.
            e.Handled = true;
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
