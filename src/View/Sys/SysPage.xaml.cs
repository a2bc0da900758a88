/*
 * Runs a single shared system dialog window. Its confirm and cancel buttons forward to the system
 * view handle, and it reports its own drag position to the main view handle. GetInstance creates
 * the window on first use. Closing the window never destroys it; the cancel command runs instead.
 * A press flag limits location reports to moves the user drags, and both button release and mouse
 * leave clear it and ask the main handle to check locations.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Com.Milefen.ViewHandle;
using Main.ImplViewHandle;
using Com.Milefen.Common;

namespace Main.View.Sys
{
    /// <summary>
    /// SysPage.xaml 的交互逻辑
    /// </summary>
    public partial class SysPage : Window
    {
        /// <summary>
        /// Both handles are fetched once, in the constructor, through their own GetInstance calls.
        /// </summary>
        private ISystemView systemView;
        private MainViewHandle mainViewHandle;

        private static object _lock = new object();
        private static SysPage instance = null;
        /// <summary>
        /// True only from a left-button press on the window until the next release or mouse leave.
        /// </summary>
        private bool isMyWindowPress = false;
        /// <summary>
        /// 获取对象
        /// </summary>
        /// <returns></returns>
        public static SysPage GetInstance()
        {
            // Double-checked locking: the outer test skips the lock once the window exists, and
            // the inner test stops a thread that waited on the lock from creating a second window.
            if (null == instance)
            {
                lock (_lock)
                {
                    if (null == instance)
                    {
                        instance = new SysPage();
                    }
                }

            }
            return instance;
        }

        public SysPage()
        {
            InitializeComponent();
            systemView = SystemViewHandle.GetInstance();
            this.mainViewHandle = MainViewHandle.GetInstance();
        }

        #region Window窗体移动以及定位

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                isMyWindowPress = true;
                this.DragMove();
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // LocationChanged also fires for moves not made by dragging, and the flag keeps those
            // from being reported back to the main handle.
            if (isMyWindowPress)
            {
                mainViewHandle.ChangeViewLocation(WindowType.SysPage, Left, Top);
            }

        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMyWindowPress = false;
            mainViewHandle.CheckLocation();
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            isMyWindowPress = false;
            mainViewHandle.CheckLocation();
        }
        #endregion

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            systemView.SystemCmdOperateCancle();
            // Cancelling the close keeps the window alive, so the shared instance can be shown
            // again.
            e.Cancel = true;
        }

        #region 按钮事件
        /// <summary>
        /// 确定方法
        /// </summary>
        /// <param name="sender">事件来源</param>
        /// <param name="e">事件信息</param>
        private void sureButton_Click(object sender, RoutedEventArgs e)
        {
            systemView.SystemCmdOperate();
        }

        /// <summary>
        /// 取消方法
        /// </summary>
        /// <param name="sender">事件来源</param>
        /// <param name="e">事件信息</param>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            systemView.SystemCmdOperateCancle();
        }
        /// <summary>
        /// 按钮滑过
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sure_MouseEnter(object sender, MouseEventArgs e)
        {
            (e.Source as Button).Style = Resources["sureEnterButton"] as Style;
        }


        /// <summary>
        /// The hover handlers swap the button between style resources looked up by key in this
        /// window's Resources. Each enter handler sets the highlighted style, and its matching
        /// leave handler restores the plain one.
        /// </summary>
        private void sure_MouseLeave(object sender, MouseEventArgs e)
        {
            (e.Source as Button).Style = Resources["sureButton"] as Style;

        }

        private void cancel_MouseLeave(object sender, MouseEventArgs e)
        {
            (e.Source as Button).Style = Resources["cancelButton"] as Style;
        }

        private void cancel_MouseEnter(object sender, MouseEventArgs e)
        {
            (e.Source as Button).Style = Resources["cancelEnterButton"] as Style;
        }

        #endregion
    }
}
