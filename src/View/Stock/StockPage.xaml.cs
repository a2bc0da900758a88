/*
 * A draggable window kept as one shared instance, whose move, hide and close actions are all
 * reported to the MainViewHandle singleton under WindowType.SC_STOCK. Pressing the left button
 * starts a drag and raises a flag. While the flag is set, each location change forwards the new
 * Left and Top. Releasing the button or leaving the window clears the flag and asks MainViewHandle
 * to check positions. Closing is turned into a hide, so the same instance persists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Main.ImplViewHandle;
using Com.Milefen.Common;
using System.Windows.Media.Animation;
using System.Timers;

namespace Main.View.Stock
{
    /// <summary>
    /// StockPage.xaml 的交互逻辑
    /// </summary>
    public partial class StockPage : Window
    {
        MainViewHandle mainViewHandle = null;
        #region 单例模式
        private static StockPage instance = null;
        private static readonly object _lock = new object();
        public static StockPage GetInstance()
        {
            // The instance is created lazily with double-checked locking: the outer null test
            // skips the lock once the instance exists, and the inner test stops two threads from
            // both constructing one.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new StockPage();
                    }
                }
            }
            return instance;
        }
        public StockPage()
        {
            InitializeComponent();
            mainViewHandle = MainViewHandle.GetInstance();
        }
        #endregion

        #region 移动页面

        private bool isMyWindowPress = false;   //是否按住窗口移动窗口

        /// <summary>
        /// used to move the window
        /// 移动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The flag is set before DragMove, which runs until the button is released, so
                // LocationChanged events raised during the drag are forwarded.
                isMyWindowPress = true;
                this.DragMove();
                return;
            }
        }
        #endregion

        /// <summary>
        /// 鼠标左键按钮按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closeStock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainViewHandle.HideWindow(WindowType.SC_STOCK, WindowHideType.PERSONAL);
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mainViewHandle.HideWindow(WindowType.SC_STOCK, WindowHideType.PERSONAL);
            // Cancelling the close keeps the window object alive, because a closed WPF window
            // cannot be shown again.
            e.Cancel = true;
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (isMyWindowPress)
            {
                mainViewHandle.ChangeViewLocation(WindowType.SC_STOCK, Left, Top);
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
    }
}
