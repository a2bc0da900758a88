/*
 * Builds the application's single notification-area icon. Its context menu items forward to
 * view-handle singletons for showing or hiding the main window, settings, side pages, feedback,
 * about, the update check and exit. The icon stays invisible until Show is called, and Dispose
 * removes it. Double-clicking the icon activates the main window through EngineView.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Com.Milefen.Common;
using Com.Milefen.Main.ImplViewHandle;
using Main.ImplViewHandle;
using Main.View.APP;
using Main.View.Setput;

namespace Main.View.Tray
{
    /// <summary>
    /// 托盘图标：显示/隐藏、设置、提醒与快捷设置（侧边设置页）、应用（侧边应用列表）、意见反馈、关于、检查更新、退出
    /// </summary>
    public class TrayIcon : IDisposable
    {
        private static string TAG = "TrayIcon";
        private static TrayIcon instance;
        private static object _lock = new object();

        private NotifyIcon notifyIcon;

        public static TrayIcon GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new TrayIcon();
                    }
                }
            }
            return instance;
        }

        private TrayIcon()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("显示/隐藏", null, (s, e) => MainViewHandle.GetInstance().HiddenMainWindow());
            menu.Items.Add("设置", null, (s, e) => SetView.GetInstance().ShowSetPage());
            menu.Items.Add("提醒与快捷设置", null, (s, e) => ShowSidePage(WindowType.Set));
            menu.Items.Add("应用", null, (s, e) => ShowSidePage(WindowType.App));
            menu.Items.Add("意见反馈", null, (s, e) => OpenSuggestWindow());
            // If the About window is already open, Activate brings it to the front.
            menu.Items.Add("关于", null, (s, e) => { About.GetInstance().Show(); About.GetInstance().Activate(); });
            // The update check runs on a background thread, so the menu click returns at once and
            // the thread does not keep the process alive after exit.
            menu.Items.Add("检查更新", null, (s, e) => new Thread(() => EngineView.GetInstance().CheckUpdater()) { IsBackground = true }.Start());
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("退出", null, (s, e) => MainViewHandle.GetInstance().ExitPcApp());

            notifyIcon = new NotifyIcon();
            // The icon is taken from the entry executable's associated icon, so it matches the
            // program file.
            notifyIcon.Icon = Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetEntryAssembly().Location);
            notifyIcon.Text = "VoiceAssistant";
            notifyIcon.ContextMenuStrip = menu;
            notifyIcon.DoubleClick += (s, e) => EngineView.GetInstance().ActivateMainWindow();
        }

        /// <summary>
        /// 显示托盘图标
        /// </summary>
        public void Show()
        {
            notifyIcon.Visible = true;
        }

        /// <summary>
        /// 滑入侧边页：主窗口显示时ShowLeftPage隐藏主窗口并滑入；主窗口隐藏时ShowLeftPage会显示主窗口并收起刚滑入的页，所以直接滑入
        /// </summary>
        private void ShowSidePage(WindowType type)
        {
            // A button text of "显示窗口" is read as the sign that the main window is hidden; any
            // other text counts as shown.
            if (MainView.GetInstance().min.Text != "显示窗口")
            {
                MainViewHandle.GetInstance().ShowLeftPage(type);
            }
            else if (type == WindowType.Set)
            {
                SetPage.GetInstance().ShowSetPage(true);
            }
            else
            {
                AppListPage.GetInstance().ShowAppPage(true);
            }
        }

        /// <summary>
        /// 意见反馈窗口在自己的线程上运行（OpenSuggestWindow调用Dispatcher.Run）
        /// </summary>
        private void OpenSuggestWindow()
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    MainViewHandle.GetInstance().OpenSuggestWindow();
                }
                catch (Exception exception)
                {
                    Log.Error(TAG + " | OpenSuggestWindow | " + exception.Message);
                }
            });
            // WPF windows need an STA thread; creating one on an MTA thread throws
            // InvalidOperationException.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread, so an open feedback window does not keep the process running
            // after exit.
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose()
        {
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
        }
    }
}
