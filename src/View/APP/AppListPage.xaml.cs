/*
 * Singleton side window listing apps, which slides in from and out past the right edge of the work
 * area by animating Left. LoadAppList adds one column per app whose Tag is the app id. Its
 * children are, in order, icon, name and a tools panel holding download, downloading and uninstall
 * images. GetAppTools finds that panel by id so AppPage can hand the same three images to
 * AppViewHandle, keeping list and detail icons in step. Closing only slides the window away and
 * shows the main window again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Com.Milefen.Common;
using Com.Milefen.ParamConfigHelper.Model;
using Main.ImplViewHandle;

namespace Main.View.APP
{
    /// <summary>
    /// 应用列表侧边页：每个应用一列，依次为图标、名称和[下载、下载中、卸载]三个操作图标
    /// </summary>
    public partial class AppListPage : Window
    {
        #region 单例
        private static AppListPage instance = null;
        private static object _lock = new object();

        public static AppListPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new AppListPage();
                    }
                }
            }
            return instance;
        }

        private AppListPage()
        {
            InitializeComponent();
            this.Height = SystemParameters.WorkArea.Height;
            this.Top = 0;
            // Parks the window 80 px past the right edge; ShowAppPage compares against this exact
            // value to tell that it is already hidden.
            this.Left = SystemParameters.WorkArea.Width + 80;
            this.Visibility = Visibility.Hidden;
            mainViewHandle = MainViewHandle.GetInstance();
        }
        #endregion

        private MainViewHandle mainViewHandle;

        /// <summary>
        /// 是否正在下载应用
        /// </summary>
        public bool isDownLoadApp;

        /// <summary>
        /// 从右侧滑入或滑出
        /// </summary>
        public void ShowAppPage(bool isShow)
        {
            DoubleAnimation animation = new DoubleAnimation();
            if (isShow)
            {
                // 首次显示时建立 AppViewHandle，由它加载应用列表
                AppViewHandle.GetInstance();
                mainViewHandle.HideTwoLeftPage(WindowType.App);
                // Setting Topmost on and off again brings the window to the front without leaving
                // it above other windows.
                this.Topmost = true;
                this.Topmost = false;
                // Already at the shown position, so return without restarting the animation; with
                // a 1920 px work area and a 300 px window, shown means Left = 1620 and hidden
                // means Left = 2000.
                if (this.Left == SystemParameters.WorkArea.Width - this.Width)
                    return;
                animation.From = SystemParameters.WorkArea.Width;
                animation.To = SystemParameters.WorkArea.Width - this.Width;
                this.Visibility = Visibility.Visible;
            }
            else
            {
                if (this.Left == SystemParameters.WorkArea.Width + 80)
                    return;
                animation.From = SystemParameters.WorkArea.Width - this.Width;
                animation.To = SystemParameters.WorkArea.Width + 80;
                this.Visibility = Visibility.Hidden;
            }
            animation.Duration = new Duration(TimeSpan.FromSeconds(1));
            // The animation keeps holding Left at its final value afterwards, so the position
            // checks above read the animated value.
            this.BeginAnimation(Window.LeftProperty, animation);
        }

        /// <summary>
        /// 添加一个应用
        /// </summary>
        public void LoadAppList(AppStoreInfo info)
        {
            StackPanel item = new StackPanel { Width = 80, Tag = info.id, Cursor = Cursors.Hand };
            Image icon = new Image { Width = 48, Height = 48 };
            if (!string.IsNullOrEmpty(info.iconPath))
            {
                icon.Source = new BitmapImage(new Uri(info.iconPath, UriKind.RelativeOrAbsolute));
            }
            // Clicking the icon fills the detail page with this app before showing it as the App
            // window.
            icon.MouseLeftButtonDown += (s, e) =>
            {
                AppViewHandle.GetInstance().SetAppPage(info);
                mainViewHandle.ShowWindow(WindowType.App);
            };
            item.Children.Add(icon);
            item.Children.Add(new TextBlock { Text = info.name, HorizontalAlignment = HorizontalAlignment.Center });

            StackPanel tools = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            // The download and uninstall images carry the app's download path, id and type joined
            // by '|'.
            Image imgDownLoad = new Image { Width = 16, Height = 16, ToolTip = "下载", Tag = info.downLoadPath + "|" + info.id + "|" + info.type };
            imgDownLoad.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/DownLoadicon.png", UriKind.RelativeOrAbsolute));
            Image imgDownLoading = new Image { Width = 16, Height = 16, ToolTip = "下载中" };
            imgDownLoading.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/1.png", UriKind.RelativeOrAbsolute));
            Image imgUninstall = new Image { Width = 16, Height = 16, ToolTip = "卸载", Tag = info.id + "|" + info.type };
            imgUninstall.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/uninstall.png", UriKind.RelativeOrAbsolute));
            // Installed shows only uninstall, downloading shows the download and downloading
            // images, and any other state shows only download.
            imgDownLoad.Visibility = info.appState == AppState.InStall ? Visibility.Collapsed : Visibility.Visible;
            imgDownLoading.Visibility = info.appState == AppState.Downloading ? Visibility.Visible : Visibility.Collapsed;
            imgUninstall.Visibility = info.appState == AppState.InStall ? Visibility.Visible : Visibility.Collapsed;
            // 下载中再点下载图标（此时为暂停图标）即取消
            imgDownLoad.MouseLeftButtonDown += (s, e) =>
            {
                // The state is read from info at click time, so a later state change made to the
                // same object changes what the click does.
                if (info.appState == AppState.Downloading)
                {
                    AppViewHandle.GetInstance().CancelDownApp(imgDownLoad, imgDownLoading, imgUninstall);
                }
                else
                {
                    // Set only when a download starts, not when one is cancelled.
                    isDownLoadApp = true;
                    AppViewHandle.GetInstance().DownLoadApp(imgDownLoad, imgDownLoading, imgUninstall);
                }
            };
            imgUninstall.MouseLeftButtonDown += (s, e) => AppViewHandle.GetInstance().GreenUnInstall(imgDownLoad, imgDownLoading, imgUninstall);
            tools.Children.Add(imgDownLoad);
            tools.Children.Add(imgDownLoading);
            tools.Children.Add(imgUninstall);
            item.Children.Add(tools);
            // Children go in icon, name, tools order, and the tools panel in download,
            // downloading, uninstall order; GetAppTools and AppPage index into them by that order.
            AppContent.Children.Add(item);
        }

        /// <summary>
        /// 取某应用的三个操作图标所在面板
        /// </summary>
        public StackPanel GetAppTools(string id)
        {
            // Linear scan matching each column's Tag against id; returns null when no column has
            // that id.
            foreach (UIElement element in AppContent.Children)
            {
                StackPanel item = element as StackPanel;
                if (item != null && id == item.Tag as string)
                {
                    return item.Children[2] as StackPanel;
                }
            }
            return null;
        }

        private void closeApp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowAppPage(false);
            mainViewHandle.ShowWindow();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ShowAppPage(false);
            mainViewHandle.ShowWindow();
            // Closing is cancelled so the singleton survives and can slide in again.
            e.Cancel = true;
        }
    }
}
