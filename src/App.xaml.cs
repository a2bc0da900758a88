/*
 * Starts the WPF application. It enforces a single running instance through a named mutex, builds
 * the singleton windows and view handles, creates the media services and controllers, and hands
 * each controller to the views that use it. Order matters: Const.Patcher is set before any
 * GetInstance call, controllers are attached before SetView.Init, and the remind watcher is queued
 * on the dispatcher behind work already queued there. A second launch sends a WM_COPYDATA message
 * to the first instance's window and shuts down before creating any window.
 */
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.Main.ImplViewHandle;
using Com.Milefen.Service;
using Com.Milefen.Service.Impl;
using Com.Milefen.Service.Interface;
using System.Windows;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Com.Milefen.Main;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;
using Main.ImplController;
using Main.ImplViewHandle;
using Main.ImplViewHandle.MediaViewHandle;
using Main.View.Tray;
using Main.View.Weibo;
using SpeechEngine;

namespace Main
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Prefix for every log line written from this class.
        /// </summary>
        private static string TAG = "App";

        /// <summary>
        /// 单实例互斥量，进程存活期间一直持有
        /// </summary>
        private static Mutex instanceMutex;

        /// <summary>
        /// Windows message number for WM_COPYDATA, which copies a CopyDataStruct into another
        /// process's window.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// lParam is declared by ref so the struct is marshalled as a pointer. SendMessage blocks
        /// until the target window's procedure returns.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref WinApiWrapper.CopyDataStruct lParam);

        #region 启动
        /// <summary>
        /// 启动顺序：调度器、单实例、启动动画、主窗口、视图、控制器、初始化、引擎
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // 0. 所有视图都通过Const.Patcher回到UI线程，必须先于任何GetInstance
            Const.Patcher = Dispatcher;

            // 1. 已有实例在运行：让它重新显示主窗口，然后退出
            bool createdNew;
            // Asks for initial ownership of a machine-wide name. createdNew is false when another
            // process already holds a mutex of that name. Keeping it in a static field keeps the
            // handle open for the life of the process.
            instanceMutex = new Mutex(true, "VoiceAssistant.SingleInstance", out createdNew);
            if (!createdNew)
            {
                // Runs before Shutdown so the running instance is brought forward even though this
                // process then exits without showing anything.
                ReOpenRunningInstance();
                Shutdown();
                return;
            }
            // 还没有数据库即首次打开，引擎就绪后显示引导页
            CommonUtils.isFristOpen = !File.Exists(SqliteHelper.DbPath);
            // 窗口关闭只是隐藏，退出由ExitApplication显式完成
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            Log.Info(TAG + " | OnStartup | Begin");

            // 2. 启动动画，MainViewHandle.InitView时关闭
            InitialAnimation.GetInstance().Show();

            // 3. 主窗口（XAML中IsEnabled为false，InitView时启用）
            MainView.GetInstance();

            // 4. 视图协调类
            MainViewHandle mainViewHandle = MainViewHandle.GetInstance();
            // These GetInstance calls create the singletons here, on the UI thread, before any
            // controller is built with them.
            EngineView engineView = EngineView.GetInstance();
            SetView setView = SetView.GetInstance();
            WeiBoView weiBoView = WeiBoView.GetInstance();
            PhotoView photoView = PhotoView.GetInstance();

            // 5. 媒体服务和控制器，控制器交给各自的视图
            MediaMusicService musicService = new MediaMusicService();
            MediaVideoService videoService = new MediaVideoService();
            // Every view must have its controller before the Init calls below, which may use it.
            JoinControllers(mainViewHandle, engineView, setView, weiBoView, photoView, musicService, videoService);

            // 6. 视图初始化：SetView.Init必须在SetSetController之后
            weiBoView.Init();
            photoView.Init();
            setView.Init();
            // Starts the Weibo page's timer only after weiBoView has its controller.
            WeiBoPage.GetInstance().InitWeiBoTimer();
            // Reads the saved folders now and scans them on a pool thread, so startup does not
            // wait for the file system.
            InitMedia(musicService, videoService);
            // 提醒监视线程在上面排队的页面查找之后启动
            Const.Patcher.BeginInvoke(new Action(StartRemindWatcher));

            // 7. 托盘图标
            TrayIcon.GetInstance().Show();

            // 8. 引擎在后台线程启动，就绪后InitView显示主窗口并打开唤醒
            engineView.InitResource(true);
            Log.Info(TAG + " | OnStartup | End");
        }

        /// <summary>
        /// 创建控制器并交给视图
        /// </summary>
        private void JoinControllers(MainViewHandle mainViewHandle, EngineView engineView, SetView setView, WeiBoView weiBoView, PhotoView photoView,
            MediaMusicService musicService, MediaVideoService videoService)
        {
            // Objects are built in dependency order. photoController is shared by EngineController
            // and SetController, engineController is wrapped by MainController, and mainController
            // is needed by WeiBoController.
            PhotoController photoController = new PhotoController(photoView);
            // 语音引擎替身读取它的数据文件；发音人等在EngineView.EngineInit中于后台线程设定
            EngineController engineController = new EngineController(new Engine(), engineView, mainViewHandle,
                musicService, videoService, MusicViewHandle.GetInstance(), photoController, weiBoView,
                RemindViewHandle.GetInstance(), SystemViewHandle.GetInstance(), AppViewHandle.GetInstance());
            MainController mainController = new MainController(mainViewHandle, engineController);
            WeiBoController weiBoController = new WeiBoController(weiBoView, engineView, mainController);
            AppController appController = new AppController();
            SetController setController = new SetController(setView, engineView, photoController, MusicViewHandle.GetInstance(),
                musicService, videoService, new BrowserService());

            // The same weiBoController goes to both setView and weiBoView, so settings and the
            // Weibo view act on one instance.
            mainViewHandle.SetMainController(mainController);
            engineView.SetEngineController(engineController);
            engineView.SetAPPController(appController);
            setView.SetSetController(setController);
            setView.SetWeiBoController(weiBoController);
            weiBoView.SetWeiBoController(weiBoController);
            photoView.SetPhotoController(photoController);
        }

        /// <summary>
        /// 按保存的音乐、视频目录建立媒体列表，在后台线程扫描
        /// </summary>
        private void InitMedia(MediaMusicService musicService, MediaVideoService videoService)
        {
            // The paths are read on the calling thread and captured, so the worker only receives
            // plain strings.
            UserInfo userInfo = new UserInfoManager().Select();
            string musicPath = userInfo.MusicPath;
            string videoPath = userInfo.VideoPath;
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    // Both calls share one try. If the music scan throws, the video scan is
                    // skipped and only the message is logged.
                    musicService.Init(musicPath, false);
                    videoService.Init(videoPath, false);
                }
                catch (Exception exception)
                {
                    Log.Error(TAG + " | InitMedia | " + exception.Message);
                }
            });
        }

        /// <summary>
        /// 启动RemindViewHandle的提醒监视线程（没有待提醒时线程自行结束，新增提醒时再启动）
        /// </summary>
        private void StartRemindWatcher()
        {
            RemindViewHandle remindViewHandle = RemindViewHandle.GetInstance();
            // The thread is stored on RemindViewHandle so that class can see and replace it.
            // IsBackground keeps it from holding the process open after Shutdown.
            remindViewHandle.threadRemind = new Thread(remindViewHandle.StartRemind) { IsBackground = true };
            remindViewHandle.threadRemind.Start();
        }

        /// <summary>
        /// 找到已运行实例的主窗口，用WM_COPYDATA发送Const.ReOpen
        /// </summary>
        private void ReOpenRunningInstance()
        {
            // Finds the first instance by its exact window title. If no such window exists,
            // nothing is sent and this process still exits.
            IntPtr hwnd = WinApiWrapper.FindWindow(null, "VoiceAssistant");
            if (hwnd == IntPtr.Zero)
            {
                return;
            }
            WinApiWrapper.CopyDataStruct cds = new WinApiWrapper.CopyDataStruct();
            cds.dwData = IntPtr.Zero;
            cds.lpData = Const.ReOpen;
            // Byte count in the system default encoding plus one for a terminating null. For
            // example, a 6-character ASCII string gives cbData 7.
            cds.cbData = System.Text.Encoding.Default.GetByteCount(Const.ReOpen) + 1;
            SendMessage(hwnd, WM_COPYDATA, IntPtr.Zero, ref cds);
            WinApiWrapper.SetForegroundWindow(hwnd);
        }
        #endregion
    }
}
