/*
 * Shows a window that asks whether to keep the app running in the background or to exit it. The
 * window can be dragged by mouse. While a press is active, each move is reported to the main view
 * handle, which checks the position again on release or mouse leave. Closing the window is
 * cancelled and turned into a hide, so the shared instance from GetInstance can be shown again.
 * Each action button saves the choice through the set view when the remember control is checked,
 * then hides this window and asks the main handle to hide or exit the app.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Com.Milefen.Common;
using Main.ImplViewHandle;
using Com.Milefen.ViewHandle;
namespace Main.View.Sys
{
    /// <summary>
    /// ExitPage.xaml 的交互逻辑
    /// </summary>
    public partial class ExitPage : System.Windows.Window
    {
        private Main.ImplViewHandle.MainViewHandle mainViewHandle;
        private Main.ImplViewHandle.SetView setView;

        private static ExitPage instance;
        private static object _lock = new Object();
        /// <summary>
        /// This flag is true only from a left press on the window until release or mouse leave, so
        /// LocationChanged reports only the moves made by dragging.
        /// </summary>
        private bool isMyWindowPress;

        public static ExitPage GetInstance()
        {

            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new ExitPage();
                    }
                }
            }
            return instance;
        }
        public ExitPage()
        {
            InitializeComponent();
            this.mainViewHandle = MainViewHandle.GetInstance();
            this.setView = SetView.GetInstance();
        }

        /// <summary>
        /// 窗口按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.isMyWindowPress = true;
                // DragMove runs until the mouse button is released, and LocationChanged fires
                // while it runs.
                this.DragMove();
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (this.isMyWindowPress)
            {
                // The handle receives the current left and top position of the Exit window type
                // during the drag.
                mainViewHandle.ChangeViewLocation(WindowType.Exit, this.Left, this.Top);
            }
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the flag first stops later moves that do not come from a drag from being
            // reported.
            this.isMyWindowPress = false;
            mainViewHandle.CheckLocation();

        }

        /// <summary>
        /// 鼠标离开主窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            this.isMyWindowPress = false;
            mainViewHandle.CheckLocation();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mainViewHandle.HideWindow(WindowType.Exit, WindowHideType.Exit);
            // Cancelling keeps the window from being destroyed; it is hidden instead and stays
            // reusable.
            e.Cancel = true;
        }

        /// <summary>
        /// 后台运行按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hideButton_Click(object sender, RoutedEventArgs e)
        {
            // Reading .Value assumes IsChecked is never null; the toggle handler below only ever
            // sets true or false.
            if (rbtRemember.IsChecked.Value)
            {
                setView.SaveSystemSet((int)EnumClass.MinWinExitContral.hide, -1);
            }
            // This window is hidden first, and then the app-level hide or exit is carried out.
            mainViewHandle.HideWindow(WindowType.Exit, WindowHideType.Exit);

            mainViewHandle.HideOrExitApp((int)EnumClass.MinWinExitContral.hide);
        }

        /// <summary>
        /// 彻底退出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exitButton_Click(object sender, RoutedEventArgs e)
        {
            if (rbtRemember.IsChecked.Value)
            {
                setView.SaveSystemSet((int)EnumClass.MinWinExitContral.exit, -1);
            }
            mainViewHandle.HideWindow(WindowType.Exit, WindowHideType.Exit);

            mainViewHandle.HideOrExitApp((int)EnumClass.MinWinExitContral.exit);

        }
        /// <summary>
        /// The style is looked up by key in this window's Resources; the hover styles are swapped
        /// back on mouse leave.
        /// </summary>
        private void hide_MouseEnter(object sender, MouseEventArgs e)
        {
            ((e.Source as Button)).Style = this.Resources["hideEnterButton"] as Style;
        }
        private void hide_MouseLeave(object sender, MouseEventArgs e)
        {
            ((e.Source as Button)).Style = this.Resources["hideButton"] as Style;
        }
        private void exit_MouseLeave(object sender, MouseEventArgs e)
        {
            ((e.Source as Button)).Style = this.Resources["exitButton"] as Style;
        }
        private void exit_MouseEnter(object sender, MouseEventArgs e)
        {
            ((e.Source as Button)).Style = this.Resources["exitEnterButton"] as Style;
        }

        private void rbtRemember_Click(object sender, RoutedEventArgs e)
        {
            // The Tag holds the toggle state as "0" or "1", and each click flips it and sets
            // IsChecked to match. Any Tag other than "0", including null, counts as checked and
            // flips to unchecked.
            if ("0".Equals(rbtRemember.Tag))
            {
                rbtRemember.IsChecked = true;
                rbtRemember.Tag = "1";
            }
            else
            {
                rbtRemember.IsChecked = false;
                rbtRemember.Tag = "0";
            }
        }
    }
}
