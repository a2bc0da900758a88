/*
 * Shows the About window as a single shared instance. It displays the entry assembly's product
 * version and a release date constant, and opens its two link texts through the engine view. The
 * window close, the X image and the OK button all hide the window instead of closing it. Hovering
 * the X image swaps it between a red and a plain close icon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Com.Milefen.Main.ImplViewHandle;
using System.Diagnostics; 
using Com.Milefen.Common;
using System.Reflection;

namespace Main.View.Tray
{
    /// <summary>
    /// About.xaml 的交互逻辑
    /// </summary>
    public partial class About : Window
    {
        private static object _lock = new object();
        /// <summary>
        /// Created on the first GetInstance call, with the same double-checked lock used by the
        /// other windows.
        /// </summary>
        private static About instance = null;
        public About()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <returns></returns>
        public static About GetInstance()
        {
            if (null == instance)
            {
                lock (_lock)
                {
                    if (null == instance)
                    {
                        instance = new About();
                    }
                }
            }
            return instance;
        }
        /// <summary>
        /// 窗体移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only called while the left button is down, because WPF refuses a
            // drag-move without a pressed left button.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A closed WPF window cannot be shown again, so the close is cancelled and the window
            // hidden, which leaves the shared instance reusable.
            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// 点X关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Hide();
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            // The red icon is shown while the pointer is over the X, and MouseLeave puts the plain
            // icon back.
            imgClose.Source = new BitmapImage(new Uri(@"../../Images/Chat/chatRedClose.png", UriKind.RelativeOrAbsolute));
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            imgClose.Source = new BitmapImage(new Uri(@"../../Images/Chat/chatclose.png", UriKind.RelativeOrAbsolute));
        }
        /// <summary>
        /// 确定关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// 蓝色超链接文字事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void link_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The link's displayed text is itself the URL passed to the engine view, so changing
            // the text in XAML changes where the link goes.
            string homepage_url = link.Text.ToString();
            EngineView.GetInstance().OpenUrl(homepage_url);

        }
        /// <summary>
        /// 平台的蓝色超链接文字事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void linkplatform_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string homepage_url = link_platform.Text.ToString();
            EngineView.GetInstance().OpenUrl(homepage_url);
        }

        /// <summary>
        /// 当窗口加载时，渲染版本号的显示在xaml上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 获取版本信息
            string productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
            // The version is the ProductVersion of the entry assembly's file, so it describes the
            // running executable. The release date is a compiled constant and is not read from any
            // file.
            string releaseDate = Const.RELEASEDATE;

            this.txtBlockVersion.Text = productVersion;
            this.txtBlockReleaseDate.Text = releaseDate;
        }
    }
}
