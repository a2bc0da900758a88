/*
 * Shows a draggable message dialog built from a caller-supplied window title, heading, message,
 * optional icon and up to two button captions; the constructor fills the XAML controls once, and a
 * left-button press on the window drags it.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;


namespace Com.Milefen.Main
{
    /// <summary>
    /// 弹出提示框
    /// </summary>
    public partial class AlertMessageBox : Window
    {

        /// <summary>
        /// 显示提示框，选择确认和取消按钮
        /// </summary>
        public AlertMessageBox(string windowTitle, string title, string msg, string imagePath, string yesText, string noText)
        {
            // A null or empty imagePath leaves the icon empty, and null button text collapses that button.
            // imagePath is read as a relative URI.
            InitializeComponent();
            this.Title = windowTitle;
            this.lblTitle.Text = title;
            this.lblMsg.Text = msg;

            if (!string.IsNullOrEmpty(imagePath))
            {
                this.imgTitle.Source = new BitmapImage(new Uri(imagePath, UriKind.Relative));
            }

            if (yesText == null)
            {
                this.btnYes.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.btnYes.Content = yesText;
            }

            if (noText == null)
            {
                this.btnNo.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.btnNo.Content = noText;
            }
            // Only a lone yes button gets this fixed margin in place of its XAML one, so its
            // placement changes when the no button is collapsed.
            if (yesText != null && noText == null)
            {
                this.btnYes.Margin = new Thickness(0, -25, 122, 5);
            }
        }
        private void main_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // WPF's DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
