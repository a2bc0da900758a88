/*
 * Holds the single shared video window, created on first use through GetInstance with
 * double-checked locking and a private constructor. A close is always cancelled: the window is
 * reset to 500 by 500, and the video view handle is told to switch the video window off, so the
 * same instance is reused.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AxWMPLib;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Main.ImplViewHandle;
using WMPLib;
namespace Main.View.Video
{
    /// <summary>
    /// Video.xaml 的交互逻辑
    /// </summary>
    public partial class Video : Window
    {
        private static object _lock = new object();

        private static Video instance = null;

        private VideoViewHandle videoViewHandle;

        private Video()
        {
            InitializeComponent();
            videoViewHandle = VideoViewHandle.GetInstance();
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <returns></returns>
        public static Video GetInstance()
        {
            if (null == instance)
            {
                lock (_lock)
                {
                    if (null == instance)
                    {
                        instance = new Video();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The size is reset before the handle is notified, so the next showing starts at 500
            // by 500 whatever size the user left.
            this.Height = 500;
            this.Width = 500;
            videoViewHandle.SetVideoWindow(false);
            e.Cancel = true;
        }


        /// <summary>
        /// 窗体大小改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
