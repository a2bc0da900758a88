using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Com.Milefen.Common;
using Main.ImplViewHandle;

namespace Main.View.Msg
{
    /// <summary>
    /// MessagePage.xaml 的交互逻辑
    /// </summary>
    public partial class MessagePage : Window
    {
        private MainViewHandle mainViewHandle;
        private static MessagePage instance = null;
        private static readonly object _lock = new object();
        private DispatcherTimer hideTimer = new DispatcherTimer();
        private int setTime = 10;

        /// <summary>
        /// 获取当前对象实例
        /// </summary>
        /// <returns>该类实例</returns>
        public static MessagePage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new MessagePage();
                    }
                }
            }
            return instance;
        }

        public MessagePage()
        {
            InitializeComponent();
            mainViewHandle = MainViewHandle.GetInstance();
            // setTime is in seconds: 10 seconds after each show the pop-up hides itself through
            // HideWindow. The timer restarts whenever the window becomes visible and stops when
            // it is hidden, since GetInstance reuses this instance.
            hideTimer.Interval = new TimeSpan(0, 0, setTime);
            hideTimer.Tick += new EventHandler(hiddenSetEvent);
            IsVisibleChanged += (s, e) =>
            {
                hideTimer.Stop();
                if (IsVisible)
                {
                    hideTimer.Start();
                }
            };
        }

        private void hiddenSetEvent(object sender, EventArgs e)
        {
            mainViewHandle.HideWindow(WindowType.Message, WindowHideType.Close);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The flag is set before DragMove, which blocks until the button is released.
                // LocationChanged during the drag is then forwarded, while moves made by code are
                // not.
                isMyWindowPress = true;
                DragMove();
                // DragMove 吃掉松开按键，窗体上的 MouseLeftButtonUp 不会到来
                isMyWindowPress = false;
            }
        }

        /// <summary>
        /// 信息标题右侧关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closeMessage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainViewHandle.HideWindow(WindowType.Message, WindowHideType.Close);
        }

        /// <summary>
        ///  触发关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mainViewHandle.HideWindow(WindowType.Message, WindowHideType.Close);
            // Closing is cancelled and the window is only hidden. A closed WPF window cannot be
            // shown again, and the instance is reused through GetInstance.
            e.Cancel = true;
        }

        private bool isMyWindowPress = false;
        /// <summary>
        /// 改变坐标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (isMyWindowPress)
            {
                mainViewHandle.ChangeViewLocation(WindowType.Message, Left, Top);
            }
        }

        /// <summary>
        /// 窗体拖动结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button or leaving the window both end the drag and let CheckLocation
            // adjust the final position.
            isMyWindowPress = false;
            mainViewHandle.CheckLocation();
        }

        /// <summary>
        /// 窗体拖动离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            isMyWindowPress = false;
            mainViewHandle.CheckLocation();
        }

        /// <summary>
        /// 用户消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void message_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StackPanel stackPanel = sender as StackPanel;
            // The sender must be a StackPanel whose Tag holds the message id. A null Tag throws
            // here.
            string CMID = stackPanel.Tag.ToString();
            mainViewHandle.ShowDetailMessage(CMID);
        }
    }
}
