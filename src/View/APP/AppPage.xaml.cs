/*
 * Singleton window showing the details of currentApp, which is set from outside. Its download and
 * uninstall buttons look up that app's tools panel in AppListPage. They pass its three images, in
 * download, downloading, uninstall order, to the same AppViewHandle calls the list icons use, so
 * both views drive one set of icons. Dragging reports each move to MainViewHandle while the button
 * is held, and closing only hides the window through HideAppPage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Com.Milefen.Common;
using Com.Milefen.ParamConfigHelper.Model;
using Main.ImplViewHandle;

namespace Main.View.APP
{
    /// <summary>
    /// 应用详情面板，由 AppViewHandle.SetAppPage 填写，作为 WindowType.App 叠放在主窗口上方
    /// </summary>
    public partial class AppPage : Window
    {
        #region 单例
        private static AppPage instance = null;
        private static object _lock = new object();

        public static AppPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new AppPage();
                    }
                }
            }
            return instance;
        }

        private AppPage()
        {
            InitializeComponent();
            mainViewHandle = MainViewHandle.GetInstance();
        }
        #endregion

        private MainViewHandle mainViewHandle;

        /// <summary>
        /// 当前显示的应用
        /// </summary>
        public AppStoreInfo currentApp;

        /// <summary>
        /// True only while the user drags this window, so moves made by code are not reported to
        /// MainViewHandle.
        /// </summary>
        private bool isMyWindowPress;

        /// <summary>
        /// 下载：与列表中该应用的下载图标相同
        /// </summary>
        private void DownPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the click handled so it does not bubble to Window_MouseLeftButtonDown and
            // start a drag.
            e.Handled = true;
            StackPanel tools = AppListPage.GetInstance().GetAppTools(currentApp.id);
            // Nothing happens when the app has no column in the list, is already downloading or is
            // installed.
            if (tools != null && currentApp.appState != AppState.Downloading && currentApp.appState != AppState.InStall)
            {
                AppViewHandle.GetInstance().DownLoadApp(tools.Children[0] as Image, tools.Children[1] as Image, tools.Children[2] as Image);
            }
        }

        /// <summary>
        /// 卸载：与列表中该应用的卸载图标相同
        /// </summary>
        private void UnstallPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            StackPanel tools = AppListPage.GetInstance().GetAppTools(currentApp.id);
            // Unlike download, no state check is made here; only a missing column blocks the call.
            if (tools != null)
            {
                AppViewHandle.GetInstance().GreenUnInstall(tools.Children[0] as Image, tools.Children[1] as Image, tools.Children[2] as Image);
            }
        }

        private void closeApp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            AppViewHandle.GetInstance().HideAppPage();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            AppViewHandle.GetInstance().HideAppPage();
            e.Cancel = true;
        }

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
            if (isMyWindowPress)
            {
                mainViewHandle.ChangeViewLocation(WindowType.App, Left, Top);
            }
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button or leaving the window ends the drag, and CheckLocation then
            // runs on the final position.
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
