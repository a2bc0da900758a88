/*
 * A single movable window hosts the HelperPage instance and reports its own drags to
 * MainViewHandle as WindowType.HelpPage moves. The isMyWindowPress flag limits those reports to
 * moves caused by a drag started on this window. Releasing the button or leaving the window clears
 * the flag and calls CheckLocation on the handle. Closing is cancelled and turned into a
 * RightClickHide through the handle, and the open-help button shows the left search page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Main.ImplViewHandle;
using Com.Milefen.Common;

namespace Main.View.Helper
{
    public partial class HelperTipPage : Window
    {
        MainViewHandle mainViewHandle;
        public HelperTipPage()
        {
            InitializeComponent();
            helperHost.Content = HelperPage.GetInstance();
            mainViewHandle = MainViewHandle.GetInstance();
        }

        private static object _lock = new object();

        private static HelperTipPage instance;

        public static HelperTipPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new HelperTipPage();
                    }
                }
            }
            return instance;
        }

        private bool isMyWindowPress;

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The flag is true only while DragMove runs, because DragMove returns once the
                // button is released, so LocationChanged forwards only the moves the drag
                // produces.
                isMyWindowPress = true;
                this.DragMove();
                // DragMove 吃掉松开按键，窗体上的 MouseLeftButtonUp 不会到来
                isMyWindowPress = false;
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (isMyWindowPress)
            {
                // Each drag step sends the new Left and Top to the handle under the HelpPage type.
                mainViewHandle.ChangeViewLocation(WindowType.HelpPage, this.Left, this.Top);
            }
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMyWindowPress = false;
            mainViewHandle.CheckLocation();
        }

        private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            isMyWindowPress = false;
            mainViewHandle.CheckLocation();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)

        {
            // Cancelling the close and hiding through the handle keeps the single instance
            // reusable, the same call the close button makes.
            mainViewHandle.HideWindow(WindowType.HelpPage, WindowHideType.RightClickHide);
            e.Cancel = true;
        }



        private void closeHelperTip_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainViewHandle.HideWindow(WindowType.HelpPage, WindowHideType.RightClickHide);
        }

        private void openHelp_MouseLeftButtionDown(object sender, MouseButtonEventArgs e)
        { 
            // This shows the search page on the left through the handle, and this window stays as
            // it is.
            mainViewHandle.ShowLeftPage(WindowType.SearchPage);
        }


    }
}
