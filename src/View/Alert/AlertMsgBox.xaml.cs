/*
 * Modeless message box that shows itself from the constructor, so creating one is enough and the
 * caller continues at once. OK closes it, and it can be dragged from anywhere.
 */
using System.Windows;
using System.Windows.Input;

namespace Main.View.Alert
{
    /// <summary>
    /// 提示框：创建即显示，点击确定关闭
    /// </summary>
    public partial class AlertMsgBox : Window
    {
        /// <summary>
        /// 显示提示框，居中于已显示过的所属窗口，否则居中于屏幕
        /// </summary>
        public AlertMsgBox(string title, string msg, Window owner)
        {
            InitializeComponent();
            this.Title = title;
            lblTitle.Text = title;
            lblMsg.Text = msg;
            // Only a loaded owner is attached, which keeps the box above that window.
            if (owner != null && owner.IsLoaded)
            {
                this.Owner = owner;
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            this.Show();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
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
