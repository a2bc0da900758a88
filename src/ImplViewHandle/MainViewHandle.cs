#region

using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.IController;
using Com.Milefen.IEngineHelper;
using Com.Milefen.Main;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.ViewHandle;

using Main.View.APP;
using Main.View.Chat;
using Main.View.Guide;
using Main.View.Helper;
using Main.View.Histroy;
using Main.View.Html;
using Main.View.Msg;
using Main.View.Music;
using Main.View.PM2;
using Main.View.Setput;
using Main.View.Stock;
using Main.View.Sys;
using Main.View.Video;
using Main.View.Weather;
using Main.View.Weibo;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

using Timer = System.Timers.Timer;

#endregion

namespace Main.ImplViewHandle
{
    /// <summary>
    /// 视图协调类
    /// </summary>
    public class MainViewHandle : IMainView
    {
        #region 私有变量

        /// <summary>
        /// Lazily builds the one coordinator with double-checked locking: the unlocked test skips
        /// the lock once the instance exists, and the second test under _lock stops two threads
        /// that both saw null from each running the constructor. The constructor only queues its
        /// view lookups on the dispatcher, so the returned object's view fields stay null until
        /// that queued action has run on the UI thread.
        /// </summary>
        public static MainViewHandle GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new MainViewHandle();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 信任控制具体类
        /// </summary>
        private IMainController mainController;

        /// <summary>
        /// 引擎视图
        /// </summary>
        private IEngineView engineView;

        /// <summary>
        ///首次打开动画背景
        /// </summary>
        public InitialAnimation initialAnimationPage;

        /// <summary>
        ///主视图
        /// </summary>
        public MainView mainView;

        /// <summary>
        /// 聊天界面
        /// </summary>
        public ChatPage chatpage;

        /// <summary>
        /// 微博界面
        /// </summary>
        private WeiBoPage weiboPage;

        /// <summary>
        /// 历史记录界面
        /// </summary>
        private HistoryPage historyPage;

        /// <summary>
        /// 音乐界面
        /// </summary>
        private MusicPage musicPage;

        /// <summary>
        /// 视频界面
        /// </summary>
        private VideoPage videoPage;

        /// <summary>
        /// 设置界面
        /// </summary>
        private SetPage setPage;

        /// <summary>
        /// 帮助器界面
        /// </summary>
        private HelperPager helperPager;

        /// <summary>
        /// app界面
        /// </summary>
        private AppListPage appListPage;

        /// <summary>
        /// 天气界面
        /// </summary>
        private WeatherPage weatherPage;

        /// <summary>
        /// 视频下拉口
        /// </summary>
        private VideoPlayListPage videoPlayListPage;

        /// <summary>
        /// 音乐界面
        /// </summary>
        private Music music;

        /// <summary>
        /// 系统功能界面
        /// </summary>
        private SysPage sysView;

        /// <summary>
        /// Reminder coordinator; ClickMicro asks it to show all reminder pages each time a click
        /// starts a new recognition.
        /// </summary>
        private RemindViewHandle remindViewHandle;

        /// <summary>
        /// 新闻界面
        /// </summary>
        private AppPage appPage;

        /// <summary>
        /// HTML界面
        /// </summary>
        private HtmlPage htmlPage;

        /// <summary>
        /// PM界面
        /// </summary>
        private PMPage pmPage;

        /// <summary>
        /// 股票界面
        /// </summary>
        private StockPage stockPage;

        /// <summary>
        /// PC消息界面
        /// </summary>
        private MessagePage messagePage;

        /// <summary>
        /// 退出APP确认界面
        /// </summary>
        private ExitPage exitPage;

        /// <summary>
        /// 迷你播放器
        /// </summary>
        private Video video;

        /// <summary>
        /// 帮助器提示页
        /// </summary>
        private HelperTipPage helperTipPage;

        /// <summary>
        /// 系统功能具体类
        /// </summary>
        public SystemViewHandle systemViewHandle;

        /// <summary>
        /// 当前语音正在请求活动的业务
        /// </summary>
        private Focus currentFocus;

        /// <summary>
        /// 单例对象
        /// </summary>
        private static MainViewHandle instance = null;

        /// <summary>
        /// 单例锁
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Win32 message number of WM_COPYDATA, the message another process sends with a pointer to
        /// a CopyDataStruct in lParam; WndProc reacts to this message alone.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;

        #endregion

        #region 公有变量

        /// <summary>
        /// Set to true by GetShowAreaContent for every show type other than MusicPicture; this
        /// class never sets it back to false.
        /// </summary>
        public static bool ISChangePlayImg = false;
        public static string TaoBaoKey = string.Empty; //淘宝搜索搜索关键词
        public string TAG = "MainViewHandle";

        /// <summary>
        /// Both flags are combined with a bitwise OR, so the value tests true for Reading and for
        /// PomeGame.
        /// </summary>
        public ClientRecordType clientRecordType =
            ClientRecordType.Reading | ClientRecordType.PomeGame;

        /// <summary>
        /// Gate for the microphone button and hot keys, held as an object and cast to bool where it
        /// is read. ClickMicro and SMSKey_OnHotKey act only while it is true and set it false once
        /// they start, end or stop recognition; ShowIdleView, ShowRecordingView,
        /// ShowRecognizingView and OpenIVWCallBack set it back to true when the engine reports its
        /// next state.
        /// </summary>
        public object btnEnable = true;

        /// <summary>
        /// Recording marker: ShowRecordingView sets Const.REC and ShowRecognizingView restores
        /// Const.ENDREC.
        /// </summary>
        public string RecState = Const.ENDREC;
        /// <summary>
        /// Dictation marker: StartSmsView sets Const.SMS, while ClickMicro and ShowRecognizingView
        /// restore Const.ENDSMS.
        /// </summary>
        public string SmsState = Const.ENDSMS;
        /// <summary>
        /// Copy of btnEnable taken at the start of SMSKey_OnHotKey; that method locks on and tests
        /// this copy rather than btnEnable itself.
        /// </summary>
        public object btnSMSEnable = true;

        /// <summary>
        /// Current playlist shared with the music pages. ShowMusicControlList and GetRandomSongList
        /// replace it, and PlayBack, PlayNext, RandomPlayMusicList and CirculatePlayMusicList index
        /// it with songNum; it stays null until one of them has run, so every playback method tests
        /// for null or empty first.
        /// </summary>
        public static List<SongInfo> songInfoList = null;
        /// <summary>
        /// Random mode flag. ChangeRandomImage and ChangeCirculateImage never leave it and
        /// ISCirculatePlay both true: turning one on turns the other off and swaps its icon back.
        /// </summary>
        public static bool ISRandomPlay = false;
        /// <summary>
        /// Circulate mode flag, kept exclusive with ISRandomPlay by the same two toggle methods.
        /// </summary>
        public static bool ISCirculatePlay = false;

        public static bool ISPlayOnly = false;

        public static List<string> SongIdList = new List<string>();

        public static bool ISMusicCTRL = false;
        /// <summary>
        /// True while music is meant to be playing. ChangePlayOrSuspendImage flips it on each
        /// click, ChangeMusicUI reads it to decide between Play and Pause, and it picks which of
        /// the two play-button images is shown.
        /// </summary>
        public static bool PlayOrSuspend = true;
        /// <summary>
        /// True while sound is on; ChangeVolumImage flips it together with MediaElement.IsMuted and
        /// the volume icon.
        /// </summary>
        public static bool VolumISOpen = true;

        /// <summary>
        /// True while a song is loaded. ChangeMusicUI does nothing while it is false, and ExitMusic
        /// clears it after closing the media element.
        /// </summary>
        public static bool ISMusicOpen = false;

        /// <summary>
        /// Last song handed to SetMusicInfo.
        /// </summary>
        private static SongInfo musicInFo = null;

        /// <summary>
        /// Together with ISMusicOpen it drives MusicPageISShow, which is true only while a song is
        /// open and this flag is false; ChangeLogoPlayImage flips it, and ChangeMusicUI and
        /// ExitMusic set it back to true.
        /// </summary>
        public static bool ISShowMusic = true;

        /// <summary>
        /// Cleared by SetPlayInfo whenever a song is started from the playlist.
        /// </summary>
        public static bool ISPlayMusicTip = true;
        /// <summary>
        /// Index of the current song in songInfoList. The skip methods wrap it at both ends, so
        /// with four songs PlayNext from 3 goes to 0 and PlayBack from 0 goes to 3; DeleteSongInfo
        /// resets it to 0.
        /// </summary>
        public static int songNum = 0;

        /// <summary>
        /// Result of the most recent DeleteById call in DeleteSongInfo; with several IDs only the
        /// last result is kept.
        /// </summary>
        public static bool ISDleteSong = false;

        /// <summary>
        /// Last video handed to SetVideoInfo.
        /// </summary>
        private static SongInfo videoInFo = null;
        /// <summary>
        /// True while a video is open. ChangeMusicUI pauses music while a video is open and not
        /// paused, and ExitVideo clears this flag before calling ChangeMusicUI so music may resume.
        /// </summary>
        public static bool VideoISOpen = false;

        /// <summary>
        /// ExitFullScreenAndPause leaves full screen only when this flag and VideoISOpen are both
        /// true, and then clears it.
        /// </summary>
        public static bool ISOpenFullScreen = false;

        public static string VideoSrc = string.Empty;

        /// <summary>
        /// Video counterpart of ISShowMusic: VideoPageISShow is true only while a video is open and
        /// this flag is false.
        /// </summary>
        public static bool ISShowVideo = true;

        public static bool ISShowOrHiden = false;

        /// <summary>
        /// Entries rendered by ShowChatMessageHistory; both history search methods rebuild it from
        /// historyList.
        /// </summary>
        public static List<ChatHistory> chatHistoryList = null;
        /// <summary>
        /// Working set for history searches. ShowHistoryByDate reloads it from storage and narrows
        /// it to one day, and ShowHistoryByContent narrows whatever it holds, so keyword searches
        /// keep narrowing until the next date search reloads it.
        /// </summary>
        public static List<ChatHistory> historyList = null;

        public static int historyPageNum = 0;
        private static int perPageNum = 20;

        /// <summary>
        /// ID of the single selected history row, read from that row's hidden label. SetHistoryId
        /// replaces it on a plain click and moves it into HistoryIDList on the first Ctrl click.
        /// </summary>
        public static string HistoryID = string.Empty;

        /// <summary>
        /// IDs picked with Ctrl held; SetHistoryId starts a new empty list on every plain click.
        /// </summary>
        public static List<string> HistoryIDList = new List<string>();

        /// <summary>
        /// True while a Ctrl key is held with focus inside a history row, set by userInfo_KeyDown
        /// and cleared by userInfo_KeyUp; selection then adds rows instead of replacing them and
        /// keeps the existing highlights.
        /// </summary>
        public static bool ISCTRL = false;

        /// <summary>
        /// Stop signal polled by the Mic_Recording thread every 60 ms; ShowRecordingView clears it
        /// before starting the thread, and ShowRecResultPre and ShowImgRecognition set it so the
        /// pulse ends.
        /// </summary>
        public bool RecordingIsStop;

        /// <summary>
        /// Stop signal for Mic_Recognizing and start signal for Mic_RecCallBackPre: the first
        /// thread returns once it is true, and the second waits until it is true before animating.
        /// Mic_Recognizing sets it itself when its frames run out.
        /// </summary>
        public bool RecognizingIsStop;

        //锁屏控制
        public DispatcherTimer hiddenDialogTimer = new DispatcherTimer();

        /// <summary>
        /// Name that EmptyPreChat looks up in mainView, both as it stands and with the prefix rec.
        /// </summary>
        private string preContentName = string.Empty;

        /// <summary>
        /// Set by TTSCallBack when speech playback finishes and cleared when a new Pc message
        /// arrives; HiddenDialogWindow arms the auto-hide timer only while it is true, so the chat
        /// panel stays up while a reply is still being shown.
        /// </summary>
        private bool isPlayBack;

        /// <summary>
        /// Target Y of the most recent StartAreaAnimation call.
        /// </summary>
        private double lastToY;

        /// <summary>
        /// Created by the first OpenSuggestWindow call and reused until ResetSuggestWindow sets it
        /// back to null.
        /// </summary>
        private SuggestWindow suggestWindow;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why its Elapsed
        /// handler posts its change back through the dispatcher.
        /// </summary>
        public Timer visibilityTimer = new Timer();

        /// <summary>
        /// Store of the saved playlist: RandomShowSongList and SaveHistoryMusicList insert into it,
        /// and DeleteSongInfo deletes from it and reloads it with SelectList.
        /// </summary>
        private MusicInfoManager musicInfoManager = new MusicInfoManager();

        /// <summary>
        /// Cache of the base song list from MediaMusicService. RemoveSeamMusic reloads and
        /// de-duplicates it, GetRandomSongList reloads it again, and GetSongImg loads it only when
        /// it is null or empty.
        /// </summary>
        private List<SongInfo> sonInfo = null;
        /// <summary>
        /// One generator is kept for the life of the handler, so successive picks in GetNewSongList
        /// come from one sequence.
        /// </summary>
        private Random randMedia = new Random();
        /// <summary>
        /// Source waiting to be loaded: ChangePlayOrSuspendImage assigns it to the media element on
        /// the next resume, restarts the page timer and then clears it, so it is applied once.
        /// </summary>
        public Uri mediaElementSource = null;

        /// <summary>
        /// Full-screen player that ExitVideo stops together with the inline player.
        /// </summary>
        private VideoFullScreen videoFullScreen = VideoFullScreen.GetInstance();

        /// <summary>
        /// Folder name in the mic image path used by Mic_RecCallBackPre, as in
        /// skin/defaultSkin/mainmenu/mic/recCallBackPre/Weather/default.png; set by SetMicType.
        /// </summary>
        public string micType = "Default";
        /// <summary>
        /// File name of the coloured ring that MicMoire reloads every 60 ms, so a change made by
        /// SetMicType appears on the next frame.
        /// </summary>
        public string micMoireType = "Default";

        private EventHandler handler;

        /// <summary>
        /// Pop-up listing recent lines next to the main window; ChangeHistoryViewLocation and
        /// SetHistoryPageBackgound test it for null, the placement and binding helpers they call do
        /// not.
        /// </summary>
        private ShowHistoryPage history;

        private string textContent;

        /// <summary>
        /// Lines for the pop-up, in display order for when it sits below the main window.
        /// </summary>
        public List<string> historist;

        /// <summary>
        /// True when the pop-up was last placed above the main window; KeyDownEvent then reads
        /// historyPageList instead of historist.
        /// </summary>
        public bool isHistoryViewUp;

        /// <summary>
        /// historist in reverse order, used while the pop-up sits above the main window.
        /// </summary>
        public List<string> historyPageList;

        /// <summary>
        /// Last known top of the main window. getAppWindowTop and ShowWindow slide the main window
        /// down from it when a new panel would reach above the screen, and ChangeViewLocation
        /// updates it on every drag.
        /// </summary>
        private double oldMainViewTop;

        /// <summary>
        /// How far CheckLocation lets the main window stick out past the left edge while no panel
        /// is open; nothing in this class assigns it, so here it keeps its default of 0.
        /// </summary>
        private double mainLeftBlank;

        /// <summary>
        /// Same allowance as mainLeftBlank, used by CheckLocation while at least one panel is
        /// stacked.
        /// </summary>
        private double otherLeftBlank;

        /// <summary>
        /// How far CheckLocation lets the top window stick out past the top or bottom of the
        /// screen.
        /// </summary>
        private double topBlank;

        private SolidColorBrush windowBrush = new SolidColorBrush(Colors.White);

        /// <summary>
        /// Work-area height, read once when the handler is built; it excludes the taskbar and is
        /// not refreshed if the screen changes later.
        /// </summary>
        private double screenHeight = SystemParameters.WorkArea.Height;

        /// <summary>
        /// Work-area width, read once like screenHeight; CheckLocation clamps the left edge against
        /// it.
        /// </summary>
        private double screenWidth = SystemParameters.WorkArea.Width;

        private SolidColorBrush brush = new SolidColorBrush(Color.FromRgb(106, 136, 247));

        /// <summary>
        /// First-run guide tip; ShowOrHideByAnimation drives its step-2 image and timer, and
        /// ShowWindow raises it above the panels during the first run.
        /// </summary>
        private GuidTipPage tipPage = GuidTipPage.GetInstance();

        /// <summary>
        /// Stack of panels above the main window. ShowWindow inserts the chat panel at index 0 and
        /// appends other panels, HideWindow removes entries, and ChangeViewLocation, maxorminChat
        /// and TopMostAllWindow move or raise every window it lists; each entry records the top,
        /// left, height and width the layout code last assigned.
        /// </summary>
        private List<WindowInfo> windowList = new List<WindowInfo>();

        /// <summary>
        /// windowMainSpace, windowEffect, buttomHeight and space set the overlap between stacked
        /// windows. A window placed directly on the main window sits height - 19 above it (height -
        /// 17 - 10 + 8), so a 210-high chat panel over a main window at top 400 gets top 209; a
        /// panel placed on the chat panel sits height - 22 above it (height - 10 - 10 - 10 + 8).
        /// </summary>
        private double windowMainSpace = 17;

        private double windowEffect = 10;

        private double buttomHeight = 10;

        private double space = 8;

        /// <summary>
        /// Height of the chat panel when not maximised; maxorminChat restores to it and ShowWindow
        /// treats anything taller as maximised.
        /// </summary>
        private double chatViewMinHeight = 210;

        /// <summary>
        /// 显示区域（图片页）显示期间聊天面板增加的高度，还原时还原到chatViewMinHeight加上它
        /// </summary>
        private double chatShowAreaHeight = 0;

        #endregion

        private delegate void SimpleZFDelegate();

        /// <summary>
        /// 构造函数
        /// </summary>
        private MainViewHandle()
        {
            // The view singletons are WPF windows, which belong to the thread that creates them,
            // so every lookup is queued on the dispatcher; the constructor returns before these
            // fields are set.
            Const.Patcher.BeginInvoke((Action) (() =>
            {
                initialAnimationPage = InitialAnimation.GetInstance();
                mainView = MainView.GetInstance();
                // Seeds the main-window top that later stacking calculations measure from.
                oldMainViewTop = mainView.Top;
                weiboPage = WeiBoPage.GetInstance();
                historyPage = HistoryPage.GetInstance();
                musicPage = MusicPage.GetInstance();
                videoPage = VideoPage.GetInstance();
                engineView = Com.Milefen.Main.ImplViewHandle.EngineView.GetInstance();
                videoPlayListPage = VideoPlayListPage.GetInstance();
                music = Music.GetInstance();
                video = Video.GetInstance();
                chatpage = ChatPage.GetInstance();
                weatherPage = WeatherPage.GetInstance();
                setPage = SetPage.GetInstance();
                helperPager = HelperPager.GetInstance();
                appListPage = AppListPage.GetInstance();
                sysView = SysPage.GetInstance();
                appPage = AppPage.GetInstance();
                htmlPage = HtmlPage.GetInstance();
                messagePage = MessagePage.GetInstance();
                exitPage = ExitPage.GetInstance();
                helperTipPage = HelperTipPage.GetInstance();
                systemViewHandle = SystemViewHandle.GetInstance();
                remindViewHandle = RemindViewHandle.GetInstance();
                pmPage = PMPage.GetInstance();
                stockPage = StockPage.GetInstance();
            }));
            // MicMoire starts its endless frame loop here; its first frame is posted after the
            // lookup action above, and the dispatcher runs same-priority posts in order, so
            // mainView is set before any frame touches it.
            MicMoire();
        }

        /// <summary>
        /// 设置信任控制具体类
        /// </summary>
        /// <param name="mainController">信任控制具体类</param>
        public void SetMainController(IMainController mainController)
        {
            this.mainController = mainController;
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        public void InitView()
        {
            // Runs the start-up hand-off in order: close the splash animation, enable the main
            // window, show and raise it, then register the hot keys from the engine configuration.
            Log.Info(TAG + " | InitView | Begin");
            initialAnimationPage.Close();
            mainView.IsEnabled = true;
            ActivateMainWindow();
            RegisterHotKey();
            Log.Info(TAG + " | InitView | End");
        }

        /// <summary>
        /// Reads the recording and dictation hot keys from EngineConfig on the UI thread. When no
        /// configuration exists F5 and F3 are registered as defaults.
        /// </summary>
        public void RegisterHotKey()
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                EngineConfig engineConfig = new EngineConfigManager().Select();
                if (engineConfig != null)
                {
                    string startRec = engineConfig.StartRec;
                    string startSMS = engineConfig.StartSMS;
                    // Both keys are needed; a configuration with either one empty leaves the hot
                    // keys unregistered, without falling back to the defaults.
                    if (!String.IsNullOrEmpty(@startRec) && !String.IsNullOrEmpty(startSMS))
                    {
                        mainView.RegisterHotKey(startRec, startSMS);
                    }
                }
                else
                {
                    mainView.RegisterHotKey("F5", "F3");
                }
            }));
        }

        /// <summary>
        /// 激活主窗口
        /// </summary>
        public void ActivateMainWindow()
        {
            // Shows the main window if it is hidden and raises every stacked window; the null test
            // re-fetches mainView if it hasn't been set yet.
            Log.Info(TAG + " | ActivateMainWindow | Begin");
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                if (mainView == null)
                {
                    mainView = MainView.GetInstance();
                }
                if (mainView.Visibility != Visibility.Visible)
                {
                    mainView.Show();
                }
                TopMostAllWindow();
            }));
            Log.Info(TAG + " | ActivateMainWindow | End");
        }

        /// <summary>
        /// 唤醒视图
        /// </summary>
        public void StopWakeView()
        {
            Const.Patcher.BeginInvoke(new Action(() => Log.Info(" Close Mic W1")));
        }

        /// <summary>
        /// Reads the wake setting and sets RecognizingIsStop, which ends a running recognizing
        /// animation at its next 80 ms poll and lets a waiting Mic_RecCallBackPre continue; both
        /// branches only log.
        /// </summary>
        public void StartWakeView()
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                EngineConfig engineConfig = new EngineConfigManager().Select();
                RecognizingIsStop = true;
                if (engineConfig != null && engineConfig.IsWake)
                {
                    Log.Info(" Close Mic W2");
                }
                else
                {
                    Log.Info(" Close Mic W3");
                }
            }));
        }

        /// <summary>
        /// Prepares the window for dictation: shows the main window, raises all windows unless
        /// IsTxt reports the foreground process it looks for, then marks SmsState as Const.SMS.
        /// </summary>
        public void StartSmsView()
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                if (mainView.Visibility != Visibility.Visible)
                {
                    mainView.Show();
                }
                // Skipping TopMostAllWindow leaves that foreground application's window above ours
                // while dictation runs.
                if (!IsTxt())
                {
                    TopMostAllWindow();
                }
                SmsState = Const.SMS;
                Log.Info(" Close Mic W4");
            }));
        }

        /// <summary>
        /// 显示空闲的界面
        /// </summary>
        public void ShowIdleView()
        {
            // btnEnable is reset before the posted work, so the next click is accepted at once;
            // the posted part stops the recognizing animation and returns the mic image to its
            // resting shape.
            btnEnable = true;
            Log.Error(TAG + " | ShowIdleView | btnEnable:" + btnEnable);
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                RecognizingIsStop = true;
                SetMicDefault();
            }));
        }

        /// <summary>
        /// 显示录音中界面
        /// </summary>
        public void ShowRecordingView()
        {
            // Recording start: reset the mic, leave full-screen video, mark REC, stop the chat
            // auto-hide timer, then clear RecordingIsStop before Mic_Recording starts; in the
            // other order the new thread would see the stop flag left from the last session and
            // end at once.
            btnEnable = true;
            Log.Error("【ShowRecordingView】   btnEnable:" + btnEnable);
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                SetMicDefault();
                ExitFullScreenAndPause();
                RecState = Const.REC;
                StopHiddenDialogTimer();
                RecordingIsStop = false;
                Mic_Recording();
            }));
        }

        /// <summary>
        /// 显示识别中界面
        /// </summary>
        public void ShowRecognizingView()
        {
            // Split into three posts; since the dispatcher runs them in order, the recognizing
            // animation posted by ShowImgRecognition starts before RecState and SmsState are reset
            // to their end values.
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                if (mainView == null)
                {
                    mainView = MainView.GetInstance();
                }
                btnEnable = true;
                StopHiddenDialogTimer();
                Log.Error(TAG + " | ShowRecognizingView | btnEnable:" + btnEnable);
            }));
            ShowImgRecognition();
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                RecState = Const.ENDREC;
                SmsState = Const.ENDSMS;
            }));
        }

        /// <summary>
        /// Applies the wake setting on the UI thread: with waking on, StartWakeView queues a
        /// further post; with it off, the engine view is told waking is off. Either way the button
        /// is enabled again.
        /// </summary>
        public void OpenIVWCallBack()
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                EngineConfig engineConfig = new EngineConfigManager().Select();
                if (engineConfig != null && engineConfig.IsWake)
                {
                    StartWakeView();
                }
                else
                {
                    engineView.SetWakeState(false);
                }
                btnEnable = true;
            }));
        }

        public void VolUpdate(int volCount)
        {
        }

        /// <summary>
        /// 语音听写结果到文本处理
        /// </summary>
        /// <param name="result"></param>
        /// <param name="focus"></param>
        public void ShowRecResultPre(ResultMessage<bool, object> result, Focus focus)
        {
            // Stops the recording pulse and hands the result to Mic_RecCallBackPre, which passes
            // it to engineView.RecCallBack only after its own frames have played, and does so from
            // its background thread.
            RecordingIsStop = true;
            Mic_RecCallBackPre(result, focus);
        }

        public void HiddenImgRecognition()
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                // Stops the recognizing animation without resetting the mic image, which keeps the
                // last frame drawn.
                RecognizingIsStop = true;
                Log.Info(" Close Mic W5");
            }));
        }

        /// <summary>
        /// Ends the recording pulse and starts the recognizing animation; RecognizingIsStop is
        /// cleared first because the new thread returns immediately while it is still true.
        /// </summary>
        private void ShowImgRecognition()
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                RecordingIsStop = true;
                RecognizingIsStop = false;
                Mic_Recognizing();
            }));
        }

        /// <summary>
        /// Restores the resting mic: default image at margin top 10 clipped by an 80 by 60 ellipse
        /// centred at (36, 0), with the recording face and the weather and PM overlays hidden.
        /// SetMicType(Focus.Search) falls to its default branch, putting both skin names back to
        /// Default.
        /// </summary>
        private void SetMicWake()
        {
            mainView.imgMicro.Source =
                new BitmapImage(new Uri("skin/defaultSkin/mainmenu/mic/default.png", UriKind.RelativeOrAbsolute));
            mainView.imgMicro.Visibility = Visibility.Visible;
            mainView.imgMicro.Margin = new Thickness() { Top = 10, Bottom = 0 };
            mainView.imgMicro.Clip = new EllipseGeometry(new Point(36, 0), 80.0, 60);
            mainView.imgMicRec.Visibility = Visibility.Hidden;
            mainView.imgWeatherSun.Visibility = Visibility.Hidden;
            mainView.imgWeatherSay.Visibility = Visibility.Hidden;
            mainView.imgPMBack.Visibility = Visibility.Hidden;
            SetMicType(Focus.Search);
        }

        /// <summary>
        /// 点击麦克风
        /// </summary>
        public void ClickMicro()
        {
            // During step 2 of the first-run guide the microphone ignores clicks.
            if (CommonUtils.isFristOpen && CommonUtils.stepCount == 2)
            {
                return;
            }
            // Leaves dictation mode and full-screen video and hides the history pop-up before the
            // engine state is read.
            SmsState = Const.ENDSMS;
            ExitFullScreenAndPause();
            HidenHistory();
            lock (btnEnable)
            {
                SetTextSendUI(false);
                SpeechState currentState = engineView.GetSpeechState();
                Log.Error(TAG + " | ClickMicro |  Current state:" + currentState + " | btnEnable:" + btnEnable);
                // Acts only while btnEnable is true; each branch sets it false, so further clicks
                // are ignored until an engine callback re-enables it.
                if ((bool) btnEnable)
                {
                    // From Idle, PlayText or Wake a click starts a fresh recognition: dictation is
                    // marked over, waking is turned off, the engine state is reset and listening
                    // begins. States not named in these branches are ignored.
                    if (currentState == SpeechState.Idle ||
                        currentState == SpeechState.PlayText ||
                        currentState == SpeechState.Wake)
                    {
                        btnEnable = false;
                        Log.Error(TAG + " | ClickMicro |  StartRecognize Current state:" + currentState +
                                  " | btnEnable:" + btnEnable);
                        engineView.SetSmsOver(true);
                        engineView.SetWakeState(false);
                        engineView.InitState();
                        engineView.StartRecognize();
                        remindViewHandle.ClickMcroShowAllReminderPage();
                    }
                    else if (currentState == SpeechState.Recording)
                    {
                        // During recording a click calls EndRecognize rather than StopRecognize
                        // and leaves waking unchanged.
                        btnEnable = false;
                        Log.Error(TAG + " | ClickMicro |  EndRecognize Current state:" + currentState +
                                  " | btnEnable:" + btnEnable);
                        engineView.EndRecognize();
                    }
                    else if (currentState == SpeechState.Recognizing)
                    {
                        // During recognizing a click calls StopRecognize and turns waking back on.
                        btnEnable = false;
                        Log.Error(TAG + " | ClickMicro |  StopRecognize Current state:" + currentState +
                                  " | btnEnable:" + btnEnable);
                        engineView.StopRecognize();
                        engineView.SetWakeState(true);
                    }
                }
            }
        }

        /// <summary>
        /// 点击快捷键，启停短信
        /// </summary>
        public void SMSKey_OnHotKey()
        {
            // Hot-key twin of ClickMicro that starts dictation with StartSMS instead of
            // StartRecognize. While recording it ends capture only if the engine reports dictation
            // as not over; ClickMicro marks it over when it starts an ordinary recognition, so a
            // press during that recording does nothing.
            Log.Error(TAG + " | SMSKey_OnHotKey | Begin");
            btnSMSEnable = btnEnable;
            lock (btnSMSEnable)
            {
                SetTextSendUI(false);
                SpeechState currentState = engineView.GetSpeechState();
                if ((bool) btnSMSEnable)
                {
                    if (currentState == SpeechState.Idle ||
                        currentState == SpeechState.PlayText ||
                        currentState == SpeechState.Wake)
                    {
                        btnEnable = false;
                        Log.Error(TAG + " | SMSKey_OnHotKey |  StartRecognize Current state:" + currentState);
                        engineView.SetSmsOver(true);
                        engineView.SetWakeState(false);
                        engineView.StartSMS();
                    }
                    else if (currentState == SpeechState.Recording)
                    {
                        if (engineView.GetSmsOver() == false)
                        {
                            btnEnable = false;
                            Log.Error(TAG + " | SMSKey_OnHotKey |  EndRecognize Current state:" + currentState);
                            engineView.EndRecognize();
                        }
                    }
                    else if (currentState == SpeechState.Recognizing)
                    {
                        btnEnable = false;
                        Log.Error(TAG + " | SMSKey_OnHotKey |  StopRecognize Current state:" + currentState);
                        engineView.StopRecognize();
                        engineView.SetWakeState(true);
                    }
                }
            }
            Log.Error(TAG + " | SMSKey_OnHotKey | End");
        }

        /// <summary>
        /// 快捷键方法
        /// </summary>
        public void HotKey_OnHotKey()
        {
            // The recording hot key behaves exactly like a click on the microphone, including the
            // first-run guide check.
            ClickMicro();
        }

        /// <summary>
        /// 隐藏或显示主窗口
        /// </summary>
        public void HiddenMainWindow()
        {
            // Posts ShowAndHideWindow, which shows the main window when it is hidden and hides it
            // otherwise.
            Const.Patcher.BeginInvoke(new Action(() => { ShowAndHideWindow(); }));
        }

        /// <summary>
        /// 隐藏所有左侧面板
        /// </summary>
        public void HideAllLeftPage()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                setPage.ShowSetPage(false);
                helperPager.ShowHelperPage(false);
                appListPage.ShowAppPage(false);
            }));
        }

        /// <summary>
        /// 显示左侧界面
        /// </summary>
        /// <param name="type"></param>
        public void ShowLeftPage(WindowType type)
        {
            // Opening a side page first hides the chat panel and helper tip and posts a show/hide
            // toggle of the main window, which runs after this action; then only the requested
            // page is shown, and other types show nothing.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                HideWindow(WindowType.Chat, WindowHideType.Normal);
                HiddenMainWindow();
                HideWindow(WindowType.HelperTip, WindowHideType.Normal);
                switch (type)
                {
                    case WindowType.Set:
                        setPage.ShowSetPage(true);
                        break;
                    case WindowType.Help:
                        helperPager.ShowHelperPage(true);
                        break;
                    case WindowType.App:
                        appListPage.ShowAppPage(true);
                        break;
                }
            }));
        }

        /// <summary>
        /// 隐藏两个侧边页
        /// </summary>
        public void HideTwoLeftPage(WindowType type)
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Hides the two side pages other than the one named and leaves that one as it is;
                // other types change nothing.
                switch (type)
                {
                    case WindowType.Set:
                        helperPager.ShowHelperPage(false);
                        appListPage.ShowAppPage(false);
                        break;
                    case WindowType.Help:
                        setPage.ShowSetPage(false);
                        appListPage.ShowAppPage(false);
                        break;
                    case WindowType.App:
                        setPage.ShowSetPage(false);
                        helperPager.ShowHelperPage(false);
                        break;
                }
            }));
        }

        /// <summary>
        /// 隐藏所有右侧界面
        /// </summary>
        public void HideAllTopPage()
        {
            // The chat panel is hidden at once on the calling thread, while the other panels are
            // hidden by a queued action that runs later; HideWindow reads windowList and window
            // properties, so this belongs on the UI thread.
            HideAllTopPageExceptChat();
            HideWindow(WindowType.Chat, WindowHideType.Normal);
        }

        /// <summary>
        /// 隐藏所有右侧界面除了聊天界面
        /// </summary>
        public void HideAllTopPageExceptChat()
        {
            // Hides every stacked panel type except chat; an open music panel is replaced by the
            // small music button on the main window.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                HideWindow(WindowType.Weather, WindowHideType.Normal);
                HideWindow(WindowType.App, WindowHideType.Normal);
                HideWindow(WindowType.Message, WindowHideType.Normal);
                HideWindow(WindowType.Exit, WindowHideType.Normal);
                HideWindow(WindowType.Sys, WindowHideType.Normal);
                HideWindow(WindowType.HelperTip, WindowHideType.Normal);
                HideWindow(WindowType.PM2_5, WindowHideType.Normal);
                HideWindow(WindowType.Stock, WindowHideType.Normal);
                htmlPage.HideHtml();
                if (music.Visibility == Visibility.Visible)
                {
                    HideWindow(WindowType.Music, WindowHideType.Normal);
                    MainView.GetInstance().musicMin.Visibility = Visibility.Visible;
                }
            }));
        }

        /// <summary>
        /// 显示聊天界面
        /// </summary>
        public void ShowWindow()
        {
            // The button text doubles as the visibility record: ShowAndHideWindow treats the text
            // 显示窗口 (show window) as hidden, so every show or hide path also sets this text.
            mainView.Visibility = Visibility.Visible;
            mainView.min.Text = "隐藏窗口";
            mainView.Activate();
            TopMostAllWindow();
            HideAllLeftPage();
        }

        public void ShowAndHideWindow()
        {
            // Visibility is read from the toggle button's text rather than from the window itself;
            // hiding also stops chat playback and resets the mic image.
            if (mainView.min.Text == "显示窗口")
            {
                engineView.ShowAllWindow();
                mainView.Visibility = Visibility.Visible;
                mainView.min.Text = "隐藏窗口";
                TopMostAllWindow();
                HideAllLeftPage();
            }
            else
            {
                engineView.HiddenAllWindow();
                engineView.StopChatPlay();
                SetMicDefault();
                mainView.Visibility = Visibility.Hidden;
                mainView.min.Text = "显示窗口";
            }
        }

        /// <summary>
        /// 置顶所有窗口
        /// </summary>
        public void TopMostAllWindow()
        {
            // Setting Topmost to true and straight back to false raises a window to the top of the
            // z-order without leaving it always on top. While the first-run guide is open the
            // stacked panels are only set to false, so they are not raised over the guide; every
            // type in windowList must map to a window in GetWindowByType.
            mainView.Topmost = true;
            mainView.Topmost = false;
            Window win;
            foreach (WindowInfo item in windowList)
            {
                win = GetWindowByType(item.windowType);
                if (!CommonUtils.isFristOpen)
                {
                    win.Topmost = true;
                }
                win.Topmost = false;
            }
        }

        /// <summary>
        /// 是否是写txt
        /// </summary>
        /// <returns></returns>
        public bool IsTxt()
        {
            // Looks up the process that owns the foreground window through the Win32 wrappers and
            // returns true only when its process name equals the fixed name below, compared
            // exactly and case-sensitively.
            bool flag = true;

            int id;
            IntPtr ptr = WinApiWrapper.GetForegroundWindow();
            WinApiWrapper.GetWindowThreadProcessId(ptr, out id);
            Process p = Process.GetProcessById(id);
            if (p.ProcessName != "notepad")
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 消息监听回调
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Hook for the main window's messages. For WM_COPYDATA the structure behind lParam is
            // read: a payload equal to Const.ReOpen brings the main window back and raises the
            // stack, and any other payload is given to the engine view as a pressure-test state
            // and then acts as a microphone click. Other messages pass through.
            switch (msg)
            {
                case WM_COPYDATA:
                    WinApiWrapper.CopyDataStruct cds =
                        (WinApiWrapper.CopyDataStruct) Marshal.PtrToStructure(lParam,
                            typeof (WinApiWrapper.CopyDataStruct));
                    if (cds.lpData == Const.ReOpen)
                    {
                        mainView.Visibility = Visibility.Visible;
                        //以下的代码是获得程序窗口原来的状态
                        TopMostAllWindow();
                        mainView.min.Text = "隐藏窗口";
                    }
                    else
                    {
                        engineView.InitPressureTestState(cds.lpData);
                        ClickMicro();
                    }
                    break;
            }
            return hwnd;
        }

        /// <summary>
        /// 短信音量更新
        /// </summary>
        /// <param name="volCount"></param>
        private void SmsVolUpdate(int volCount)
        {
            Const.Patcher.BeginInvoke(new Action(delegate { return; }));
        }

        /// <summary>
        /// 语音音量更新
        /// </summary>
        /// <param name="volCount"></param>
        private void RecVolUpdate(int volCount)
        {
        }

        /// <summary>
        /// 聊天区域显示
        /// </summary>
        /// <param name="message"></param>
        /// <param name="chatType"></param>
        /// <param name="chatShowType"></param>
        /// <param name="isSaveChatMessage"></param>
        public void ChatMessage(string message, ChatType chatType, ChatShowType chatShowType, bool isSaveChatMessage,
            bool isplay)
        {
            // Clears the conversation before typed input and before the listed Pc notices (network
            // failure, friendly tip, no speech input, network error), so these appear on a fresh
            // page; AddPCUserGrid then leaves the two empty rows that SetChatView fills.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                if (chatType == ChatType.Txt)
                {
                    chatpage.chatContent.Children.Clear();
                    AddPCUserGrid();
                }
                if (chatType == ChatType.Pc)
                {
                    if ("网络不给力" == message || "友情提示" == message ||
                        SpeechTip.tip_no_speech_input == message || "网络异常，请稍后重试" == message)
                    {
                        chatpage.chatContent.Children.Clear();
                        AddPCUserGrid();
                    }
                }
                SetChatView(message, chatType, chatShowType, isSaveChatMessage, isplay);
            }));
        }

        /// <summary>
        /// 设置聊天区域值
        /// </summary>
        /// <param name="message"></param>
        /// <param name="chatType"></param>
        /// <param name="chatShowType"></param>
        /// <param name="isSaveChatMessage"></param>
        /// <param name="isplay"></param>
        private void SetChatView(string message, ChatType chatType, ChatShowType chatShowType,
            bool isSaveChatMessage, bool isplay)
        {
            // ShowWindow(WindowType.Chat) queues the panel layout, which runs after this action,
            // then the message is written into the trailing placeholder rows by type. A Pc message
            // stops the auto-hide timer and clears isPlayBack, so the panel stays until
            // TTSCallBack re-arms the timer; PcTip only switches the show area, and other types do
            // nothing. When asked, the message is then stored for the history page.
            ShowWindow(WindowType.Chat);
            EmptyPreChat();
            switch (chatType)
            {
                case ChatType.Pc:
                    GetPCMessage(message, chatShowType);
                    Log.Error(TAG + " | SetChatView | Start | isplay");
                    StopHiddenDialogTimer();
                    isPlayBack = false;
                    break;
                case ChatType.Txt:
                    GetUserMessage(message);
                    break;
                case ChatType.PcTip:
                    GetShowAreaContent(message, chatShowType);
                    break;
                default:
                    break;
            }
            if (isSaveChatMessage)
            {
                SaveChatMessage(message, chatType, chatShowType);
            }
        }

        /// <summary>
        /// 隐藏聊天界面
        /// </summary>
        public void HiddenDialogWindow()
        {
            // Arms a 3-second one-shot timer that hides the chat panel, but only after speech
            // playback has ended. StopHiddenDialogTimer runs first so the Tick handler is attached
            // once; without it each call would add one more subscription to the same timer.
            Log.Error(TAG + " | HiddenDialogWindow | Start | isPlayBack:" + isPlayBack);
            if (isPlayBack)
            {
                StopHiddenDialogTimer();
                hiddenDialogTimer.Interval = new TimeSpan(0, 0, 3);
                hiddenDialogTimer.Tick += TriggerHiddenDialog;
                hiddenDialogTimer.Start();
            }
            Log.Error(TAG + " | HiddenDialogWindow | End | isPlayBack:" + isPlayBack);
        }

        /// <summary>
        /// 接收TTS播放完毕的通知后，隐藏界面
        /// </summary>
        public void TTSCallBack()
        {
            // 排在UI线程上：不播报时它紧跟在回答的显示之后到来，须在显示（它清除isPlayBack）之后执行
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                Log.Error(TAG + " | TTSCallBack | Start | isPlayBack:" + isPlayBack);
                // Marks playback as finished before HiddenDialogWindow tests the flag.
                isPlayBack = true;
                HiddenDialogWindow();
            }));
        }

        /// <summary>
        /// 停止聊天界面消失的计时器
        /// </summary>
        public void StopHiddenDialogTimer()
        {
            // Stops the timer and detaches the handler; removing a handler that is not attached
            // has no effect, so repeated calls are harmless. ChangeViewLocation calls it when a
            // drag starts and re-arms through HiddenDialogWindow when it ends.
            hiddenDialogTimer.Stop();
            hiddenDialogTimer.Tick -= TriggerHiddenDialog;
        }

        public void SetCurrentFocus(Focus focus)
        {
            this.currentFocus = focus;
        }

        #region 私有函数

        /// <summary>
        /// 触发聊天界面隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TriggerHiddenDialog(object sender, EventArgs e)
        {
            // Stops the timer before hiding, so each arming hides the panel once.
            StopHiddenDialogTimer();
            // A photo page being browsed or a video that plays keeps the panel until the user
            // closes it or another command replaces it.
            if (chatpage.photoArea.Visibility == Visibility.Visible
                || (chatpage.videoHost.Visibility == Visibility.Visible && VideoISOpen && !VideoPage.VideoISPause))
            {
                return;
            }
            HideWindow(WindowType.Chat, WindowHideType.Normal);
        }

        /// <summary>
        /// 切换显示区域
        /// </summary>
        /// <param name="chatType"></param>
        private void SwitchArea(ChatType chatType)
        {
            // Pc and Txt give the message grid rows 0 and 1 with a 320-high scroll area; PcNews
            // confines it to row 1 with an 85-high scroll area.
            switch (chatType)
            {
                case ChatType.Pc:
                case ChatType.Txt:
                    // Reconciles music and video playback before the layout changes.
                    ChangeMediaUI();
                    Grid.SetRow(chatpage.ShowChatGrid, 0);
                    Grid.SetRowSpan(chatpage.ShowChatGrid, 2);
                    chatpage.ShowChatGrid.Margin = new Thickness() {Left = 1, Top = 5, Right = -1, Bottom = 8};
                    chatpage.chatDialogScroll.Height = 320;
                    break;
                case ChatType.PcNews:
                    Grid.SetRow(chatpage.ShowChatGrid, 1);
                    Grid.SetRowSpan(chatpage.ShowChatGrid, 1);
                    chatpage.ShowChatGrid.Margin = new Thickness() {Left = 0, Top = 0, Right = 0, Bottom = 0};
                    chatpage.chatDialogScroll.Height = 85;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取用户信息添加到聊天区域
        /// </summary>
        /// <param name="message"></param>
        private void GetUserMessage(string message)
        {
            //清除自动产生的栈节点
            UIElementCollection ec = chatpage.chatContent.Children;
            // The conversation ends with an empty user row and an empty reply row added by
            // AddPCUserGrid. The user row, second to last, gets the text, the empty reply row is
            // removed and a fresh pair appended, so [empty user, empty reply] becomes [filled
            // user, empty user, empty reply]. Each row's TextBlock is child 1, after its
            // decorative Canvas.
            UIElement element = ec[ec.Count - 2];
            UIElement pcElement = ec[ec.Count - 1];
            Grid newGrid = element as Grid;
            TextBlock newTextBlock = newGrid.Children[1] as TextBlock;
            newTextBlock.Text = message;
            newGrid.Visibility = Visibility.Visible;
            // Once filled, the row stops reporting layout updates to the chat page; only
            // placeholder rows keep that handler.
            newTextBlock.LayoutUpdated -= chatpage.TextBlock_LayoutUpdated;
            //插入一行新的空白值
            chatpage.chatContent.Children.Remove(pcElement);
            AddPCUserGrid();
        }

        public void EmptyPreChat()
        {
            // Removes content left by the previous show: an Image with the stored name has its
            // parent grid emptied and the second child of the surrounding StackPanel removed, and
            // a Rectangle named rec plus that name has the second child of its grid removed.
            // Lookup or tree failures are logged and ignored.
            try
            {
                var img = mainView.FindName(preContentName) as Image;
                if (img != null)
                {
                    var grid = img.Parent as Grid;
                    if (grid == null || grid.Children == null) return;
                    grid.Children.Clear();
                    var stackPanel = grid.Parent as StackPanel;
                    stackPanel.Children.RemoveAt(1);
                }
                var rec = mainView.FindName("rec" + preContentName) as Rectangle;
                if (rec != null)
                {
                    var grid = rec.Parent as Grid;
                    grid.Children.RemoveAt(1);

                    var stackPanel = grid.Parent as StackPanel;
                    var canvas = stackPanel.Parent;
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0} | EmptyPreChat | 错误信息 {1}", TAG, ex.Message));
            }
        }

        /// <summary>
        /// 获取电脑消息添加到聊天区域
        /// </summary>
        /// <param name="message"></param>
        /// <param name="chatShowType"></param>
        private void GetPCMessage(string message, ChatShowType chatShowType)
        {
            //清除自动产生的栈节点
            UIElementCollection ec = chatpage.chatContent.Children;
            // Mirror of GetUserMessage: the text goes into the last row, the empty user row before
            // it is removed, and a fresh pair is appended, so [filled user, empty user, empty
            // reply] becomes [filled user, filled reply, empty user, empty reply]. Both methods
            // rely on the trailing pair that AddPCUserGrid leaves after every call.
            UIElement element = ec[ec.Count - 2];
            UIElement pcElement = ec[ec.Count - 1];
            Grid newGrid = pcElement as Grid;
            TextBlock newTextBlock = newGrid.Children[1] as TextBlock;
            newTextBlock.Text = message;
            newGrid.Visibility = Visibility.Visible;
            newTextBlock.LayoutUpdated -= chatpage.TextBlock_LayoutUpdated;
            //插入一行新的空白值
            chatpage.chatContent.Children.Remove(element);
            AddPCUserGrid();
        }
       
        private void AddPCUserGrid()
        {
            // Appends the placeholder pair the two message methods rely on: a user row, then a
            // reply row, each a Grid holding a decorative Canvas at index 0 and a TextBlock at
            // index 1, styled from chatpage resources. Both TextBlocks report LayoutUpdated to the
            // chat page until they are filled.
            Grid userGrid = new Grid();
            userGrid.Style = chatpage.Resources["ChatUserGrid"] as Style;
            Canvas userTopCanvas = new Canvas();
            userTopCanvas.Style = chatpage.Resources["ChatUserCanvas"] as Style;
            Rectangle userRec = new Rectangle();
            userRec.Style = chatpage.Resources["ChatUserRectangle"] as Style;

            userTopCanvas.Children.Add(userRec);

            TextBlock userChatContent = new TextBlock();
            userChatContent.Style = chatpage.Resources["ChatUserTextBlock"] as Style;

            userChatContent.LayoutUpdated += chatpage.TextBlock_LayoutUpdated;

            userGrid.Children.Add(userTopCanvas);
            userGrid.Children.Add(userChatContent);

            chatpage.chatContent.Children.Add(userGrid);

            Grid pcGrid = new Grid();
            pcGrid.Style = chatpage.Resources["ChatPCGrid"] as Style;
            Canvas pcTopCanvas = new Canvas();
            pcTopCanvas.Style = chatpage.Resources["ChatPCCanvas"] as Style;
            Rectangle pcRec = new Rectangle();
            pcRec.Style = chatpage.Resources["ChatPCRectangle"] as Style;
            pcTopCanvas.Children.Add(pcRec);
            TextBlock pcChatContent = new TextBlock();
            pcChatContent.Style = chatpage.Resources["ChatPCTextBlock"] as Style;

            pcChatContent.LayoutUpdated += chatpage.TextBlock_LayoutUpdated;

            pcGrid.Children.Add(pcTopCanvas);
            pcGrid.Children.Add(pcChatContent);

            chatpage.chatContent.Children.Add(pcGrid);
            // Scrolls the conversation back to its top after every append.
            chatpage.chatDialogScroll.ScrollToHome();
        }

        /// <summary>
        /// 显示指定笑话
        /// </summary>
        /// <param name="message"></param>
        private void ShowJoke(string message)
        {
            HideShowArea();
        }

        /// <summary>
        /// 显示指定菜谱
        /// </summary>
        /// <param name="message"></param>
        private void ShowReipe(string imageUrl, string webUrl)
        {
            HideShowArea();
        }

        public void HideShowArea()
        {
            HideWeiBoShowArea();
            chatpage.videoHost.Visibility = Visibility.Collapsed;
        }

        private void HideWeiBoShowArea()
        {
            // Hides all seven panels of the page, so each show method below starts from a blank
            // page.
            weiboPage.publishWeiBo.Visibility = Visibility.Hidden;
            weiboPage.loginWeiBoFlag.Visibility = Visibility.Hidden;
            weiboPage.publishWeiBoSuccessFlag.Visibility = Visibility.Hidden;
            weiboPage.publishWeiBoFailFlag.Visibility = Visibility.Hidden;
            weiboPage.publishWeiBoCancelFlag.Visibility = Visibility.Hidden;
            weiboPage.setWeiBo.Visibility = Visibility.Hidden;
            weiboPage.showWeiBo.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 获取显示区域
        /// </summary>
        /// <param name="message"></param>
        /// <param name="chatShowType"></param>
        private void GetShowAreaContent(string message, ChatShowType chatShowType)
        {
            HideShowArea();
            // Runs three resets before the switch: any type but MusicPicture sets ISChangePlayImg,
            // any type but PhotoAlbum closes the photo page, and any type but VideoShow reconciles
            // music and video playback; unlisted types return after these resets.
            if (chatShowType != ChatShowType.MusicPicture)
            {
                ISChangePlayImg = true;
            }
            if (chatShowType != ChatShowType.PhotoAlbum)
            {
                PhotoView.GetInstance().ClosePhotoPage();
            }
            if (chatShowType != ChatShowType.VideoShow)
            {
                ChangeMediaUI();
            }
            switch (chatShowType)
            {
                case ChatShowType.Lianmeng:
                    ShowWeiBo();
                    break;
                case ChatShowType.PublishWeibo:
                    ShowWeiBoPublish();
                    break;
                case ChatShowType.PublishCancelWeibo:
                    ShowWeiBoPublishCancel();
                    break;
                case ChatShowType.PublishSuccessWeibo:
                    ShowWeiBoPublishSuccess();
                    break;
                case ChatShowType.PublishFailWeibo:
                    ShowWeiBoPublishFail();
                    break;
                case ChatShowType.PublishSaveWeibo:
                    ShowWeiBoPublishSave();
                    break;
                case ChatShowType.SetWeibo:
                    ShowWeiBoSet();
                    break;
                case ChatShowType.FailPoetry:
                    SetPoemFailImage();
                    break;
                case ChatShowType.SuccessPoetry:
                    SetPoemSuccessImage();
                    break;
                case ChatShowType.WholePoetry:
                    SetPoemWholeImage();
                    break;
                case ChatShowType.MusicPicture:
                    ShowMusicPage();
                    break;
                case ChatShowType.MusicShow:
                    ShowMusicImg();
                    break;
                case ChatShowType.VideoImage:
                    ShowVideoImage();
                    break;
                case ChatShowType.VideoShow:
                    ShowVideoPage();
                    break;
                case ChatShowType.TaoBaoCommondity:
                    ShowTaoBaoImage();
                    break;
                default:
                    return;
            }
        }

        public void StartAreaAnimation(double fromY, double toY, double time)
        {
        }

        private void StartAreaAnimation(Grid grid, double fromY, double toY, double time)
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Slides a named grid of the main window vertically: a fresh TranslateTransform is
                // attached and a storyboard animates its Y from fromY to toY over time seconds.
                // The path (0).(1) resolves through the properties array to RenderTransform then
                // TranslateTransform.Y, and Begin(mainView) finds the target by grid.Name in
                // mainView's name scope, so the grid must carry a name registered there.
                Storyboard sb = new Storyboard();
                grid.RenderTransform = new TranslateTransform();
                var properties = new[]
                {
                    UIElement.RenderTransformProperty,
                    TranslateTransform.YProperty
                };
                var animation = new DoubleAnimation
                {
                    From = fromY,
                    To = toY,
                    Duration = new Duration(TimeSpan.FromSeconds(time)),
                };
                Storyboard.SetTargetName(animation, grid.Name);
                Storyboard.SetTargetProperty(animation, new PropertyPath("(0).(1)", properties));
                sb.Children.Add(animation);
                sb.Completed += StoryboardCompleted;
                sb.Begin(mainView);
                lastToY = toY;
                // For this target a one-shot timer lasting as long as the slide (0.5 s gives 500
                // ms) hides the publish panel once the slide ends.
                if (toY == -247)
                {
                    visibilityTimer.Interval = time * 1000;
                    visibilityTimer.Elapsed += VisibilityPublishWeiBo;
                    visibilityTimer.AutoReset = false;
                    visibilityTimer.Enabled = true;
                    visibilityTimer.Start();
                }
            }));
        }

        private void VisibilityPublishWeiBo(object source, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread because the timer is a System.Timers.Timer, so the
            // change is posted to the UI thread.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                weiboPage.publishWeiBo.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// 触发聊天界面隐藏开始动画结束后的动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StoryboardCompleted(object sender, EventArgs e)
        {
        }

        private void ShowMusicPage()
        {
            Const.Patcher.BeginInvoke(new Action(delegate { HideShowArea(); }));
        }

        /// <summary>
        /// 显示音乐界面
        /// </summary>
        public void ShowMusicImg()
        {
            // MusicPage 在音乐窗体的 musicPageHost 里
            Const.Patcher.BeginInvoke(new Action(delegate { MusicViewHandle.GetInstance().ShowMusicWindow(); }));
        }

        public void ShowVideoImage()
        {
        }

        /// <summary>
        /// 显示淘宝搜索下载图片
        /// </summary>
        private void ShowTaoBaoImage()
        {
        }

        /// <summary>
        /// 显示连蒙
        /// </summary>
        private void ShowWeiBo()
        {
            Const.Patcher.BeginInvoke(new Action(delegate { weiboPage.showWeiBo.Visibility = Visibility.Visible; }));
        }

        /// <summary>
        /// 显示微博发表
        /// </summary>
        /// <returns></returns>
        public void ShowWeiBoPublish()
        {
            // Swaps the placeholder image for the text box on the publish panel, then calls
            // mainController.AutoStartSms, so mainController must be set beforehand.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                weiboPage.replaceTBImage.Visibility = Visibility.Hidden;
                weiboPage.weiboContent.Visibility = Visibility.Visible;
                weiboPage.publishWeiBo.Visibility = Visibility.Visible;
                mainController.AutoStartSms();
            }));
        }

        public void ShowWeiBoPublishSave()
        {
            // Shows the login mark with the publish panel, clears any text and starts dictation
            // through the controller.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                weiboPage.loginWeiBoFlag.Visibility = Visibility.Visible;
                weiboPage.publishWeiBo.Visibility = Visibility.Visible;
                weiboPage.weiboContent.Text = string.Empty;
                mainController.AutoStartSms();
            }));
        }

        /// <summary>
        /// 显示微博发表取消
        /// </summary>
        /// <returns></returns>
        public void ShowWeiBoPublishCancel()
        {
            // Result views share one pattern: placeholder image back, text box hidden and cleared,
            // and exactly one of the cancel, success and fail marks visible.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                weiboPage.replaceTBImage.Visibility = Visibility.Visible;
                weiboPage.weiboContent.Visibility = Visibility.Hidden;
                weiboPage.publishWeiBo.Visibility = Visibility.Visible;
                weiboPage.weiboContent.Text = string.Empty;
                weiboPage.publishWeiBoSuccessFlag.Visibility = Visibility.Hidden;
                weiboPage.publishWeiBoFailFlag.Visibility = Visibility.Hidden;
                weiboPage.publishWeiBoCancelFlag.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// 显示微博发布成功
        /// </summary>
        /// <returns></returns>
        public void ShowWeiBoPublishSuccess()
        {
            // Same pattern as the cancel view, with the success mark shown.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                weiboPage.replaceTBImage.Visibility = Visibility.Visible;
                weiboPage.weiboContent.Visibility = Visibility.Hidden;
                weiboPage.publishWeiBo.Visibility = Visibility.Visible;
                weiboPage.weiboContent.Text = string.Empty;
                weiboPage.publishWeiBoCancelFlag.Visibility = Visibility.Hidden;
                weiboPage.publishWeiBoFailFlag.Visibility = Visibility.Hidden;
                weiboPage.publishWeiBoSuccessFlag.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// 显示微博发布失败
        /// </summary>
        /// <returns></returns>
        public void ShowWeiBoPublishFail()
        {
            // Unlike cancel and success, this leaves the text box and placeholder image as they
            // were.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                weiboPage.publishWeiBo.Visibility = Visibility.Visible;
                weiboPage.weiboContent.Text = string.Empty;
                weiboPage.publishWeiBoSuccessFlag.Visibility = Visibility.Hidden;
                weiboPage.publishWeiBoCancelFlag.Visibility = Visibility.Hidden;
                weiboPage.publishWeiBoFailFlag.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// 微博管理显示
        /// </summary>
        public void ShowWeiBoSet()
        {
            // Resets the account box to its hint text (email, member account or phone number) in
            // light grey 204, 204, 204 and clears the password before showing the settings panel.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                weiboPage.txtMicroBlogAccount.Text = "邮箱/会员帐号/手机号";
                weiboPage.txtMicroBlogAccount.Foreground =
                    new SolidColorBrush(Color.FromArgb(255, (byte) (204), (byte) (204),
                        (byte) (204)));
                weiboPage.pwdMicroBlogPwd.Password = string.Empty;
                weiboPage.setWeiBo.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// 保存聊天历史信息
        /// </summary>
        /// <param name="chatMessage"></param>
        private void SaveChatMessage(string message, ChatType chatType, ChatShowType chatShowType)
        {
            // Stores one message with a new Guid and the current time. Pc and PcNews are saved as
            // ChatType 1 and every other type as 0, the codes ShowChatMessageHistory reads to
            // label a row as the assistant or the user; the show type is saved as its enum name,
            // and empty text is not stored.
            Log.Info(TAG + " | SaveChatMessage | Begin");
            ChatHistory ch = new ChatHistory();
            ch.ID = Guid.NewGuid();
            ch.ChatContent = message;
            if (chatType == ChatType.Pc || chatType == ChatType.PcNews)
            {
                ch.ChatType = 1;
            }
            else
            {
                ch.ChatType = 0;
            }
            ch.ChatShowType = chatShowType.ToString();
            ch.CreateTime = DateTime.Now;
            if (!string.IsNullOrEmpty(ch.ChatContent))
            {
                new ChatHistoryManager().Insert(ch);
            }
            Log.Info(TAG + " | SaveChatMessage | End");
        }

        /// <summary>
        /// 获取聊天历史信息
        /// </summary>
        /// <param name="chatMessage"></param>
        private void SelectChatMessageHistory()
        {
            Log.Info(TAG + " | SelectChatMessageHistory | Begin");
            List<ChatHistory> chatMessageHistory = new List<ChatHistory>();
            chatMessageHistory = new ChatHistoryManager().SelectList();
            Log.Info(TAG + " | SelectChatMessageHistory | End");
        }

        /// <summary>
        /// 初始化应用的图标
        /// </summary>
        public void InitContentImage()
        {
        }

        #endregion

        /// <summary>
        /// 获取app文件路径
        /// </summary>
        /// <returns></returns>
        public string GetAppPath()
        {
            // Delegates to mainController, which must have been set through SetMainController.
            return mainController.GetAppPath();
        }

        /// <summary>
        /// 获取应用音乐路径
        /// </summary>
        /// <returns></returns>
        public string GetMusicPath()
        {
            return mainController.GetMusicPath();
        }

        /// <summary>
        /// 设置麦克风默认状态
        /// </summary>
        private void SetMicDefault()
        {
            // Same reset as SetMicWake. It touches controls directly, so it has to run on the UI
            // thread; ShowIdleView and ShowRecordingView call it inside their posted actions.
            mainView.imgMicro.Source =
                new BitmapImage(new Uri("skin/defaultSkin/mainmenu/mic/default.png", UriKind.RelativeOrAbsolute));
            mainView.imgMicro.Visibility = Visibility.Visible;
            mainView.imgMicro.Margin = new Thickness() {Top = 10, Bottom = 0};
            mainView.imgMicro.Clip = new EllipseGeometry(new Point(36, 0), 80.0, 60);
            mainView.imgMicRec.Visibility = Visibility.Hidden;
            mainView.imgWeatherSun.Visibility = Visibility.Hidden;
            mainView.imgWeatherSay.Visibility = Visibility.Hidden;
            mainView.imgPMBack.Visibility = Visibility.Hidden;
            SetMicType(Focus.Search);
        }

        /// <summary>
        /// 获取左侧窗口是否打开
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool GetLeftWindowStatus(WindowType type)
        {
            // True only when the named side page is Visible; other window types always give false.
            switch (type)
            {
                case WindowType.Set:
                    if (setPage.Visibility == Visibility.Visible)
                        return true;
                    break;
                case WindowType.Help:
                    if (helperPager.Visibility == Visibility.Visible)
                        return true;
                    break;
                case WindowType.App:
                    if (appListPage.Visibility == Visibility.Visible)
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// 打开意见反馈窗口
        /// </summary>
        public void OpenSuggestWindow()
        {
            // Builds the window on the calling thread the first time, or restores and activates
            // the existing one. Dispatcher.Run then pumps messages for that thread and doesn't
            // return until its dispatcher shuts down, so the caller stays in this method while the
            // window is in use.
            if (suggestWindow == null)
            {
                suggestWindow = new SuggestWindow();
                suggestWindow.Show();
                Dispatcher.Run();
                return;
            }
            // The open window belongs to the thread that created it.
            suggestWindow.Dispatcher.Invoke(new Action(() =>
            {
                if (suggestWindow.WindowState == WindowState.Minimized)
                    suggestWindow.WindowState = WindowState.Normal;
                suggestWindow.Activate();
            }));
            Dispatcher.Run();
        }

        /// <summary>
        /// 重置suggestWindow
        /// </summary>
        public void ResetSuggestWindow()
        {
            // Forgets the window so the next OpenSuggestWindow call creates a new one.
            if (suggestWindow != null)
            {
                suggestWindow = null;
            }
        }

        private void PoemSentencesShow(int state)
        {
        }

        public void SetPoemWholeImage()
        {
        }

        public void SetPoemSuccessImage()
        {
        }

        public void SetPoemFailImage()
        {
        }

        /// <summary>
        /// 设置播放歌曲信息
        /// </summary>
        /// <param name="musicInfo"></param>
        public void SetMusicInfo(SongInfo musicInfo)
        {
            musicInFo = musicInfo;
        }

        /// <summary>
        /// 去除本地歌曲
        /// </summary>
        /// <param name="path"></param>
        public void RemoveSeamMusic(string path)
        {
            // Reloads the base song list into sonInfo and removes later entries whose Title
            // repeats an earlier one, keeping the first. For titles A, B, A, C, B the pass at i =
            // 0 drops the second A and the pass at i = 1 drops the second B, leaving A, B, C;
            // scanning j downward means a removal never shifts an index still to be visited.
            sonInfo = new MediaViewHandle.MediaMusicService().GetBaseSongList();
            // Nothing to de-duplicate when the service returns null or an empty list.
            if (sonInfo == null || sonInfo.Count <= 0)
            {
                return;
            }

            for (int i = 0, length = sonInfo.Count(); i < length - 1; i++)
            {
                for (int j = sonInfo.Count() - 1; j > i; j--)
                {
                    if (sonInfo[j].Title == sonInfo[i].Title)
                    {
                        sonInfo.Remove(sonInfo[j]);
                    }
                }
            }
        }

        /// <summary>
        /// 随机播放点击
        /// </summary>
        public void ChangeRandomImage()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Toggles random mode; the image whose name ends in p is shown while the mode is
                // on. Turning random on also turns circulate off and resets its icon.
                if (ISRandomPlay)
                {
                    musicPage.imageRandom.Source =
                        new BitmapImage(new Uri(@"../../Images/media/zenvobex_suiji.png",
                            UriKind.RelativeOrAbsolute));
                    ISRandomPlay = false;
                }
                else
                {
                    musicPage.imageRandom.Source =
                        new BitmapImage(new Uri(@"../../Images/media/zenvobex_suijip.png",
                            UriKind.RelativeOrAbsolute));
                    ISRandomPlay = true;
                    if (ISCirculatePlay)
                    {
                        musicPage.imageCirculate.Source =
                            new BitmapImage(new Uri(@"../../Images/media/zenvobex_xunhuan.png",
                                UriKind.RelativeOrAbsolute));
                        ISCirculatePlay = false;
                    }
                }
            }));
        }

        /// <summary>
        /// 循环播放点击
        /// </summary>
        public void ChangeCirculateImage()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Mirror of ChangeRandomImage for circulate mode, turning random off when
                // circulate turns on.
                if (ISCirculatePlay)
                {
                    musicPage.imageCirculate.Source =
                        new BitmapImage(new Uri(@"../../Images/media/zenvobex_xunhuan.png",
                            UriKind.RelativeOrAbsolute));
                    ISCirculatePlay = false;
                }
                else
                {
                    musicPage.imageCirculate.Source =
                        new BitmapImage(new Uri(@"../../Images/media/zenvobex_xunhuanp.png",
                            UriKind.RelativeOrAbsolute));
                    ISCirculatePlay = true;
                    if (ISRandomPlay)
                    {
                        musicPage.imageRandom.Source =
                            new BitmapImage(new Uri(@"../../Images/media/zenvobex_suiji.png",
                                UriKind.RelativeOrAbsolute));
                        ISRandomPlay = false;
                    }
                }
            }));
        }

        /// <summary>
        /// 点击播放或暂停
        /// </summary>
        public void ChangePlayOrSuspendImage()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                MediaElement md = musicPage.mediaElement;
                // Nothing happens until a song has been loaded into the media element.
                if (md.Source == null)
                {
                    return;
                }
                else
                {
                    // PlayOrSuspend true means playing, so the click pauses, shows the play icon
                    // and records the pause.
                    if (PlayOrSuspend)
                    {
                        musicPage.mediaPlay.Source =
                            new BitmapImage(new Uri(@"../../Images/media/mu_play.png",
                                UriKind.RelativeOrAbsolute));
                        md.Pause();
                        PlayOrSuspend = false;
                    }
                    else
                    {
                        musicPage.mediaPlay.Source =
                            new BitmapImage(new Uri(@"../../Images/media/zenvobex_start.png",
                                UriKind.RelativeOrAbsolute));
                        // On resume a pending source is loaded first, the position timer restarted
                        // and the pending value cleared so it is applied once.
                        if (mediaElementSource != null)
                        {
                            md.Source = mediaElementSource;
                            mediaElementSource = null;
                            musicPage.timer.Start();
                        }
                        md.Play();
                        PlayOrSuspend = true;
                    }
                }
            }));
        }

        /// <summary>
        /// logo界面播放暂停点击
        /// </summary>
        public void ChangeLogoPlayImage()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                MediaElement md = musicPage.mediaElement;

                // Toggles ISShowMusic; when it was true the show area is cleared and the video
                // layout updated before the flag drops to false.
                if (ISShowMusic)
                {
                    HideShowArea();
                    ChangeVideoUI();
                    ISShowMusic = false;
                }
                else
                {
                    ISShowMusic = true;
                }
            }));
        }

        /// <summary>
        /// 设置媒体界面UI
        /// </summary>
        public void ChangeMediaUI()
        {
            // Runs the music and video reconciliation; both post their work to the dispatcher.
            ChangeMusicUI();
            ChangeVideoUI();
        }

        /// <summary>
        /// 设置音乐界面UI
        /// </summary>
        private void ChangeMusicUI()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Brings the media element in line with PlayOrSuspend, but only while a song is
                // open and isFirstPlayMusic is false. Wanted playing with no video open plays;
                // wanted playing with a video open plays only if that video is paused, otherwise
                // music is paused and PlayOrSuspend cleared so the two don't sound together;
                // wanted paused always pauses.
                if (ISMusicOpen && !MusicPage.isFirstPlayMusic)
                {
                    ISShowMusic = true;
                    if (PlayOrSuspend)
                    {
                        if (VideoISOpen)
                        {
                            if (VideoPage.VideoISPause == true)
                            {
                                musicPage.mediaElement.Play();
                                PlayOrSuspend = true;
                                musicPage.mediaPlay.Source =
                                    new BitmapImage(new Uri(@"../../Images/media/zenvobex_start.png",
                                        UriKind.RelativeOrAbsolute));
                            }
                            else
                            {
                                musicPage.mediaElement.Pause();
                                PlayOrSuspend = false;
                                musicPage.mediaPlay.Source =
                                    new BitmapImage(new Uri(@"../../Images/media/mu_play.png",
                                        UriKind.RelativeOrAbsolute));
                            }
                        }
                        else
                        {
                            musicPage.mediaElement.Play();
                            PlayOrSuspend = true;
                            musicPage.mediaPlay.Source =
                                new BitmapImage(new Uri(@"../../Images/media/zenvobex_start.png",
                                    UriKind.RelativeOrAbsolute));
                        }
                    }
                    else
                    {
                        musicPage.mediaElement.Pause();
                        PlayOrSuspend = false;
                        musicPage.mediaPlay.Source =
                            new BitmapImage(new Uri(@"../../Images/media/mu_play.png",
                                UriKind.RelativeOrAbsolute));
                    }
                }
                // Cleared on every call, so the call right after ShowMusicControlList sets the
                // flag skips reconciliation and the one after that performs it.
                MusicPage.isFirstPlayMusic = false;
            }));
        }

        /// <summary>
        /// 退出音乐
        /// </summary>
        public void ExitMusic()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Stops music when a song is open: slider to 0, timer stopped, position moved to
                // the end of the track, a short play and pause, then Stop and Close. The two 100
                // ms sleeps run on the UI thread and hold the window for about 200 ms.
                MediaElement md = musicPage.mediaElement;
                ChangeVideoUI();
                if (ISMusicOpen)
                {
                    ISShowMusic = true;
                    musicPage.sliderMedia.Value = 0;
                    musicPage.timer.Stop();
                    md.Position = TimeSpan.FromSeconds(md.NaturalDuration.TimeSpan.TotalSeconds);
                    Thread.Sleep(100);
                    md.Play();
                    Thread.Sleep(100);
                    md.Pause();
                    md.Stop();
                    md.Close();
                    ISMusicOpen = false;
                    HideShowArea();
                }
            }));
        }

        /// <summary>
        /// 改变静音和未静音
        /// </summary>
        public void ChangeVolumImage()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                MediaElement md = musicPage.mediaElement;
                // Toggles mute; VolumISOpen true means sound is on, so the click mutes and shows
                // the silence icon.
                if (VolumISOpen)
                {
                    musicPage.imgVolume.Source =
                        new BitmapImage(new Uri(@"../../Images/media/zenvobex_slience.png", UriKind.RelativeOrAbsolute));
                    md.IsMuted = true;
                    VolumISOpen = false;
                }
                else
                {
                    musicPage.imgVolume.Source =
                        new BitmapImage(new Uri(@"../../Images/media/zenvobex_volume.png", UriKind.RelativeOrAbsolute));
                    md.IsMuted = false;
                    VolumISOpen = true;
                }
            }));
        }

        /// <summary>
        /// 播放上一曲
        /// </summary>
        public void PlayBack()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Steps back one song, wrapping from 0 to the last index. For a local song
                // (MusicType 0) whose file is missing it keeps stepping back: with songs 0, 1, 2,
                // songNum 0 and file 2 missing, it tries 2, then 1, and plays 1 if that file
                // exists.
                if (songInfoList != null && songInfoList.Count > 0)
                {
                    songNum--;
                    if (songNum < 0)
                    {
                        songNum = songInfoList.Count - 1;
                    }
                    if (songInfoList[songNum].MusicType == MusicType.GENERAL)
                    {
                        int count = 0;
                        while (!System.IO.File.Exists(songInfoList[songNum].SongPath))
                        {
                            count++;
                            // After as many misses as there are songs every entry has been tried,
                            // so nothing is played.
                            if (count >= songInfoList.Count)
                            {
                                return;
                            }
                            songNum--;
                            if (songNum < 0)
                            {
                                songNum = songInfoList.Count - 1;
                            }
                        }
                    }
                    SetPlayInfo();
                }
            }));
        }

        /// <summary>
        /// 设置歌曲播放信息
        /// </summary>
        private void SetPlayInfo()
        {
            // Starts songInfoList[songNum] and shows its title cut to 8 characters followed by six
            // dots, so a 10-character title shows its first 8; the artist is shown unchanged.
            String songTitle = songInfoList[songNum].Title;
            if (songTitle.Length > 8)
            {
                songTitle = songTitle.Substring(0, 8);
                songTitle += @"......";
            }
            musicPage.PlayMusic(songInfoList[songNum], true);
            musicPage.songNameTextBlock.Text = songTitle;
            musicPage.singerNameTextBlock.Text = songInfoList[songNum].Artist;
            ISPlayMusicTip = false;
        }

        /// <summary>
        /// 播放下一曲
        /// </summary>
        public void PlayNext()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Steps forward with wrap-around, so from the last of four songs (index 3) it goes
                // to 0, and skips local songs whose file is missing, giving up after Count misses
                // like PlayBack.
                if (songInfoList != null && songInfoList.Count > 0)
                {
                    songNum++;
                    if (songNum >= songInfoList.Count)
                    {
                        songNum = 0;
                    }
                    int count = 0;
                    if (songInfoList[songNum].MusicType == MusicType.GENERAL)
                    {
                        while (!System.IO.File.Exists(songInfoList[songNum].SongPath))
                        {
                            count++;
                            if (count >= songInfoList.Count)
                            {
                                return;
                            }
                            if (songNum >= songInfoList.Count - 1)
                            {
                                songNum = 0;
                            }
                            else
                            {
                                songNum++;
                            }
                        }
                    }
                    SetPlayInfo();
                }
            }));
        }

        /// <summary>
        /// 随机播放歌单
        /// </summary>
        public void RandomPlayMusicList()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Draws a random index in 0 to Count - 1 with a fresh Random. The redraw loop runs
                // when the current song's MusicType is 0 and draws again until the drawn entry's
                // file exists; the drawn index then becomes songNum and is played. When no entry's
                // file exists nothing is played.
                if (songInfoList != null && songInfoList.Count > 0)
                {
                    Random rand = new Random();
                    int randnum = 0;
                    randnum = rand.Next(songInfoList.Count);
                    if (songInfoList[songNum].MusicType == MusicType.GENERAL)
                    {
                        if (!songInfoList.Exists(song => System.IO.File.Exists(song.SongPath)))
                        {
                            return;
                        }
                        while (!System.IO.File.Exists(songInfoList[randnum].SongPath))
                        {
                            randnum = rand.Next(songInfoList.Count);
                        }
                    }
                    songNum = randnum;
                    SetPlayInfo();
                }
            }));
        }

        /// <summary>
        /// 循环播放歌单
        /// </summary>
        public void CirculatePlayMusicList()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Same forward step, wrap-around and missing-file skip as PlayNext.
                if (songInfoList != null && songInfoList.Count > 0)
                {
                    songNum++;
                    if (songNum >= songInfoList.Count)
                    {
                        songNum = 0;
                    }
                    if (songInfoList[songNum].MusicType == MusicType.GENERAL)
                    {
                        int count = 0;
                        while (!System.IO.File.Exists(songInfoList[songNum].SongPath))
                        {
                            count++;
                            if (count >= songInfoList.Count)
                            {
                                return;
                            }
                            songNum++;
                            if (songNum >= songInfoList.Count)
                            {
                                songNum = 0;
                            }
                        }
                    }
                    SetPlayInfo();
                }
            }));
        }

        /// <summary>
        /// 获得随机十首歌
        /// </summary>
        /// <returns></returns>
        public List<SongInfo> GetRandomSongList(string path)
        {
            // Builds a random playlist from the base song list and makes it the current playlist.
            // With 5 songs or fewer all are taken; otherwise rand.Next(5) + 3 gives 3 to 7 songs
            // capped at the list size, so 6 songs and a draw of 4 give 7, capped to 6.
            RemoveSeamMusic(path);
            List<SongInfo> songInfoList = new List<SongInfo>();
            List<SongInfo> randomSongList = new List<SongInfo>();
            try
            {
                sonInfo = new MediaViewHandle.MediaMusicService().GetBaseSongList();
                songInfoList = new List<SongInfo>(sonInfo);
                Random rand = new Random();
                int songcount = 0;
                if (sonInfo.Count <= 5)
                {
                    songcount = songInfoList.Count;
                }
                else
                {
                    songcount = rand.Next(5) + 3;
                    if (songcount > songInfoList.Count)
                    {
                        songcount = songInfoList.Count;
                    }
                }
                GetNewSongList(songInfoList, randomSongList, songcount);
                MainViewHandle.songInfoList = randomSongList;
            }
            catch (Exception ee)
            {
                // Failures are logged, and whatever was added to randomSongList is returned
                // without becoming the current playlist.
                Log.Info(TAG + " | GetRandomSongList | Error:" + ee.Message + ee.StackTrace);
            }
            return randomSongList;
        }

        /// <summary>
        /// Moves up to num randomly chosen songs from songList into pickedSongs, removing each pick
        /// from songList so it can't be chosen twice; it stops early once songList is empty.
        /// </summary>
        private void GetNewSongList(List<SongInfo> songList, List<SongInfo> pickedSongs, int num)
        {
            for (int i = 0; i < num; i++)
            {
                int count = songList.Count();
                if (count <= 0)
                {
                    return;
                }
                count = randMedia.Next(count);
                SongInfo songInfo = new SongInfo();
                songInfo = songList[count];
                pickedSongs.Add(songInfo);
                songList.Remove(songList[count]);
            }
        }

        /// <summary>
        /// 显示随机十首歌
        /// </summary>
        /// <param name="songInfoList"></param>
        /// <returns></returns>
        public List<SongInfo> RandomShowSongList(string path)
        {
            // Returns the saved playlist, topped up with random songs when it is short. A random
            // list is always generated, which also replaces the current playlist; a saved list of
            // more than 5 songs is returned as it is, a shorter one gets every random song whose
            // path it lacks, and with no saved list every random song is stored and returned.
            // randomShowSongList starts as the same list object as musicInfoList, so additions
            // appear in both.
            List<SongInfo> musicInfoList = musicInfoManager.SelectList();
            List<SongInfo> randomShowSongList = musicInfoList;
            try
            {
                List<SongInfo> randomSongList = GetRandomSongList(path);
                if (musicInfoList != null)
                {
                    if (musicInfoList.Count > 5)
                    {
                        return randomShowSongList;
                    }
                    AddRandomSong(musicInfoList, randomShowSongList, randomSongList);
                }
                else
                {
                    randomShowSongList = new List<SongInfo>();
                    SetSongList(randomShowSongList, randomSongList);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and the list built so far is returned.
                Log.Error("MainViewHandle | RandomShowSongList | Error:" + e.Message);
            }

            return randomShowSongList;
        }

        /// <summary>
        /// Stores and appends every song of the random list.
        /// </summary>
        private void SetSongList(List<SongInfo> randomShowSongList, List<SongInfo> randomSongList)
        {
            var length = randomSongList.Count;
            for (int i = 0; i < length; i++)
            {
                SaveHistoryMusicList(randomShowSongList, randomSongList, i);
            }
        }

        /// <summary>
        /// Copies title, artist and path into a new stored record with its own Guid;
        /// SaveHistoryMusicList then overwrites that Guid so the record and the song share one ID.
        /// </summary>
        public Com.Milefen.ParamConfigHelper.Model.MusicInfo SetMusicHistoryInfo(SongInfo songInfo)
        {
            Com.Milefen.ParamConfigHelper.Model.MusicInfo musicInfo = new Com.Milefen.ParamConfigHelper.Model.MusicInfo()
            {
                ID = Guid.NewGuid(),
                SongName = songInfo.Title,
                Artist = songInfo.Artist,
                SongPath = songInfo.SongPath
            };
            return musicInfo;
        }

        /// <summary>
        /// Adds only songs whose path isn't yet in musicInfoList; the caller passes the same list
        /// object as randomShowSongList, so each song added here counts in the checks that follow
        /// and a path repeated in randomSongList is stored once.
        /// </summary>
        private void AddRandomSong(List<SongInfo> musicInfoList, List<SongInfo> randomShowSongList,
            List<SongInfo> randomSongList)
        {
            var length = randomSongList.Count;
            for (int i = 0; i < length; i++)
            {
                if (musicInfoList.Where(u => u.SongPath == randomSongList[i].SongPath).ToList().Count == 0)
                {
                    SaveHistoryMusicList(randomShowSongList, randomSongList, i);
                }
            }
        }

        /// <summary>
        /// Gives the song a new Guid, adds it to the shown list and stores a matching record with
        /// the same ID and MusicType, the ID that the list's delete image later passes to
        /// DeleteById.
        /// </summary>
        private void SaveHistoryMusicList(List<SongInfo> randomShowSongList, List<SongInfo> randomSongList, int index)
        {
            randomSongList[index].ID = Guid.NewGuid();
            randomShowSongList.Add(randomSongList[index]);
            Com.Milefen.ParamConfigHelper.Model.MusicInfo musicInfo = SetMusicHistoryInfo(randomSongList[index]);
            musicInfo.ID = randomSongList[index].ID;
            musicInfo.MusicType = randomSongList[index].MusicType;
            musicInfoManager.Insert(musicInfo);
        }

        /// <summary>
        /// 获得音乐海报
        /// </summary>
        /// <param name="listSong"></param>
        /// <returns></returns>
        public List<SongInfo> GetSongImg(List<SongInfo> infoList)
        {
            // Copies BImgList from the base song list onto each entry with the same SongPath,
            // loading the base list when the cache is null or empty. Entries are changed in place
            // and the same list is returned; an entry without a match keeps what it had. Each
            // entry scans the whole base list, so the cost grows as entries times base songs.
            int songlength = infoList.Count;
            if (sonInfo == null || sonInfo.Count < 1)
            {
                sonInfo = new MediaViewHandle.MediaMusicService().GetBaseSongList();
            }
            for (int i = 0; i < songlength; i++)
            {
                foreach (var item in sonInfo)
                {
                    if (infoList[i].SongPath == item.SongPath)
                    {
                        infoList[i].BImgList = item.BImgList;
                    }
                }
            }
            return infoList;
        }

        /// <summary>
        /// 显示音乐左侧列表
        /// </summary>
        public void ShowMusicControlList(List<SongInfo> songList)
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Rebuilds the music list box from songList and makes it the current playlist.
                // isFirstPlayMusic is set so the next ChangeMusicUI call leaves playback alone.
                HideShowArea();
                MusicPage.isFirstPlayMusic = true;
                musicPage.musicListBox.Items.Clear();
                if (songList != null && songList.Count > 0)
                {
                    int count = songList.Count;
                    GetSongImg(songList);
                    for (int i = 0; i < count; i++)
                    {
                        // An empty artist is replaced in the song object itself, not only on
                        // screen.
                        if (string.IsNullOrEmpty(songList[i].Artist))
                        {
                            songList[i].Artist = @"Unknown Author";
                        }
                        Grid grid = new Grid();
                        grid.Style = mainView.Resources["ChatMusicLineGrid"] as Style;
                        TextBlock tb = new TextBlock();
                        tb.Style = mainView.Resources["ChatSongInfo"] as Style;
                        // Rows are numbered from 1, as in 1.Title.
                        tb.Text = @"" + (i + 1).ToString() + "." + songList[i].Title;
                        // The tooltip tells apart local songs whose file is gone, existing local
                        // songs, and online songs, meaning any MusicType other than 0.
                        if (songList[i].MusicType == MusicType.GENERAL)
                        {
                            if (!System.IO.File.Exists(songList[i].SongPath))
                            {
                                tb.ToolTip = @"文件已被删除";
                            }
                            else
                            {
                                tb.ToolTip = @"本地音乐";
                            }
                        }
                        else
                        {
                            tb.ToolTip = @"在线音乐";
                        }
                        // The hidden label and the item Tag both hold Title|Artist|SongPath|ID;
                        // deleteSongInfo_MouseLeftButtonDown reads the label as child 1 of the row
                        // grid and takes field 3 as the ID, so the order of the grid.Children.Add
                        // calls below matters.
                        StringBuilder songInfo = new StringBuilder();
                        songInfo.Append(songList[i].Title);
                        songInfo.Append("|");
                        songInfo.Append(songList[i].Artist);
                        songInfo.Append("|");
                        songInfo.Append(songList[i].SongPath);
                        songInfo.Append("|");
                        songInfo.Append(songList[i].ID);
                        Label songInfoLabel = new Label();
                        songInfoLabel.Visibility = Visibility.Hidden;
                        songInfoLabel.Content = songInfo.ToString();
                        Image deleteSongImage = new Image();
                        deleteSongImage.Style = mainView.Resources["ChatDeleteSongInfo"] as Style;
                        deleteSongImage.Source =
                            new BitmapImage(
                                new Uri(@"../../Images/media/delete.png",
                                    UriKind.RelativeOrAbsolute));
                        //绑定删除事件
                        deleteSongImage.MouseLeftButtonDown += deleteSongInfo_MouseLeftButtonDown;
                        deleteSongImage.Cursor = Cursors.Hand;
                        // The high Z index keeps the delete image above the text so it receives
                        // the click.
                        Panel.SetZIndex(deleteSongImage, 999);
                        Image lineImg = new Image();
                        lineImg.Style = mainView.Resources["ChatImageDivision"] as Style;
                        lineImg.Source =
                            new BitmapImage(new Uri(@"../../Images/media/zenvobex_line.png",
                                UriKind.RelativeOrAbsolute));
                        grid.Children.Add(tb);
                        grid.Children.Add(songInfoLabel);
                        grid.Children.Add(deleteSongImage);
                        grid.Children.Add(lineImg);
                        ListBoxItem musicListItem = new ListBoxItem();
                        musicListItem.Tag = songInfo.ToString();
                        musicListItem.ContextMenu = music.Resources["TextMenu"] as ContextMenu;
                        musicListItem.Content = grid;
                        musicPage.musicListBox.Items.Add(musicListItem);
                    }
                }
                // Assigned even when songList is null or empty.
                songInfoList = songList;
            }));
        }

        private void deleteSongInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // For clicks and taps on the delete image, finds the hidden label beside it in the row
            // grid and deletes the song whose ID is the fourth field of Title|Artist|SongPath|ID.
            string songInfoText = string.Empty;
            if (e.Source.GetType().Name == "Image")
            {
                Image deleteImage = e.Source as Image;
                Grid rowGrid = deleteImage.Parent as Grid;
                var songLabel = rowGrid.Children[1] as Label;
                songInfoText = songLabel.Content.ToString();
            }
            string[] songFields = songInfoText.Split('|');
            string songId = songFields[3];
            List<string> idList = new List<string>();
            idList.Add(songId);
            DeleteSongInfo(idList);
        }

        /// <summary>
        /// 删除音乐列表
        /// </summary>
        public void DeleteSongInfo(List<string> idList)
        {
            // Deletes each ID from storage, then rebuilds the list box from the reloaded saved
            // list, or empties it when nothing is left. songNum goes back to 0 because indexes
            // into the old list no longer match.
            int count = idList.Count;
            for (int i = 0; i < count; i++)
            {
                ISDleteSong = musicInfoManager.DeleteById(idList[i]).Result;
            }
            List<SongInfo> musicInfoList = musicInfoManager.SelectList();
            if (musicInfoList != null && musicInfoList.Count > 0)
            {
                ShowMusicControlList(musicInfoList);
            }
            else
            {
                musicPage.musicListBox.Items.Clear();
            }
            songNum = 0;
        }
        public bool MusicPageISShow()
        {
            // True only when a song is open and ISShowMusic is false.
            if (!ISShowMusic && ISMusicOpen)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置视频信息
        /// </summary>
        /// <param name="videoInfo"></param>
        public void SetVideoInfo(SongInfo videoInfo)
        {
            videoInFo = videoInfo;
        }

        /// <summary>
        /// 显示退出提示界面
        /// </summary>
        public void ShowExitVoidPage()
        {
        }

        /// <summary>
        /// 显示视频界面
        /// </summary>
        public void ShowVideoPage()
        {
            // The video page sits in the chat panel's show area, like the microblog and photo pages,
            // and replaces the photo page there.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                PhotoView.GetInstance().ClosePhotoPage();
                chatpage.videoHost.Visibility = Visibility.Visible;
                ShowWindow(WindowType.Chat);
            }));
        }

        /// <summary>
        /// 视频播放暂停点击
        /// </summary>
        public void ChangeVideoLogoPlayImage()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Toggles ISShowVideo: from true it clears the show area and reconciles music;
                // from false it pauses the video.
                if (ISShowVideo)
                {
                    HideShowArea();
                    ChangeMusicUI();
                    ISShowVideo = false;
                }
                else
                {
                    videoPage.VideoPause();
                    ISShowVideo = true;
                }
            }));
        }

        /// <summary>
        /// 设置视频页面
        /// </summary>
        public void ChangeVideoUI()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // ChangeMusicUI的另一半：音乐在放时暂停正在放的视频，两者不同时发声
                if (VideoISOpen && !VideoPage.VideoISPause && ISMusicOpen && PlayOrSuspend)
                {
                    videoPage.VideoPause();
                }
            }));
        }

        /// <summary>
        /// 退出视频
        /// </summary>
        public void ExitVideo()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // VideoISOpen is cleared first so the ChangeMusicUI call at the end no longer sees
                // an open video and may resume music. The inline and full-screen players both get
                // the same short play, pause, stop and close sequence and a slider reset; the four
                // 100 ms sleeps run on the UI thread, about 400 ms in all.
                VideoISOpen = false;
                ISShowVideo = true;
                Thread.Sleep(100);
                videoPage.videoElement.Play();
                Thread.Sleep(100);
                videoPage.videoElement.Pause();
                videoPage.videoElement.Stop();
                videoPage.videoElement.Close();
                videoPage.sliderVideoMedia.Value = 0;
                Thread.Sleep(100);
                videoFullScreen.fullScreenMediaElement.Play();
                Thread.Sleep(100);
                videoFullScreen.fullScreenMediaElement.Pause();
                videoFullScreen.fullScreenMediaElement.Stop();
                videoFullScreen.fullScreenMediaElement.Close();
                videoFullScreen.sliderFullScreenMedia.Value = 0;
                videoFullScreen.Hide();
                HideShowArea();
                ChangeMusicUI();
            }));
        }

        /// <summary>
        /// 播放视频
        /// </summary>
        public void PlayFullScreen()
        {
            videoPage.PlayFullScreen();
        }

        /// <summary>
        /// 关闭视频全屏
        /// </summary>
        public void ExitFullScreen()
        {
            videoPage.ExitFullScreen();
        }

        /// <summary>
        /// 视频界面是否显示
        /// </summary>
        /// <returns></returns>
        public bool VideoPageISShow()
        {
            // True only while a video is open and ISShowVideo is false.
            if (!ISShowVideo && VideoISOpen)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 视频退出全屏并暂停
        /// </summary>
        public void ExitFullScreenAndPause()
        {
            // ClickMicro and ShowRecordingView call this so a full-screen video is left and paused
            // when listening starts; it acts only while a video is open in full screen.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                if (VideoISOpen && ISOpenFullScreen)
                {
                    videoPage.ExitFullScreenAndPause();
                    ISOpenFullScreen = false;
                }
            }));
        }

        /// <summary>
        /// 销毁webBrowser并赋新值
        /// </summary>
        /// <param name="url"></param>
        public void SetWebBrowseSrc(string url)
        {
        }

        /// <summary>
        /// 隐藏聊天历史区域
        /// </summary>
        public void HidenHistory()
        {
            if (history != null)
            {
                history.Hide();
            }
        }

        /// <summary>
        /// 显示聊天历史界面
        /// </summary>
        public void HidenOrShowHistory()
        {
            // 显示时隐藏，隐藏时有最近输入才显示
            if (history == null)
            {
                return;
            }
            if (history.IsVisible)
            {
                history.Hide();
            }
            else if (historist != null && historist.Count > 0)
            {
                ChangeHistoryViewLocation();
            }
        }

        /// <summary>
        /// 根据内容查找聊天历史记录
        /// </summary>
        /// <param name="keyWord"></param>
        public void ShowHistoryByContent(string keyWord)
        {
            // Keeps the entries of historyList whose text contains the keyword, ignoring case
            // through ToLower, so WORLD matches hello world. The matches go into chatHistoryList
            // and also replace historyList, so a second keyword searches only the first one's
            // results; a null or empty historyList leaves chatHistoryList empty.
            chatHistoryList = new List<ChatHistory>();
            if (historyList != null && historyList.Count > 0)
            {
                int count = historyList.Count;
                for (int i = 0; i < count; i++)
                {
                    if (historyList[i].ChatContent.ToLower().Contains(keyWord.ToLower()))
                    {
                        ChatHistory ch = new ChatHistory();
                        ch = historyList[i];
                        chatHistoryList.Add(ch);
                    }
                }

                historyList = new List<ChatHistory>();
                for (int i = 0, length = chatHistoryList.Count; i < length; i++)
                {
                    ChatHistory ch = new ChatHistory();
                    ch = chatHistoryList[i];
                    historyList.Add(ch);
                }
            }
        }

        /// <summary>
        /// 根据日期查找聊天历史记录
        /// </summary>
        /// <param name="dateTime"></param>
        public void ShowHistoryByDate(DateTime dateTime)
        {
            // Clears the search box, reloads all history from storage and keeps entries whose
            // short date string equals that of dateTime, a same-day match under the current
            // culture. The day's entries become both chatHistoryList and the new historyList that
            // keyword searches then narrow.
            historyPage.searchKey.Text = string.Empty;
            chatHistoryList = new List<ChatHistory>();

            historyList = new ChatHistoryManager().SelectList();
            if (historyList != null && historyList.Count > 0)
            {
                int count = historyList.Count;
                for (int i = 0; i < count; i++)
                {
                    if (historyList[i].CreateTime.ToShortDateString() == dateTime.ToShortDateString())
                    {
                        ChatHistory ch = new ChatHistory();
                        ch = historyList[i];
                        chatHistoryList.Add(ch);
                    }
                }

                historyList = new List<ChatHistory>();
                for (int i = 0, length = chatHistoryList.Count; i < length; i++)
                {
                    ChatHistory ch = new ChatHistory();
                    ch = chatHistoryList[i];
                    historyList.Add(ch);
                }
            }
        }

        /// <summary>
        /// 显示聊天历史记录
        /// </summary>
        public void ShowChatMessageHistory()
        {
            // Rebuilds the history panel from chatHistoryList in list order. A date separator goes
            // before the first entry and before any entry whose date differs from the one before,
            // so a list in time order gets one separator per day.
            historyPage.newHistoryStackPanel.Children.Clear();

            if (chatHistoryList != null && chatHistoryList.Count > 0)
            {
                for (int i = 0, length = chatHistoryList.Count; i < length; i++)
                {
                    if (i == 0)
                    {
                        Grid timeLineGrid = new Grid();
                        timeLineGrid.Style = mainView.Resources["ChatTimeLineGrid"] as Style;
                        timeLineGrid.Background = null;
                        // Right-clicking a separator disables single delete through
                        // timeLine_MouseRightButtonDown.
                        timeLineGrid.MouseRightButtonDown += timeLine_MouseRightButtonDown;
                        TextBlock timeLineTextBlock = new TextBlock();
                        timeLineTextBlock.Style = mainView.Resources["ChatTimeLineText"] as Style;
                        timeLineTextBlock.Text = chatHistoryList[i].CreateTime.ToShortDateString();
                        timeLineGrid.Children.Add(timeLineTextBlock);

                        Image limg = new Image();
                        limg.Source =
                            new BitmapImage(new Uri(@"../../Images/Main/imgHistoryLeft.png", UriKind.RelativeOrAbsolute));
                        limg.HorizontalAlignment = HorizontalAlignment.Left;
                        limg.Style = mainView.Resources["ChatTimeLineImage"] as Style;

                        Image rimg = new Image();
                        rimg.Source =
                            new BitmapImage(new Uri(@"../../Images/Main/imgHistoryRight.png", UriKind.RelativeOrAbsolute));
                        rimg.HorizontalAlignment = HorizontalAlignment.Right;
                        rimg.Style = mainView.Resources["ChatTimeLineImage"] as Style;

                        timeLineGrid.Children.Add(limg);
                        timeLineGrid.Children.Add(rimg);

                        historyPage.newHistoryStackPanel.Children.Add(timeLineGrid);
                    }
                    else
                    {
                        var currentDate = chatHistoryList[i].CreateTime;
                        if (currentDate.Date != chatHistoryList[i - 1].CreateTime.Date)
                        {
                            Grid timeLineGrid = new Grid();
                            timeLineGrid.Background = null;
                            timeLineGrid.Style = mainView.Resources["ChatTimeLineGrid"] as Style;
                            timeLineGrid.MouseRightButtonDown += timeLine_MouseRightButtonDown;
                            TextBlock timeLineTextBlock = new TextBlock();
                            timeLineTextBlock.Style = mainView.Resources["ChatTimeLineText"] as Style;
                            timeLineTextBlock.Text = chatHistoryList[i].CreateTime.ToShortDateString();
                            timeLineGrid.Children.Add(timeLineTextBlock);

                            Image limg = new Image();
                            limg.Source =
                                new BitmapImage(new Uri(@"Images\Main\imgHistoryLeft.png",
                                    UriKind.RelativeOrAbsolute));
                            limg.HorizontalAlignment = HorizontalAlignment.Left;
                            limg.Style = mainView.Resources["ChatTimeLineImage"] as Style;

                            Image rimg = new Image();
                            rimg.Source =
                                new BitmapImage(new Uri(@"Images\Main\imgHistoryRight.png",
                                    UriKind.RelativeOrAbsolute));
                            rimg.HorizontalAlignment = HorizontalAlignment.Right;
                            rimg.Style = mainView.Resources["ChatTimeLineImage"] as Style;

                            timeLineGrid.Children.Add(limg);
                            timeLineGrid.Children.Add(rimg);

                            historyPage.newHistoryStackPanel.Children.Add(timeLineGrid);
                        }
                    }

                    // Every entry row keeps its children in a fixed order that the selection code
                    // reads by index: 0 name box, 1 time box, 2 text, 3 hidden label holding the
                    // entry ID.
                    Grid userInfoGrid = new Grid();
                    userInfoGrid.Style = mainView.Resources["ChatUserInfoGrid"] as Style;
                    // Mouse handlers go on the row and, as Preview handlers, on each box, so a
                    // click anywhere in the row selects it before a box reacts.
                    userInfoGrid.MouseLeftButtonDown += UserInfo_MouseLeftButtonDown;
                    userInfoGrid.MouseRightButtonDown += UserInfo_MouseRightButtonDown;
                    userInfoGrid.KeyDown += userInfo_KeyDown;
                    userInfoGrid.KeyUp += userInfo_KeyUp;
                    userInfoGrid.Background = null;
                    TextBox userNameTextBox = new TextBox();
                    userNameTextBox.PreviewMouseLeftButtonDown += UserInfo_MouseLeftButtonDown;
                    userNameTextBox.PreviewMouseRightButtonDown += UserInfo_MouseRightButtonDown;
                    userNameTextBox.Background = null;
                    TextBox userTimeTextBox = new TextBox();
                    userTimeTextBox.Text = chatHistoryList[i].CreateTime.ToLongTimeString();
                    userTimeTextBox.PreviewMouseLeftButtonDown += UserInfo_MouseLeftButtonDown;
                    userTimeTextBox.PreviewMouseRightButtonDown += UserInfo_MouseRightButtonDown;
                    userTimeTextBox.Background = null;
                    userNameTextBox.Style = mainView.Resources["ChatUserName"] as Style;
                    userTimeTextBox.Style = mainView.Resources["ChatUserTime"] as Style;
                    // ChatType 0 rows are labelled 我 (me) in green 10, 99, 9; every other type
                    // gets the assistant's label in blue 25, 90, 194, matching the codes
                    // SaveChatMessage writes.
                    if (chatHistoryList[i].ChatType == 0)
                    {
                        userNameTextBox.Text = "我";
                        userNameTextBox.Foreground =
                            new SolidColorBrush(Color.FromArgb(255, (byte)(10), (byte)(99), (byte)(9)));
                        userTimeTextBox.Foreground =
                            new SolidColorBrush(Color.FromArgb(255, (byte)(10), (byte)(99), (byte)(9)));
                    }
                    else
                    {
                        userNameTextBox.Text = "语点";
                        userNameTextBox.Foreground =
                            new SolidColorBrush(Color.FromArgb(255, (byte)(25), (byte)(90), (byte)(194)));
                        userTimeTextBox.Foreground =
                            new SolidColorBrush(Color.FromArgb(255, (byte)(25), (byte)(90), (byte)(194)));
                    }

                    //扫描历史中高亮关键词
                    var keyWord = HistoryPage.historyKeyWord;
                    var userContent = new RichTextBox();
                    userContent.Style = mainView.Resources["ChatUserBoxContent"] as Style;
                    userContent.AppendText(chatHistoryList[i].ChatContent.ToString());
                    // The keyword held by the history page is shown in red bold wherever it occurs
                    // in the entry text.
                    if (!string.IsNullOrEmpty(keyWord))
                    {
                        ChangeColor(userContent, keyWord);
                    }
                    userContent.GotFocus += userContent_GotFocus;
                    userContent.PreviewMouseRightButtonDown += UserInfo_MouseRightButtonDown;
                    userContent.Background = null;
                    var userLabel = new Label();
                    userLabel.Visibility = Visibility.Hidden;
                    userLabel.Content = chatHistoryList[i].ID;
                    userInfoGrid.Children.Add(userNameTextBox);
                    userInfoGrid.Children.Add(userTimeTextBox);
                    userInfoGrid.Children.Add(userContent);
                    userInfoGrid.Children.Add(userLabel);

                    historyPage.newHistoryStackPanel.Children.Add(userInfoGrid);

                    // Reassigned for every entry, so the calendar box ends on the last entry's
                    // date.
                    historyPage.calendarTime.Text = chatHistoryList[chatHistoryList.Count - 1].CreateTime.ToShortDateString();
                }
            }
            else
            {
                // With nothing to show, one row with the text 暂无聊天记录 (no chat records yet) is
                // added instead.
                Grid userInfoGrid = new Grid();
                userInfoGrid.Style = mainView.Resources["ChatUserInfoGrid"] as Style;
                userInfoGrid.Background = null;
                TextBox userNameTextBox = new TextBox();
                userNameTextBox.Background = null;
                userNameTextBox.Style = mainView.Resources["ChatUserName"] as Style;
                userNameTextBox.Width = 100;
                userNameTextBox.Text = @"暂无聊天记录";
                userInfoGrid.Children.Add(userNameTextBox);
                historyPage.newHistoryStackPanel.Children.Add(userInfoGrid);
            }
            // Scrolls to the end so the last entry is in view.
            historyPage.newHistoryScrollViewer.ScrollToEnd();
        }


        /// <summary>
        /// Selects the range from tpStart to tpOffset through the box's own Selection and makes it
        /// red bold only when its text equals the keyword exactly; an empty or different range is
        /// left unformatted. The box's selection is changed as a side effect.
        /// </summary>
        public void HighlightKeyword(RichTextBox richTextBox, string keyWord, TextPointer tpStart, TextPointer tpOffset)
        {
            TextRange textRange = richTextBox.Selection;
            textRange.Select(tpStart, tpOffset);
            if (textRange.IsEmpty)
            {
                return;
            }
            if (textRange.Text != keyWord)
            {
                return;
            }
            textRange.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(Colors.Red));
            textRange.ApplyPropertyValue(TextElement.FontWeightProperty, FontWeights.Bold);
        }

        public void ChangeColor(RichTextBox richBox, string keyword)
        {
            // Walks the document forward by context positions and, in each text run, finds
            // case-sensitive matches with IndexOf from the current index. After each match the
            // search resumes one keyword length on, so in the run abcabc the keyword bc is found
            // at 1 and then, searching from 3, at 4. Each match becomes pointers at run offsets i
            // and i plus the keyword length, which are passed to HighlightKeyword.
            for (TextPointer Position = richBox.Document.ContentStart;
                Position != null;
                Position = Position.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (Position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    string text = Position.GetTextInRun(LogicalDirection.Forward);
                    for (int i = 0; i < text.Length; i += keyword.Length)
                    {
                        i = text.IndexOf(keyword, i);
                        if (i == -1)
                            break;
                        TextPointer pointer = Position.GetPositionAtOffset(i);
                        TextPointer offset = pointer.GetPositionAtOffset(keyword.Length);
                        HighlightKeyword(richBox, keyword, pointer, offset);
                    }
                }
            }
        }

        //点击history输入框事件
        private void userContent_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus in a text box selects its row: without Ctrl every other highlight is cleared
            // first, then the row grid and its three boxes get the highlight colour 255, 237, 196
            // and the row's hidden label goes to SetHistoryId.
            if (!ISCTRL)
            {
                SetGridBackGround();
            }
            RichTextBox historyTextBox = e.Source as RichTextBox;
            Grid userInfoGrid = historyTextBox.Parent as Grid;

            if (userInfoGrid != null)
            {
                userInfoGrid.Background =
                    new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                        (byte)(196)));
                var nameTextBox = userInfoGrid.Children[0] as TextBox;
                nameTextBox.Background =
                    new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                        (byte)(196)));
                var timeTextBox = userInfoGrid.Children[1] as TextBox;
                timeTextBox.Background =
                    new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                        (byte)(196)));
                var contentTextBox = userInfoGrid.Children[2] as RichTextBox;
                contentTextBox.Background =
                    new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                        (byte)(196)));
            }
            var label = userInfoGrid.Children[3] as Label;
            SetHistoryId(label);
        }

        public void UserInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only mouse clicks select, while a stylus press is left unhandled. Marking a mouse
            // click handled stops it from reaching the boxes beneath, since this handler is
            // attached to them as a Preview handler.
            if (e.StylusDevice == null)
            {
                SetHistorySeleted(e);
            }
            e.Handled = (e.StylusDevice == null);
        }

        /// <summary>
        /// 填充选中的历史
        /// </summary>
        /// <param name="e"></param>
        private void SetHistorySeleted(MouseButtonEventArgs e)
        {
            // Finds the row grid from whatever was clicked and highlights it as
            // userContent_GotFocus does. The source is matched by exact type name: the Grid
            // itself; the parent of a TextBlock, TextBox or Label; or, for a Run in the text, Run
            // to Paragraph to FlowDocument to RichTextBox to Grid.
            if (!ISCTRL)
            {
                SetGridBackGround();
            }
            if (e.StylusDevice == null && e.Source.GetType().Name == "Grid")
            {
                Grid userInfoGrid = e.Source as Grid;
                if (userInfoGrid != null)
                {
                    userInfoGrid.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var nameTextBox = userInfoGrid.Children[0] as TextBox;
                    nameTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var timeTextBox = userInfoGrid.Children[1] as TextBox;
                    timeTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var contentTextBox = userInfoGrid.Children[2] as RichTextBox;
                    contentTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                }
                var label = userInfoGrid.Children[3] as Label;
                SetHistoryId(label);
            }
            else if (e.StylusDevice == null && e.Source.GetType().Name == "TextBlock")
            {
                TextBlock tb = e.Source as TextBlock;
                Grid userInfoGrid = tb.Parent as Grid;
                if (userInfoGrid != null)
                {
                    userInfoGrid.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var nameTextBox = userInfoGrid.Children[0] as TextBox;
                    nameTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var timeTextBox = userInfoGrid.Children[1] as TextBox;
                    timeTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var contentTextBox = userInfoGrid.Children[2] as RichTextBox;
                    contentTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                }
                var label = userInfoGrid.Children[3] as Label;
                SetHistoryId(label);
            }
            else if (e.StylusDevice == null && e.Source.GetType().Name == "TextBox")
            {
                TextBox tb = e.Source as TextBox;
                Grid userInfoGrid = tb.Parent as Grid;
                if (userInfoGrid != null)
                {
                    userInfoGrid.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var nameTextBox = userInfoGrid.Children[0] as TextBox;
                    nameTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var timeTextBox = userInfoGrid.Children[1] as TextBox;
                    timeTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var contentTextBox = userInfoGrid.Children[2] as RichTextBox;
                    contentTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                }
                var label = userInfoGrid.Children[3] as Label;
                SetHistoryId(label);
            }
            else if (e.StylusDevice == null && e.Source.GetType().Name == "Label")
            {
                Label lab = e.Source as Label;
                Grid userInfoGrid = lab.Parent as Grid;
                if (userInfoGrid != null)
                {
                    userInfoGrid.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var nameTextBox = userInfoGrid.Children[0] as TextBox;
                    nameTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var timeTextBox = userInfoGrid.Children[1] as TextBox;
                    timeTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var contentTextBox = userInfoGrid.Children[2] as RichTextBox;
                    contentTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                }
                // A clicked label is taken directly as the row's ID label.
                SetHistoryId(lab);
            }
            else if (e.StylusDevice == null && e.Source.GetType().Name == "Run")
            {
                Run run = e.Source as Run;
                Paragraph paragraph = run.Parent as Paragraph;
                FlowDocument flowDocument = paragraph.Parent as FlowDocument;
                RichTextBox richTextBox = flowDocument.Parent as RichTextBox;
                Grid userInfoGrid = richTextBox.Parent as Grid;

                if (userInfoGrid != null)
                {
                    userInfoGrid.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var nameTextBox = userInfoGrid.Children[0] as TextBox;
                    nameTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var timeTextBox = userInfoGrid.Children[1] as TextBox;
                    timeTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                    var contentTextBox = userInfoGrid.Children[2] as RichTextBox;
                    contentTextBox.Background =
                        new SolidColorBrush(Color.FromArgb(255, (byte)(255), (byte)(237),
                            (byte)(196)));
                }
                var label = userInfoGrid.Children[3] as Label;
                SetHistoryId(label);
            }
        }

        private static void SetHistoryId(Label Label)
        {
            // Without Ctrl a click makes this row the only selection and starts an empty list.
            // With Ctrl the pending single ID, if any, moves into the list and is cleared so it
            // moves once, then this row's ID is added. Click A, Ctrl-click B, Ctrl-click C gives
            // [A, B, C]; a plain click on D then gives HistoryID D and an empty list.
            if (!ISCTRL)
            {
                HistoryID = Label.Content.ToString();
                HistoryIDList = new List<string>();
            }
            else
            {
                if (HistoryID != "")
                {
                    HistoryIDList.Add(HistoryID);
                }

                HistoryIDList.Add(Label.Content.ToString());
                HistoryID = string.Empty;
            }
        }

        private void UserInfo_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right click selects the row like a left click and enables deleting one entry, then
            // turns that off again when the source is none of the types SetHistorySeleted can
            // trace to a row.
            historyPage.HistoryDeleteOne.IsEnabled = true;
            SetHistorySeleted(e);
            if (e.StylusDevice == null &&
                     e.Source.GetType().Name != "Grid" &&
                     e.Source.GetType().Name != "TextBlock" &&
                     e.Source.GetType().Name != "TextBox" &&
                     e.Source.GetType().Name != "Label" &&
                     e.Source.GetType().Name != "Run")
            {
                historyPage.HistoryDeleteOne.IsEnabled = false;
            }
        }

        private void timeLine_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Date separators can't be deleted one at a time.
            historyPage.HistoryDeleteOne.IsEnabled = false;
        }

        private void SetGridBackGround()
        {
            // Clears the highlight of every row. Separators hold a TextBlock and images, so the
            // TextBox and RichTextBox casts give null and are skipped; a row with fewer than three
            // children, such as the no-records row, throws on the index lookup and the empty catch
            // moves on to the next child.
            for (int i = 0; i < historyPage.newHistoryStackPanel.Children.Count; i++)
            {
                try
                {
                    Grid grid = historyPage.newHistoryStackPanel.Children[i] as Grid;
                    grid.Background = null;
                    TextBox tb = grid.Children[0] as TextBox;
                    if (tb != null)
                    {
                        tb.Background = null;
                    }
                    TextBox tb1 = grid.Children[1] as TextBox;
                    if (tb1 != null)
                    {
                        tb1.Background = null;
                    }
                    RichTextBox rtb = grid.Children[2] as RichTextBox;
                    if (rtb != null)
                    {
                        rtb.Background = null;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void userInfo_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl is tracked from key events inside a history row; either Ctrl key counts.
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                ISCTRL = true;
            }
        }

        private void userInfo_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing either Ctrl key ends multi-selection for the next click.
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                ISCTRL = false;
            }
        }

        /// <summary>
        /// 录音中动画
        /// </summary>
        public void Mic_Recording()
        {
            //设置监听音量大小的光环
            DoubleAnimation lightAnimation = new DoubleAnimation();
            // Two animations run while recording: a light ring whose opacity pulses from 0.2 to 1
            // every 0.3 s without end, and a thread that posts a face frame every 60 ms. Only
            // frames 0 to 4 move anything: each raises the face 2 px, widens its clip radius by 1
            // and raises the eyes 2 px, so the top goes from 5 to -5, the radius from 27 to 32 and
            // the eye top from -15 to -25. The captured locals are changed by the posted actions
            // on the UI thread.
            int top = 5; int eyeTop = -15;
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                mainView.imgMiclight.Visibility = Visibility.Visible;
                lightAnimation.From = 0.2;
                lightAnimation.To = 1;
                lightAnimation.Duration =
                    new Duration(TimeSpan.Parse("0:0:0.3"));
                lightAnimation.RepeatBehavior = RepeatBehavior.Forever;
                mainView.imgMiclight.BeginAnimation(UIElement.OpacityProperty, lightAnimation);
            }));
            double pointy = 27;
            Thickness thick = new Thickness() { Top = top, Bottom = 0 };
            Thickness thickEye = new Thickness() { Left = -1, Top = eyeTop, Bottom = 0 };
            new Thread(delegate()
            {
                int index = 0;
                while (true)
                {
                    // RecordingIsStop ends the loop; the final post hides the ring.
                    if (RecordingIsStop)
                    {
                        Const.Patcher.BeginInvoke(new Action(delegate
                        {
                            mainView.imgMiclight.Visibility = Visibility.Hidden;
                            lightAnimation.RepeatBehavior = new RepeatBehavior(0);
                        }));
                        break;
                    }
                    Const.Patcher.BeginInvoke(new Action(delegate
                    {
                        if (index <= 4)
                        {
                            if (mainView.imgMicRec.Visibility != Visibility.Visible)
                            {
                                mainView.imgMicRec.Visibility = Visibility.Visible;
                                mainView.imgMicro.Visibility = Visibility.Hidden;
                            }
                            top = top - 2;
                            pointy = pointy + 1;
                            thick = new Thickness() { Top = top, Bottom = 0 };
                            mainView.imgMicFace.Margin = thick;
                            mainView.imgMicFace.Clip = new EllipseGeometry(new Point(23, 0), 52.0, pointy);
                            eyeTop = eyeTop - 2;
                            thickEye = new Thickness() { Top = eyeTop, Bottom = 0 };
                            mainView.imgMicEye.Margin = thickEye;
                        }
                        index++;
                    }));
                    Thread.Sleep(60);
                }
            })
            {
                // IsBackground lets the process exit while this loop is still running.
                IsBackground = true
            }.Start();
        }
        /// <summary>
        /// 识别中动画
        /// </summary>
        public void Mic_Recognizing()
        {
            // Every 80 ms the thread posts a frame: frame 0 restores the default mic image, and
            // each of frames 0 to 11 moves it down 5 px and narrows the clip by 6, after which the
            // last frame pins margin 65 and clip radius 5. The thread reads index, which the
            // posted actions raise, and once it passes 12 sets RecognizingIsStop, the signal
            // Mic_RecCallBackPre waits for; setting the flag from outside ends the loop early.
            int top = 10;
            double pointy = 60;
            Thickness thick = new Thickness() { Top = top, Bottom = 0 };
            new Thread(delegate()
            {
                int index = 0;
                while (true)
                {
                    if (RecognizingIsStop)
                    {
                        return;
                    }
                    Const.Patcher.BeginInvoke(new Action(delegate
                    {
                        if (index == 0)
                        {
                            if (mainView.imgMicro.Visibility != Visibility.Visible)
                            {
                                mainView.imgMicro.Visibility = Visibility.Visible;
                                mainView.imgMicRec.Visibility = Visibility.Hidden;
                            }
                            mainView.imgMicro.Source = new BitmapImage(new Uri("skin/defaultSkin/mainmenu/mic/default.png", UriKind.RelativeOrAbsolute));
                            mainView.imgMicro.Margin = thick;
                            mainView.imgMicro.Clip = new EllipseGeometry(new Point(36, 0), 80.0, pointy);
                        }
                        if (index <= 11)
                        {
                            top = top + 5;
                            pointy = pointy - 6;
                            thick = new Thickness() { Top = top, Bottom = 0 };
                            mainView.imgMicro.Margin = thick;
                            mainView.imgMicro.Clip = new EllipseGeometry(new Point(36, 0), 80.0, pointy);
                        }
                        index++;
                        if (index == 12)
                        {
                            thick = new Thickness() { Top = 65, Bottom = 0 };
                            mainView.imgMicro.Margin = thick;
                            mainView.imgMicro.Clip = new EllipseGeometry(new Point(36, 0), 80.0, 5);
                        }
                    }));
                    if (index > 12)
                    {
                        RecognizingIsStop = true;
                        break;
                    }
                    Thread.Sleep(80);
                }
            })
            {
                IsBackground = true
            }.Start();
        }
        /// <summary>
        ///回调pre 收缩动画
        /// </summary>
        /// <param name="result"></param>
        /// <param name="focus"></param>
        public void Mic_RecCallBackPre(ResultMessage<bool, object> result, Focus focus)
        {
            // SetMicType runs first so micType selects the image folder for this focus. The thread
            // then idles in 50 ms steps until RecognizingIsStop is true, meaning the recognizing
            // animation is over, and only then plays its own frames before handing the result on.
            SetMicType(focus);
            int top = 55;
            double pointy = 10;
            Thickness thick = new Thickness() { Top = top, Bottom = 0 };
            new Thread(delegate()
            {
                int index = 0;
                while (true)
                {
                    if (RecognizingIsStop)
                    {
                        Const.Patcher.BeginInvoke(new Action(delegate
                        {
                            // Frame 0 swaps in the focus-specific mic image at margin 55 with clip
                            // radius 10; frames 0 to 11 raise it 5 px and widen the clip by 5
                            // each, reaching margin -5 and radius 70 by frame 11.
                            if (index == 0)
                            {
                                if (mainView.imgMicro.Visibility != Visibility.Visible)
                                {
                                    mainView.imgMicro.Visibility = Visibility.Visible;
                                    mainView.imgMicRec.Visibility = Visibility.Hidden;
                                }
                                mainView.imgMicro.Source = new BitmapImage(new Uri("skin/defaultSkin/mainmenu/mic/recCallBackPre/" + micType + "/default.png", UriKind.RelativeOrAbsolute));
                                mainView.imgMicro.Margin = thick;
                                mainView.imgMicro.Clip = new EllipseGeometry(new Point(36, 0), 80.0, pointy);
                            }
                            if (index <= 11)
                            {
                                top = top - 5;
                                pointy = pointy + 5;
                                thick = new Thickness() { Top = top, Bottom = 0 };
                                mainView.imgMicro.Margin = thick;
                                mainView.imgMicro.Clip = new EllipseGeometry(new Point(36, 0), 80.0, pointy);
                            }
                            // At frame 4 the PM2.5 backdrop or the two weather images fade in over
                            // 0.5 s, depending on focus.
                            if (index == 4)
                            {
                                if (focus == Focus.PM2_5)
                                {
                                    mainView.imgPMBack.Visibility = Visibility.Visible;
                                    DoubleAnimation pmBackAnimation = new DoubleAnimation();
                                    pmBackAnimation.From = 0.1;
                                    pmBackAnimation.To = 1;
                                    pmBackAnimation.Duration =
                                        new Duration(TimeSpan.Parse("0:0:0.5"));
                                    mainView.imgPMBack.BeginAnimation(UIElement.OpacityProperty, pmBackAnimation);
                                }
                                if (focus == Focus.Weather)
                                {
                                    mainView.imgWeatherSun.Visibility = Visibility.Visible;
                                    mainView.imgWeatherSay.Visibility = Visibility.Visible;
                                    DoubleAnimation weatherMicroAnimation = new DoubleAnimation();
                                    weatherMicroAnimation.From = 0.1;
                                    weatherMicroAnimation.To = 1;
                                    weatherMicroAnimation.Duration =
                                        new Duration(TimeSpan.Parse("0:0:0.5"));
                                    mainView.imgWeatherSun.BeginAnimation(UIElement.OpacityProperty, weatherMicroAnimation);
                                    DoubleAnimation weatherMicroSayAnimation = new DoubleAnimation();
                                    weatherMicroSayAnimation.From = 0.1;
                                    weatherMicroSayAnimation.To = 1;
                                    weatherMicroSayAnimation.Duration =
                                        new Duration(TimeSpan.Parse("0:0:0.5"));
                                    mainView.imgWeatherSay.BeginAnimation(UIElement.OpacityProperty, weatherMicroSayAnimation);
                                }
                            }
                            index++;
                            // The last frame pins the resting shape: margin 8 and radius 63 for
                            // PM2.5, otherwise margin 10 and radius 60, the same as SetMicDefault.
                            if (index == 12)
                            {
                                if (focus == Focus.PM2_5)
                                {
                                    thick = new Thickness() { Top = 8, Bottom = 0 };
                                    mainView.imgMicro.Margin = thick;
                                    mainView.imgMicro.Clip = new EllipseGeometry(new Point(36, 0), 80.0, 63);
                                }
                                else
                                {
                                    thick = new Thickness() { Top = 10, Bottom = 0 };
                                    mainView.imgMicro.Margin = thick;
                                    mainView.imgMicro.Clip = new EllipseGeometry(new Point(36, 0), 80.0, 60);
                                }
                            }
                        }));
                        if (index > 12)
                        {
                            // The result reaches engineView.RecCallBack on this background thread,
                            // not on the UI thread.
                            engineView.RecCallBack(result, focus);
                            break;
                        }
                    }
                    Thread.Sleep(50);
                }
            })
            {
                IsBackground = true
            }.Start();
        }

        /// <summary>
        /// Maps a focus to the skin names used in image paths: App, Weather and PM2.5 change only
        /// the mic folder, while Music, stock (Search) and both video focuses also change the ring
        /// colour; any other focus leaves both at Default.
        /// </summary>
        private void SetMicType(Focus focus)
        {
            micType = "Default";
            micMoireType = "Default";
            switch (focus)
            {
                case Focus.App:
                    micType = "APP";
                    break;
                case Focus.F_Music:
                    micType = "Music";
                    micMoireType = "Music";
                    break;
                case Focus.Weather:
                    micType = "Weather";
                    break;
                case Focus.F_Stock:
                    micType = "Search";
                    micMoireType = "Search";
                    break;
                case Focus.PM2_5:
                    micType = "PM2.5";
                    break;
                case Focus.F_Video:
                case Focus.F_VideoPlay:
                    micType = "Video";
                    micMoireType = "Video";
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Endless background loop started by the constructor. Every 60 ms it posts a frame that
        /// loads ring image micMoire/index.png and the colour overlay named by micMoireType; index
        /// returns to 0 as soon as it reaches 11, so frames 0 to 10 repeat in a 660 ms cycle.
        /// </summary>
        public void MicMoire()
        {
            new Thread(delegate()
            {
                int index = 0;
                while (true)
                {
                    Const.Patcher.BeginInvoke(new Action(delegate
                    {
                        if (index <= 11)
                        {
                            mainView.imgSpeechWait.Source = new BitmapImage(new Uri("skin/defaultSkin/mainmenu/mic/micMoire/" + index + ".png", UriKind.RelativeOrAbsolute));
                            mainView.imgSpeechWaitColor.Source = new BitmapImage(new Uri("skin/defaultSkin/mainmenu/mic/moireColor/" + micMoireType + ".png", UriKind.RelativeOrAbsolute));
                        }
                        index++;
                        if (index == 11)
                        {
                            index = 0;
                        }
                    }));
                    Thread.Sleep(60);
                }
            })
            {
                IsBackground = true
            }.Start();
        }


        /// <summary>
        /// 显示或隐藏窗口[动画]
        /// </summary>
        /// <param name="windowType"></param>
        /// <param name="isShow"></param>
        private void ShowOrHideByAnimation(WindowType windowType, bool isShow)
        {
            // Fades a window in or out over 0.4 s. Showing sets opacity 0 before making the window
            // visible, so it doesn't appear at full opacity first. During the first-run guide the
            // chat and music overlays are shown, and at guide step 2 the music window also
            // switches the guide image and starts its timer.
            Window win = GetWindowByType(windowType);
            Log.Error(TAG + " | ShowOrHideByAnimation | Start | windowType:" + windowType + " | isShow:" + isShow);
            DoubleAnimation opacityAnimationShow = new DoubleAnimation();
            DoubleAnimation opacityAnimationHide = new DoubleAnimation();
            if (isShow)
            {
                win.Opacity = 0;
                if (CommonUtils.isFristOpen)
                {
                    if (windowType == WindowType.Chat)
                    {
                        chatpage.ChatLayerGrid.Visibility = Visibility.Visible;
                    }
                    if (windowType == WindowType.Music)
                    {
                        music.MusicLayerGrid.Visibility = Visibility.Visible;
                        if (CommonUtils.stepCount == 2)
                        {
                            tipPage.timeRunGrid.Visibility = Visibility.Visible;
                            tipPage.guideImg.Source = new BitmapImage(new Uri(@"../../Skin/defaultSkin/Guide/2.png",UriKind.RelativeOrAbsolute));
                            tipPage.StartTimer();
                        }
                    }
                }
                win.Visibility = Visibility.Visible;
                opacityAnimationShow.From = 0;
                opacityAnimationShow.To = 1;
                // When the music window finishes fading in, the small music button on the main
                // window is hidden and, if the recording face is collapsed, the mic switches to
                // the music image at its resting shape.
                opacityAnimationShow.Completed += handler =
                    delegate
                    {
                        opacityAnimationShow.Completed -= this.handler;
                        if (windowType == WindowType.Music)
                        {
                            MainView.GetInstance().musicMin.Visibility = Visibility.Hidden;
                            if (mainView.imgMicRec.Visibility == Visibility.Collapsed)
                            {
                                mainView.imgMicro.Source = new BitmapImage(new Uri("skin/defaultSkin/mainmenu/mic/recCallBackPre/Music/default.png", UriKind.RelativeOrAbsolute));
                                mainView.imgMicro.Visibility = Visibility.Visible;
                                mainView.imgMicro.Margin = new Thickness() { Top = 10, Bottom = 0 };
                                mainView.imgMicro.Clip = new EllipseGeometry(new Point(36, 0), 80.0, 60);
                                mainView.imgWeatherSun.Visibility = Visibility.Hidden;
                                mainView.imgWeatherSay.Visibility = Visibility.Hidden;
                                mainView.imgPMBack.Visibility = Visibility.Hidden;
                            }
                        }
                    };
                opacityAnimationShow.Duration =
                    new Duration(TimeSpan.Parse("0:0:0.4"));
                win.BeginAnimation(UIElement.OpacityProperty, opacityAnimationShow);
            }
            else
            {
                opacityAnimationHide.From = 1;
                opacityAnimationHide.To = 0;
                // After fading out the window is hidden; the web page instead hides itself through
                // HideHtml.
                opacityAnimationHide.Completed += handler =
                    delegate
                    {
                        opacityAnimationHide.Completed -= this.handler;
                        if (windowType == WindowType.WebBrowse)
                        {
                            htmlPage.Visibility = Visibility.Hidden;
                            htmlPage.HideHtml();
                        }
                        else
                        {
                            win.Visibility = Visibility.Hidden;
                        }
                    };
                opacityAnimationHide.Duration =
                    new Duration(TimeSpan.Parse("0:0:0.4"));
                win.BeginAnimation(UIElement.OpacityProperty,
                                    opacityAnimationHide);
            }
        }

        /// <summary>
        /// 窗口移动动画[动画]
        /// </summary>
        /// <param name="windowType"></param>
        /// <param name="fromTop"></param>
        /// <param name="toTop"></param>
        private void TopChangeByAnimation(WindowType windowType, double fromTop, double toTop)
        {
            Log.Info(TAG + " | TopChangeByAnimation | Start | fromTop:" + fromTop + " | toTop:" + toTop);
            Window win = GetWindowByType(windowType);
            // Slides a window's Top over 0.2 s. FillBehavior.Stop drops the animated value when
            // the animation ends and the property falls back to its base value, so the completion
            // handler writes toTop as the new base; without it the window would jump back to
            // fromTop. A NaN start, as on a window not yet positioned, or an unchanged value sets
            // Top directly.
            if (!double.IsNaN(fromTop) && fromTop != toTop)
            {
                DoubleAnimation topAnimationShow =
                    new DoubleAnimation(fromTop, toTop, new Duration(TimeSpan.FromSeconds(0.2)),
                        FillBehavior.Stop);
                topAnimationShow.Completed += handler =
                    delegate
                    {
                        win.Top = toTop;
                        topAnimationShow.Completed -= this.handler;
                        Log.Info(TAG + " | TopChangeByAnimation | Completed | mainView.Top:" + mainView.Top);
                    };
                win.BeginAnimation(Window.TopProperty, topAnimationShow);
            }
            else
            {
                win.Top = toTop;
            }
        }

        public void GetWeatherPageNoContent(WeatherInfo weatherInfo)
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                BindingWeatherPageNoContent(weatherInfo);
            }));
        }

        public void BindingWeatherPageNoContent(WeatherInfo weatherInfo)
        {
        }

        public void SetWeatherPage(XMLWeatherModel xmlWeatherModel)
        {
        }

        private void BindingWeather(XMLWeatherModel xmlWeatherModel)
        {
        }

        private string SetCityName(string cityName)
        {
            return cityName;
        }


        private string FirstGetImgPath(string imgName)
        {
            // Maps a condition name to one of four images: 晴 (sunny) to weather4, 小雨 (light rain)
            // to weather2, the listed heavier rain and thunder names to weather3, and every other
            // name, cloudy included, to weather1.
            string ImgPath = string.Empty;
            switch (imgName)
            {
                case "晴":
                    ImgPath = @"./Images/Weather/zenvobex_weather4.png";
                    break;
                case "小雨":
                    ImgPath = @"./Images/Weather/zenvobex_weather2.png";
                    break;
                case "中雨":
                case "小雨-中雨":
                case "阵雨":
                case "雷阵雨":
                case "雷阵雨伴有冰雹":
                case "大雨":
                case "中雨-大雨":
                    ImgPath = @"./Images/Weather/zenvobex_weather3.png";
                    break;
                default:
                    ImgPath = @"./Images/Weather/zenvobex_weather1.png";
                    break;
            }
            return ImgPath;
        }
        /// <summary>
        /// 城市天气界面开始处理
        /// </summary>
        /// <param name="xmlWeatherModel"></param>
        public void SetWeatherPageNew(XMLWeatherModel xmlWeatherModel)
        {
            // Posts the weather layout and spoken reply to the UI thread.
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                SetChatViewWeatherNew(xmlWeatherModel);
            }));
        }

        public void SetChatViewWeather1(XMLWeatherModel xmlWeatherModel)
        {
        }
        //处理城市天气界面
        public void SetChatViewWeatherNew(XMLWeatherModel xmlWeatherModel)
        {
            // Fills the weather panel and speaks the sentence it returns through the engine view.
            string description = LoadWeatherUI(xmlWeatherModel);
            engineView.PlayTip(description, ChatType.Pc, true, TipInfoType.Normal,
                ChatShowType.DefaultView, true, true);
        }
        //处理空气质量
        public void ShowPMByWeather()
        {
            Const.Patcher.BeginInvoke(new Action(delegate
            {
                // Shows the air index and quality text held in CommonUtils.
                weatherPage.PM25Text.Text = CommonUtils.pm25Aqi + " " + CommonUtils.pm25Quality;
            }));
        }
        //实现城市天气界面具体信息
        private string LoadWeatherUI(XMLWeatherModel xmlWeatherModel)
        {
            // Fills the weather panel from the forecast list and returns the sentence to speak; it
            // touches controls, so it has to run on the UI thread. Entries 0 to 3 fill the four
            // day slots (the first without a date label), the entry dated today sets the large
            // temperature, and the entry whose date string equals the requested date supplies the
            // sentence.
            var description = string.Empty;
            string imgPath = string.Empty;
            weatherPage.CityLocationTextBlock.Text = xmlWeatherModel.City;
            for (int i = 0; i < xmlWeatherModel.ForecastList.Count; i++)
            {
                //实例化实时数据
                var singleModel = xmlWeatherModel.ForecastList[i];
                imgPath = GetImgPath(singleModel.Image);
                if (Convert.ToDateTime(singleModel.Date) == DateTime.Now.Date)
                {
                    // The large temperature is the integer average of low and high; C# integer
                    // division truncates toward zero, so 3 and 8 give 5, and -3 and 2 give 0.
                    weatherPage.TemperatureTextBlock.Text = ((int.Parse(singleModel.LowestTemperature) + int.Parse(singleModel.HighestTemperature)) / 2).ToString() + "°";
                    weatherPage.DescriptionTextBlock.Text = singleModel.Description;
                }
                if (xmlWeatherModel.Date == singleModel.Date)
                {
                    // The sentence is city, day word from GetDay, condition, temperature range
                    // from ConversionTemperature and wind, so entry 1 reads as the city followed
                    // by 明天 (tomorrow).
                    description = xmlWeatherModel.City + GetDay(i) +
                                  singleModel.Description + ",温度" +
                                  ConversionTemperature(singleModel.LowestTemperature,
                                                        singleModel.HighestTemperature) + ","
                                  + singleModel.Wind;
                }
                switch (i)
                {
                    case 0:
                        weatherPage.firstImage.Source = new BitmapImage(new Uri(imgPath, UriKind.RelativeOrAbsolute));
                        weatherPage.firstTemperature.Text = string.Format(" {0}°/{1}°", singleModel.LowestTemperature, singleModel.HighestTemperature);
                        break;
                    case 1:
                        weatherPage.secondDay.Text = Convert.ToDateTime(singleModel.Date).ToString("MM/dd");
                        weatherPage.secondImage.Source = new BitmapImage(new Uri(imgPath, UriKind.RelativeOrAbsolute));
                        weatherPage.secondTemperature.Text = string.Format(" {0}°/{1}°", singleModel.LowestTemperature, singleModel.HighestTemperature);
                        break;
                    case 2:
                        weatherPage.thirdDay.Text = Convert.ToDateTime(singleModel.Date).ToString("MM/dd");
                        weatherPage.thirdImage.Source = new BitmapImage(new Uri(imgPath, UriKind.RelativeOrAbsolute));
                        weatherPage.thirdTemperature.Text = string.Format(" {0}°/{1}°", singleModel.LowestTemperature, singleModel.HighestTemperature);
                        break;
                    case 3:
                        weatherPage.fourDay.Text = Convert.ToDateTime(singleModel.Date).ToString("MM/dd");
                        weatherPage.fourImage.Source = new BitmapImage(new Uri(imgPath, UriKind.RelativeOrAbsolute));
                        weatherPage.fourTemperature.Text = string.Format(" {0}°/{1}°", singleModel.LowestTemperature, singleModel.HighestTemperature);
                        break;
                    default:
                        break;
                }
            }
            // A requested date before the first or after the last forecast day replaces the
            // sentence with the model's Tip.
            if (Convert.ToDateTime(xmlWeatherModel.Date) < Convert.ToDateTime(xmlWeatherModel.ForecastList[0].Date) || Convert.ToDateTime(xmlWeatherModel.Date) > Convert.ToDateTime(xmlWeatherModel.ForecastList[xmlWeatherModel.ForecastList.Count - 1].Date))
            {
                description = xmlWeatherModel.Tip;
            }
            //打开城市天气界面
            ShowWindow(WindowType.Weather);
            return description;
        }
        /// <summary>
        /// 处理描述信息内容
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        private string SetDescription(string description)
        {
            // Strings longer than 8 characters are cut to their first 7 plus three dots; 8
            // characters or fewer come back unchanged.
            if (description.Length > 8)
            {
                description = description.Substring(0, 7) + "...";
            }

            return description;
        }
        /// <summary>
        /// 播放温度
        /// </summary>
        private void imgVoice_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// 移除
        /// </summary>
        private void RemoveWeatherVoiceBroadCast()
        {
        }
        /// <summary>
        /// 改变播放的按钮动态图片
        /// </summary>
        public void ChangeWeatherVoiceImg()
        {
        }
        /// <summary>
        /// 处理天气界面的温度,制度之间加上*
        /// </summary>
        /// <param name="lowestTemperature"></param>
        /// <param name="highestTemperature"></param>
        /// <returns></returns>
        private string ConversionTemperature(string lowestTemperature, string highestTemperature)
        {
            // Builds the spoken range from the low and high integers; a negative low or high is said
            // as 零下 (below zero) with its absolute value, so -5 and 3 give 零下5°~ 3°, and -5 and
            // -1 give 零下5°~ 零下1°.
            // Text that isn't an integer makes int.Parse throw.
            string temperature = string.Empty;
            int lowTem = int.Parse(lowestTemperature);
            int highTem = int.Parse(highestTemperature);
            if (lowTem < 0)
            {
                temperature = "零下" + (lowTem * -1).ToString() + "°~ ";
            }
            else
            {
                temperature = lowTem.ToString() + "°~ ";
            }

            if (highTem < 0)
            {
                temperature = temperature + "零下" + (highTem * -1).ToString() + "°";
            }
            else
            {
                temperature = temperature + highTem.ToString() + "°";
            }
            return temperature;
        }
        private string GetImgPath(string imgName)
        {
            // Maps a condition name onto a file in the skin weather folder; ranges such as 小雨-中雨
            // share the heavier image, and unknown names fall back to the sunny image.
            string BasePath = @"../../Skin/defaultSkin/Weather/";
            string ImgPath = string.Empty;
            switch (imgName)
            {
                case "晴":
                    ImgPath = "晴天.png";
                    break;
                case "多云":
                case "阴":
                    ImgPath = "阴天.png";
                    break;
                case "小雨":
                    ImgPath = "小雨.png";
                    break;
                case "中雨":
                case "小雨-中雨":
                    ImgPath = "中雨.png";
                    break;
                case "阵雨":
                case "雷阵雨":
                case "雷阵雨伴有冰雹":
                    ImgPath = "阵雨.png";
                    break;
                case "大雨":
                case "中雨-大雨":
                case "暴雨":
                case "大暴雨":
                case "特大暴雨":
                case "大雨-暴雨":
                case "暴雨-大暴雨":
                case "大暴雨-特大暴雨":
                    ImgPath = "大雨.png";
                    break;
                case "小雪":
                    ImgPath = "小雪.png";
                    break;
                case "中雪":
                case "小雪-中雪":
                case "冻雪":
                    ImgPath = "中雪.png";
                    break;
                case "雨夹雪":
                    ImgPath = "雨夹雪.png";
                    break;
                case "大雪":
                case "暴雪":
                case "中雪-大雪":
                case "大雪-暴雪":
                    ImgPath = "大雪.png";
                    break;
                case "沙尘暴":
                case "沙尘":
                case "强沙尘暴":
                    ImgPath = "沙尘暴.png";
                    break;
                case "大雾":
                    ImgPath = "大雾.png";
                    break;
                case "冻雨":
                    ImgPath = "冻雨.png";
                    break;
                case "浮尘":
                    ImgPath = "浮尘.png";
                    break;
                case "雾霾":
                    ImgPath = "雾霾.png";
                    break;
                case "扬沙":
                    ImgPath = "扬沙.png";
                    break;
                case "阵雪":
                    ImgPath = "阵雪.png";
                    break;
                default:
                    ImgPath = "晴天.png";
                    break;
            }
            return BasePath + ImgPath;
        }

        private string GetBigImgPath(string imgName)
        {
            // Large-image version of the mapping under Images/Weather; unknown names fall back to
            // sun_big.png.
            string ImgPath = string.Empty;
            switch (imgName)
            {
                case "晴":
                    ImgPath = @"./Images/Weather/sun_big.png";
                    break;
                case "多云":
                    ImgPath = @"./Images/Weather/cloudy_big.png";
                    break;
                case "阴":
                    ImgPath = @"./Images/Weather/overcast_big.png";
                    break;
                case "小雨":
                    ImgPath = @"./Images/Weather/lightrain_big.png";
                    break;
                case "中雨":
                case "小雨-中雨":
                    ImgPath = @"./Images/Weather/moderaterain_big.png";
                    break;
                case "阵雨":
                case "雷阵雨":
                case "雷阵雨伴有冰雹":
                    ImgPath = @"./Images/Weather/thundershower_big.png";
                    break;
                case "大雨":
                case "中雨-大雨":
                case "暴雨":
                case "大暴雨":
                case "特大暴雨":
                case "大雨-暴雨":
                case "暴雨-大暴雨":
                case "大暴雨-特大暴雨":
                    ImgPath = @"./Images/Weather/heavyrain_big.png";
                    break;
                case "小雪":
                    ImgPath = @"./Images/Weather/lightsnow_big.png";
                    break;
                case "中雪":
                case "阵雪":
                case "小雪-中雪":
                case "冻雪":
                    ImgPath = @"./Images/Weather/moderatesnow_big.png";
                    break;
                case "雨夹雪":
                    ImgPath = @"./Images/Weather/sleet_big.png";
                    break;
                case "大雪":
                case "暴雪":
                case "中雪-大雪":
                case "大雪-暴雪":
                    ImgPath = @"./Images/Weather/heavysnow_big.png";
                    break;
                case "沙尘暴":
                case "沙尘":
                case "浮尘":
                case "扬沙":
                case "强沙尘暴":
                    ImgPath = @"./Images/Weather/duststorms_big.png";
                    break;
                default:
                    ImgPath = @"./Images/Weather/sun_big.png";
                    break;
            }
            return ImgPath;
        }

        private string GetBlueImgPath(string imgName)
        {
            // Blue-image version of the mapping; unknown names fall back to sun_blue.png.
            string ImgPath = string.Empty;
            switch (imgName)
            {
                case "晴":
                    ImgPath = @"./Images/Weather/sun_blue.png";
                    break;
                case "多云":
                    ImgPath = @"./Images/Weather/cloudy_blue.png";
                    break;
                case "阴":
                    ImgPath = @"./Images/Weather/overcast_blue.png";
                    break;
                case "小雨":
                    ImgPath = @"./Images/Weather/lightrain_blue.png";
                    break;
                case "中雨":
                case "小雨-中雨":
                    ImgPath = @"./Images/Weather/moderaterain_blue.png";
                    break;
                case "阵雨":
                case "雷阵雨":
                case "雷阵雨伴有冰雹":
                    ImgPath = @"./Images/Weather/thundershower.png";
                    break;
                case "大雨":
                case "中雨-大雨":
                case "暴雨":
                case "大暴雨":
                case "特大暴雨":
                case "大雨-暴雨":
                case "暴雨-大暴雨":
                case "大暴雨-特大暴雨":
                    ImgPath = @"./Images/Weather/heavyrain_blue.png";
                    break;
                case "小雪":
                    ImgPath = @"./Images/Weather/lightsnow_blue.png";
                    break;
                case "中雪":
                case "阵雪":
                case "小雪-中雪":
                case "冻雪":
                    ImgPath = @"./Images/Weather/moderatesnow_blue.png";
                    break;
                case "雨夹雪":
                    ImgPath = @"./Images/Weather/sleet_blue.png";
                    break;
                case "大雪":
                case "暴雪":
                case "中雪-大雪":
                case "大雪-暴雪":
                    ImgPath = @"./Images/Weather/heavysnow_blue.png";
                    break;
                case "沙尘暴":
                case "沙尘":
                case "浮尘":
                case "扬沙":
                case "强沙尘暴":
                    ImgPath = @"./Images/Weather/duststorms_blue.png";
                    break;
                default:
                    ImgPath = @"./Images/Weather/sun_blue.png";
                    break;
            }
            return ImgPath;
        }

        private string GetDay(int count)
        {
            // Turns a forecast index into a day word: 0 今天 (today), 1 明天 (tomorrow), 2 后天 (the day
            // after), 3 大后天 (three days on); any other index gives an empty string.
            string day = string.Empty;
            switch (count)
            {
                case 0:
                    day = "今天";
                    break;
                case 1:
                    day = "明天";
                    break;
                case 2:
                    day = "后天";
                    break;
                case 3:
                    day = "大后天";
                    break;
            }
            return day;
        }

        /// <summary>
        /// 搜索框输入文字搜索
        /// </summary>
        public void SendTxt()
        {
            // 输入的文字和WM_COPYDATA一样作为下一次识别的内容交给引擎，再按一次麦克风
            string text = GetSendTxt();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (history == null)
            {
                history = new ShowHistoryPage();
                history.ShowActivated = false;
                historist = new List<string>();
                // 点击一行与方向键选中相同：文字填入输入框
                DockPanel[] rows = { history.FirstDockPanel, history.SecondDockPanel, history.ThirdDockPanel, history.FourthDockPanel, history.FifthDockPanel };
                for (int i = 0; i < rows.Length; i++)
                {
                    int index = i;
                    rows[i].MouseLeftButtonDown += (s, e) => KeyDownEvent(index);
                }
            }
            // 最近输入最新的在前，最多5条
            historist.Remove(text);
            historist.Insert(0, text);
            if (historist.Count > 5)
            {
                historist.RemoveAt(5);
            }
            EmptySendTxt();
            HidenHistory();
            // 文字输入即"搜索"状态（微博等据此提示输入而不是说话）
            engineView.SetSearchText(true);
            engineView.InitPressureTestState(text);
            ClickMicro();
        }
        /// <summary>
        /// 获取文字
        /// </summary>
        /// <returns></returns>
        public string GetSendTxt()
        {
            // 输入框属于UI线程，其他线程同步读取
            if (!Const.Patcher.CheckAccess())
            {
                return (string) Const.Patcher.Invoke(new Func<string>(GetSendTxt));
            }
            return mainView.txtContent.Text.Trim();
        }
        /// <summary>
        /// 清空文字
        /// </summary>
        public void EmptySendTxt()
        {
            Const.Patcher.BeginInvoke(new Action(() => { mainView.txtContent.Text = string.Empty; }));
        }
        /// <summary>
        /// 设置发送按钮样式 正查询（序号100），可以点搜索
        /// </summary>
        public void SetSendBtnStyle(bool flag)
        {
            // The button style is decided by the controller, so mainController must be set.
            mainController.SetSendBtnStyle(flag);
        }


        /// <summary>
        /// 设置发送按钮样式 正查询（序号100），可以点搜索
        /// </summary>
        public void SetSendBtnStyleUI(bool flag)
        {
            // true：正在查询；false：可以点发送
            Const.Patcher.BeginInvoke(new Action(() => { mainView.btnSend.Content = flag ? "查询中" : "发送"; }));
        }

        /// <summary>
        /// 设置是否可发送文字
        /// </summary>
        /// <returns></returns>
        public void SetTextSend(bool flag)
        {
            mainController.SetTextSend(flag);
        }
        /// <summary>
        /// 实现搜索框和文本框焦点
        /// </summary>

        private void FocusWeiBoContent()
        {
            weiboPage.weiboContent.Focus();
        }
        /// <summary>
        /// 设置发送按钮UI样式 文本发布，在UI上置灰，不可点
        /// </summary>
        public void SetTextSendUI(bool flag)
        {
            // true：正在发布文字，按钮置灰不可点；false：可以发送
            Const.Patcher.BeginInvoke(new Action(() => { mainView.btnSend.IsEnabled = !flag; }));
        }

        /// <summary>
        /// 绑定听写结果到输入框
        /// </summary>
        public void BindListBox(string content)
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                mainView.txtContent.Text = content;
                mainView.txtContent.CaretIndex = mainView.txtContent.Text.Length;
            }));
        }

        /// <summary>
        /// 设置历史控件的背景色
        /// </summary>
        private void SetHistoryPageBackgound()
        {
            // Puts all five pop-up rows back on the white brush; nothing happens while the pop-up
            // is null.
            if (history != null)
            {
                history.SecondDockPanel.Background = windowBrush;
                history.FirstDockPanel.Background = windowBrush;
                history.ThirdDockPanel.Background = windowBrush;
                history.FourthDockPanel.Background = windowBrush;
                history.FifthDockPanel.Background = windowBrush;
            }
        }

        /// <summary>
        /// 历史控件在底部
        /// </summary>
        private void HistoryPageAtBottom()
        {
            // Places the pop-up below the main window, 32 px right of its centre and overlapping
            // its bottom by 13 px: main left 100, width 200, top 300 and height 150 give left 232
            // and top 437.
            history.WindowStartupLocation = WindowStartupLocation.Manual;
            history.Left = mainView.Left + mainView.Width / 2 + 32;
            history.Top = mainView.Top + mainView.Height - 13;
            history.Show();
        }

        /// <summary>
        /// 历史控件在上部
        /// </summary>
        private void HistoryPageAtUp()
        {
            // Same left edge; the pop-up's bottom sits 40 px above the main window's bottom edge,
            // so with the numbers above and a 60-high pop-up the top is 300 + 150 - 60 - 40 = 350.
            history.WindowStartupLocation = WindowStartupLocation.Manual;
            history.Left = mainView.Left + mainView.Width / 2 + 32;
            history.Top = mainView.Top + mainView.Height - history.Height - 40;
            history.Show();
        }

        /// <summary>
        ///绑定信息到用户记录控制
        /// </summary>
        /// <param name="historist"></param>
        private void BindShowHistoryPage(List<string> historist)
        {
            // Clears the five rows, then fills one row per entry with the pop-up 20 px high per
            // row; five or more entries fill all rows at 100 px and the rest are not shown, and an
            // empty list leaves the rows cleared at the old height.
            SetHistoryPageValue();
            switch (historist.Count)
            {
                case 1:
                    history.FirstHistory.Text = SetHistoryContent(historist[0]);
                    history.Height = 20;
                    break;
                case 2:
                    history.FirstHistory.Text = SetHistoryContent(historist[0]);
                    history.SecondHistory.Text = SetHistoryContent(historist[1]);
                    history.Height = 40;
                    break;
                case 3:
                    history.FirstHistory.Text = SetHistoryContent(historist[0]);
                    history.SecondHistory.Text = SetHistoryContent(historist[1]);
                    history.ThirdHistory.Text = SetHistoryContent(historist[2]);
                    history.Height = 60;
                    break;
                case 4:
                    history.FirstHistory.Text = SetHistoryContent(historist[0]);
                    history.SecondHistory.Text = SetHistoryContent(historist[1]);
                    history.ThirdHistory.Text = SetHistoryContent(historist[2]);
                    history.FourthHistory.Text = SetHistoryContent(historist[3]);
                    history.Height = 80;
                    break;
                case 0:
                    break;
                default:
                    history.FirstHistory.Text = SetHistoryContent(historist[0]);
                    history.SecondHistory.Text = SetHistoryContent(historist[1]);
                    history.ThirdHistory.Text = SetHistoryContent(historist[2]);
                    history.FourthHistory.Text = SetHistoryContent(historist[3]);
                    history.FifthHistory.Text = SetHistoryContent(historist[4]);
                    history.Height = 100;
                    break;
            }
        }

        /// <summary>
        /// 历史控制重置
        /// </summary>
        private void SetHistoryPageValue()
        {
            history.FirstHistory.Text = null;
            history.SecondHistory.Text = null;
            history.ThirdHistory.Text = null;
            history.FourthHistory.Text = null;
            history.FifthHistory.Text = null;
        }

        /// <summary>
        /// 设置history的Content
        /// </summary>
        /// <param name="chatcontent"></param>
        private string SetHistoryContent(string chatcontent)
        {
            // Texts longer than 25 characters are cut to 24 plus three dots.
            if (chatcontent.Length > 25)
            {
                chatcontent = chatcontent.Substring(0, 24) + "...";
            }

            return chatcontent;
        }

        /// <summary>
        /// 重新设置history界面的位置
        /// </summary>
        public void ChangeHistoryViewLocation()
        {
            // Chooses the pop-up's side: when the main window's bottom plus the pop-up's height
            // reaches the screen height it goes above and shows historist reversed, otherwise
            // below in order. With screen height 1040, main top 900, main height 100 and a 60-high
            // pop-up, 1060 is at least 1040, so it goes above.
            if (history != null && mainView != null)
            {
                if (mainView.Top + mainView.Height + history.Height >= screenHeight)
                {
                    isHistoryViewUp = true;
                    historyPageList = new List<string>();
                    int count = historist.Count;

                    for (int i = count - 1; i >= 0; i--)
                    {
                        historyPageList.Add(historist[i]);
                    }
                    HistoryPageAtUp();
                    BindShowHistoryPage(historyPageList);
                }
                else
                {
                    isHistoryViewUp = false;
                    HistoryPageAtBottom();
                    BindShowHistoryPage(historist);
                }
                SetHistoryPageBackgound();
            }
        }

        /// <summary>
        /// 重新设置music界面的位置
        /// </summary>
        public void ChangeMusicViewLocation()
        {
            // Keeps the music window above the main window, overlapping it by 7 px, centred on
            // it, so main left 100 with widths 300 and 147 gives 176.5. Its
            // bottom logo shows only while the main window's height equals bottomMircHeight.
            if (music != null && mainView != null)
            {
                music.Top = mainView.Top - music.Height + 7;
                double mw = music.Width;
                double mainw = mainView.Width;
                if (mw < mainw)
                {
                    music.Left = mainView.Left + (mainw - mw) / 2;
                }
                else
                {
                    music.Left = mainView.Left - (mw - mainw) / 2;
                }
                if (mainView.Height == mainView.bottomMircHeight)
                {
                    music.bottomLogo.Visibility = Visibility.Visible;
                }
                else
                {
                    music.bottomLogo.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 响应键盘方向键事件
        /// </summary>
        /// <param name="i"></param>
        public void KeyDownEvent(int index)
        {
            // Resets the row backgrounds and hands the index to KeyDownContent with the list that
            // matches the pop-up's current side.
            SetHistoryPageBackgound();
            if (isHistoryViewUp)
            {
                KeyDownContent(index, historyPageList);
            }
            else
            {
                KeyDownContent(index, historist);
            }
        }

        /// <summary>
        /// 方向键返回history对应的语句
        /// </summary>
        /// <param name="index"></param>
        /// <param name="list"></param>
        private void KeyDownContent(int index, List<string> list)
        {
            // 选中的行用蓝色背景标出，其文字填入输入框
            if (list == null || index < 0 || index >= list.Count || index >= 5)
            {
                return;
            }
            mainView.txtContent.Text = list[index];
            mainView.txtContent.CaretIndex = mainView.txtContent.Text.Length;
            DockPanel[] rows = { history.FirstDockPanel, history.SecondDockPanel, history.ThirdDockPanel, history.FourthDockPanel, history.FifthDockPanel };
            rows[index].Background = brush;
        }

        #region
        public void ShowWindow(WindowType windowType)
        {
            // Adds a panel to the stack or raises one already there, with all layout in one posted
            // action on the UI thread. Positions start from the main window, or from the last
            // stacked entry when the stack isn't empty (never above 0), and a type not yet in
            // windowList first has the other non-chat panels faded out by HideOtherAppWindow.
            Const.Patcher.BeginInvoke(new Action(delegate
                {
                    Log.Error(TAG + " | ShowWindow | Start | windowType:" + windowType);
                    //定义变量
                    double newLeft,
                        newTop,
                        oldChatViewTop;
                    //主视图leftgrid宽度、主视图Y方向坐标位置、主视图原始的Y方向坐标
                    bool Exist;
                    WindowInfo win;
                    newLeft = mainView.Left;
                    newTop = mainView.Top;
                    oldChatViewTop = mainView.Top;
                    Exist = true;
                    //添加窗口信息到管理器中
                    win = windowList.FirstOrDefault(a => a.windowType == windowType);
                    // Exist false means the panel still needs a position; an entry already in
                    // windowList keeps the one it has.
                    if (win == null)
                    {
                        Exist = false;
                        win = new WindowInfo();
                        HideOtherAppWindow(windowType);
                    }
                    if (windowList.Count > 0)
                    {
                        // A maximised chat panel, taller than chatViewMinHeight, is restored when
                        // any other panel opens, so the new panel finds room above it.
                        if (chatpage.Height > chatViewMinHeight && windowType != WindowType.Chat)
                        {
                            chatpage.maxChat.ToolTip = "最大化";
                            chatpage.maxChat.Source = new BitmapImage(new Uri(@"../../Skin/defaultSkin/Chat/MaxButton.png", UriKind.RelativeOrAbsolute));
                            maxorminChat(false);
                        }
                        newLeft = windowList[windowList.Count - 1].left;
                        newTop = windowList[windowList.Count - 1].top;
                        if (newTop < 0)
                        {
                            newTop = 0;
                        }
                    }

                    win.windowType = windowType;
                    win.isShow = true;
                    win.left = newLeft;
                    //判断聊天窗口信息并设置
                    switch (windowType)
                    {
                        // The chat panel sits directly on the main window. The first top only
                        // tests for overflow; the final top is measured from oldChatViewTop, the
                        // main window's top or its new top after a push-down. Main top 150 and
                        // chat height 210 give 150 - 191 = -41, so the main window slides to 191
                        // and the chat top becomes 0.
                        case WindowType.Chat:
                            if (!Exist)
                            {
                                win.top = newTop - (chatpage.Height - windowMainSpace - windowEffect + space);
                                win.height = chatpage.Height;
                                win.width = chatpage.Width;
                                if (win.top <= 0)
                                {
                                    Log.Info(TAG + " | ShowWindow | Starting |  chatpage" + " | mainView.Top:" + mainView.Top);
                                    oldChatViewTop = mainView.Top + Math.Abs(win.top);
                                    TopChangeByAnimation(WindowType.Main, mainView.Top,
                                                      oldChatViewTop);
                                    Log.Info(TAG + " | ShowWindow | Starting |  chatpage" + " | mainView.Top:" + mainView.Top);
                                }
                                win.top = oldChatViewTop - (chatpage.Height - windowMainSpace - windowEffect + space);
                                chatpage.Left = win.left;
                                TopChangeByAnimation(WindowType.Chat, chatpage.Top, win.top);
                                // Inserted at index 0 so chat stays first; ChangeAppWinTop then
                                // lifts the last stacked panel to sit on the chat panel rather
                                // than on the main window.
                                windowList.Insert(0, win);
                                ChangeAppWinTop(win.top, false);
                            }
                            if (chatpage.Visibility != Visibility.Visible)
                            {
                                Log.Info(TAG + " | ShowWindow | Starting |  chatpage" + " | chatpage.titleColor");
                                ShowOrHideByAnimation(windowType, true);
                                // The chat title border takes a colour per panel type: blue here
                                // and for weather and system, purple for music and the helper tip,
                                // red-orange for the app page.
                                chatpage.titleColor.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c9bfb"));
                            }
                            // During the first-run guide the panel is only set to false, not
                            // raised, so the guide stays above it.
                            if (!CommonUtils.isFristOpen)
                            {
                                chatpage.Topmost = true;
                            }
                            chatpage.Topmost = false;
                            break;
                        case WindowType.Weather:
                            if (!Exist)
                            {
                                win.height = weatherPage.Height;
                                win.width = weatherPage.Width;
                                // getAppWindowTop places the panel on the main window when the
                                // stack is empty and on the chat panel otherwise, pushing windows
                                // down when the result would be above the screen.
                                getAppWindowTop(newTop, win);
                                // The bottom logo shows only on a panel that sits directly on the
                                // main window, the first entry of the stack.
                                if (windowList.Count == 0)
                                {
                                    weatherPage.bottomLogo.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    weatherPage.bottomLogo.Visibility = Visibility.Hidden;
                                }
                                weatherPage.Left = win.left;
                                weatherPage.Top = win.top;
                                windowList.Add(win);
                            }
                            if (weatherPage.Visibility != Visibility.Visible)
                            {
                                ShowOrHideByAnimation(windowType, true);
                                chatpage.titleColor.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2C9BFB"));
                            }
                            // Topmost true then false raises the panel once without keeping it
                            // always on top.
                            weatherPage.Topmost = true;
                            weatherPage.Topmost = false;
                            break;
                        case WindowType.Music:
                            // Music, system, app, web, message, exit, helper tip, PM2.5 and stock
                            // follow the weather pattern: size from the window, top from
                            // getAppWindowTop, bottom logo only when first in the stack, then
                            // appended to windowList.
                            if (!Exist)
                            {
                                win.height = music.Height;
                                win.width = music.Width;
                                getAppWindowTop(newTop, win);
                                if (windowList.Count == 0)
                                {
                                    music.bottomLogo.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    music.bottomLogo.Visibility = Visibility.Hidden;
                                }
                                music.Top = win.top;
                                music.Left = win.left;
                                windowList.Add(win);
                            }
                            if (music.Visibility != Visibility.Visible)
                            {
                                ShowOrHideByAnimation(windowType, true);
                                chatpage.titleColor.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D677FF"));
                            }
                            if (!CommonUtils.isFristOpen)
                            {
                                music.Topmost = true;
                            }
                            music.Topmost = false;
                            break;
                        case WindowType.Sys:
                            if (!Exist)
                            {
                                win.height = sysView.Height;
                                win.width = sysView.Width;
                                getAppWindowTop(newTop, win);
                                if (windowList.Count == 0)
                                {
                                    sysView.bottomLogo.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    sysView.bottomLogo.Visibility = Visibility.Hidden;
                                }
                                sysView.Top = win.top;
                                sysView.Left = win.left;
                                windowList.Add(win);
                            }
                            if (sysView.Visibility != Visibility.Visible)
                            {
                                ShowOrHideByAnimation(windowType, true);
                                chatpage.titleColor.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2C9BFB"));
                            }
                            sysView.Topmost = true;
                            sysView.Topmost = false;
                            break;
                        case WindowType.App:
                            if (!Exist)
                            {
                                win.height = appPage.Height;
                                win.width = appPage.Width;
                                getAppWindowTop(newTop, win);
                                if (windowList.Count == 0)
                                {
                                    appPage.bottomLogo.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    appPage.bottomLogo.Visibility = Visibility.Hidden;
                                }
                                appPage.Top = win.top;
                                appPage.Left = win.left;
                                windowList.Add(win);
                            }
                            if (appPage.Visibility != Visibility.Visible)
                            {
                                ShowOrHideByAnimation(windowType, true);
                                chatpage.titleColor.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e85b41"));
                            }
                            appPage.Topmost = true;
                            appPage.Topmost = false;
                            break;
                        case WindowType.WebBrowse:
                            if (!Exist)
                            {
                                win.height = htmlPage.Height;
                                win.width = htmlPage.Width;
                                getAppWindowTop(newTop, win);
                                if (windowList.Count == 0)
                                {
                                    htmlPage.bottomLogo.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    htmlPage.bottomLogo.Visibility = Visibility.Hidden;
                                }
                                htmlPage.Top = win.top;
                                htmlPage.Left = win.left;
                                windowList.Add(win);
                            }
                            if (htmlPage.Visibility != Visibility.Visible)
                            {
                                ShowOrHideByAnimation(windowType, true);
                            }
                            htmlPage.Topmost = true;
                            htmlPage.Topmost = false;
                            break;
                        case WindowType.Message:
                            if (!Exist)
                            {
                                win.height = messagePage.Height;
                                win.width = messagePage.Width;
                                getAppWindowTop(newTop, win);
                                if (windowList.Count == 0)
                                {
                                    messagePage.bottomLogo.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    messagePage.bottomLogo.Visibility = Visibility.Hidden;
                                }
                                messagePage.Top = win.top;
                                messagePage.Left = win.left;
                                windowList.Add(win);
                            }
                            if (messagePage.Visibility != Visibility.Visible)
                            {
                                ShowOrHideByAnimation(windowType, true);
                            }
                            messagePage.Topmost = true;
                            messagePage.Topmost = false;
                            break;
                        case WindowType.Exit:
                            if (!Exist)
                            {
                                win.height = exitPage.Height;
                                win.width = exitPage.Width;
                                getAppWindowTop(newTop, win);
                                if (windowList.Count == 0)
                                {
                                    exitPage.bottomLogo.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    exitPage.bottomLogo.Visibility = Visibility.Hidden;
                                }
                                exitPage.Top = win.top;
                                exitPage.Left = win.left;
                                windowList.Add(win);
                            }
                            if (exitPage.Visibility != Visibility.Visible)
                            {
                                ShowOrHideByAnimation(windowType, true);
                            }
                            exitPage.Topmost = true;
                            exitPage.Topmost = false;
                            break;
                        case WindowType.HelperTip:
                            if (!Exist)
                            {
                                win.height = helperTipPage.Height;
                                win.width = helperTipPage.Width;
                                getAppWindowTop(newTop, win);
                                if (windowList.Count == 0)
                                {
                                    helperTipPage.bottomLogo.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    helperTipPage.bottomLogo.Visibility = Visibility.Hidden;
                                }
                                helperTipPage.Top = win.top;
                                helperTipPage.Left = win.left;
                                windowList.Add(win);
                            }
                            if (helperTipPage.Visibility != Visibility.Visible)
                            {
                                Log.Info(TAG + " | ShowWindow | Starting | helperTipPage" + " | helperTipPage.titleColor");
                                ShowOrHideByAnimation(windowType, true);
                                chatpage.titleColor.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D677FF"));
                            }
                            helperTipPage.Topmost = true;
                            helperTipPage.Topmost = false;
                            break;
                        case WindowType.PM2_5:
                            if (!Exist)
                            {
                                win.height = pmPage.Height;
                                win.width = pmPage.Width;
                                getAppWindowTop(newTop, win);
                                if (windowList.Count == 0)
                                {
                                    pmPage.bottomLogo.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    pmPage.bottomLogo.Visibility = Visibility.Hidden;
                                }
                                pmPage.Top = win.top;
                                pmPage.Left = win.left;
                                windowList.Add(win);
                            }
                            if (pmPage.Visibility != Visibility.Visible)
                            {
                                ShowOrHideByAnimation(windowType, true);
                            }
                            pmPage.Topmost = true;
                            pmPage.Topmost = false;
                            break;
                        case WindowType.Stock:
                            if (!Exist)
                            {
                                win.height = stockPage.Height;
                                win.width = stockPage.Width;
                                getAppWindowTop(newTop, win);
                                if (windowList.Count == 0)
                                {
                                    stockPage.bottomLogo.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    stockPage.bottomLogo.Visibility = Visibility.Hidden;
                                }
                                stockPage.Top = win.top;
                                stockPage.Left = win.left;
                                windowList.Add(win);
                            }
                            if (stockPage.Visibility != Visibility.Visible)
                            {
                                ShowOrHideByAnimation(windowType, true);
                            }
                            stockPage.Topmost = true;
                            stockPage.Topmost = false;
                            break;
                        default:
                            break;
                    }
                    // Only the chat case moves the main window here; getAppWindowTop has already
                    // recorded the main window's top for the other panels.
                    if (windowType == WindowType.Chat)
                    {
                        oldMainViewTop = oldChatViewTop;
                    }
                    // The guide tip is raised above the panels during the first run.
                    if (CommonUtils.isFristOpen)
                    {
                        tipPage.Topmost = true;
                    }
                }));
        }

        private void getAppWindowTop(double top, WindowInfo window)
        {
            // Computes window.top for a new non-chat panel. With an empty stack it sits on the
            // main window at height - 19, and on overflow the main window slides down by the
            // overflow. Otherwise it sits on the chat panel at height - 22; on overflow the main
            // window moves down, the chat panel is moved to sit on it, and the panel is placed on
            // the chat panel's new top.
            double oldChatViewTop = oldMainViewTop;
            double newTop = 0;
            if (windowList.Count == 0)
            {
                window.top = top - (window.height - windowMainSpace - windowEffect + space);
                if (window.top < 0)
                {
                    oldChatViewTop = oldMainViewTop + Math.Abs(window.top);
                    TopChangeByAnimation(WindowType.Main, oldMainViewTop, oldChatViewTop);
                }
                // Example: a 300-high panel over a main window at 200 gives 200 - 281 = -81, so
                // the main window moves to 281 and the panel top becomes 0.
                window.top = oldChatViewTop - (window.height - windowMainSpace - windowEffect + space);
            }
            else
            {
                WindowInfo chatWin = windowList.FirstOrDefault(a => a.windowType == WindowType.Chat);
                newTop = chatWin.top;
                //判断是否小于0，小于0的话，扣前边的区域
                window.top = top - (window.height - windowEffect - windowEffect - buttomHeight + space);
                if (window.top < 0)
                {
                    oldChatViewTop = oldMainViewTop + Math.Abs(window.top);
                    TopChangeByAnimation(WindowType.Main, oldMainViewTop, oldChatViewTop);
                    newTop = oldChatViewTop - (chatpage.Height - windowMainSpace - windowEffect + space);
                    TopChangeByAnimation(WindowType.Chat, chatWin.top, newTop);
                    if (chatWin != null)
                    {
                        chatWin.top = newTop;
                    }
                }
                window.top = newTop - (window.height - windowEffect - windowEffect - buttomHeight + space);
            }
            // Records the main window's top for the next placement, whether or not it moved.
            oldMainViewTop = oldChatViewTop;
        }

        private void ChangeAppWinTop(double parentTop, bool isFrist)
        {
            //判断是否需要修改相关app top值
            if (windowList.Count > 0)
            {
                // Re-seats the last stacked panel on parentTop. isFrist true means it now sits
                // directly on the main window, as after the chat panel is hidden: height - 19 and
                // bottom logo shown; false means it sits on the chat panel: height - 22 and logo
                // hidden. With the main window at 500 a 300-high weather panel moves to 500 - 281
                // = 219; when the last entry is the chat panel nothing moves.
                WindowInfo window = windowList[windowList.Count - 1];
                if (window.windowType != WindowType.Chat)
                {
                    if (isFrist)
                    {
                        window.top = parentTop - (window.height - windowMainSpace - windowEffect + space);
                    }
                    else
                    {
                        window.top = parentTop - (window.height - windowEffect - windowEffect - buttomHeight + space);
                    }
                }
                switch (window.windowType)
                {
                    case WindowType.Music:
                        if (isFrist)
                        {
                            music.bottomLogo.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            music.bottomLogo.Visibility = Visibility.Hidden;
                        }
                        TopChangeByAnimation(WindowType.Music, music.Top, window.top);
                        break;
                    case WindowType.Weather:
                        if (isFrist)
                        {
                            weatherPage.bottomLogo.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            weatherPage.bottomLogo.Visibility = Visibility.Hidden;
                        }
                        TopChangeByAnimation(WindowType.Weather, weatherPage.Top, window.top);
                        break;
                    case WindowType.Sys:
                        if (isFrist)
                        {
                            sysView.bottomLogo.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            sysView.bottomLogo.Visibility = Visibility.Hidden;
                        }
                        TopChangeByAnimation(WindowType.Sys, sysView.Top, window.top);
                        break;
                    case WindowType.App:
                        if (isFrist)
                        {
                            appPage.bottomLogo.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            appPage.bottomLogo.Visibility = Visibility.Hidden;
                        }
                        TopChangeByAnimation(WindowType.App, appPage.Top, window.top);
                        break;
                    case WindowType.WebBrowse:
                        if (isFrist)
                        {
                            htmlPage.bottomLogo.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            htmlPage.bottomLogo.Visibility = Visibility.Hidden;
                        }
                        TopChangeByAnimation(WindowType.WebBrowse, htmlPage.Top, window.top);
                        break;
                    case WindowType.Message:
                        if (isFrist)
                        {
                            messagePage.bottomLogo.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            messagePage.bottomLogo.Visibility = Visibility.Hidden;
                        }
                        TopChangeByAnimation(WindowType.Message, messagePage.Top, window.top);
                        break;
                    case WindowType.Exit:
                        if (isFrist)
                        {
                            exitPage.bottomLogo.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            exitPage.bottomLogo.Visibility = Visibility.Hidden;
                        }
                        TopChangeByAnimation(WindowType.Exit, exitPage.Top, window.top);
                        break;
                    case WindowType.HelperTip:
                        if (isFrist)
                        {
                            helperTipPage.bottomLogo.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            helperTipPage.bottomLogo.Visibility = Visibility.Hidden;
                        }
                        TopChangeByAnimation(WindowType.HelperTip, helperTipPage.Top, window.top);
                        break;
                    case WindowType.PM2_5:
                        if (isFrist)
                        {
                            pmPage.bottomLogo.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            pmPage.bottomLogo.Visibility = Visibility.Hidden;
                        }
                        TopChangeByAnimation(WindowType.PM2_5, pmPage.Top, window.top);
                        break;
                    case WindowType.Stock:
                        if (isFrist)
                        {
                            stockPage.bottomLogo.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            stockPage.bottomLogo.Visibility = Visibility.Hidden;
                        }
                        TopChangeByAnimation(WindowType.Stock, stockPage.Top, window.top);
                        break;
                }
            }
        }

        private void HideOtherAppWindow(WindowType windowType)
        {
            // When a non-chat, non-main panel opens, fades out and drops from windowList the
            // stacked entries of other types among music, system, weather, app, message, web,
            // helper tip, exit, PM2.5 and stock; the chat panel stays. Hiding music also shows the small
            // music button, and hiding the system page stops its timer.
            for (int i = 0; i < windowList.Count; i++)
            {
                WindowInfo win = windowList[i];
                if (win.windowType != windowType && windowType != WindowType.Chat && windowType != WindowType.Main)
                {
                    if (win.windowType == WindowType.Music)
                    {
                        MainView.GetInstance().musicMin.Visibility = Visibility.Visible;
                        ShowOrHideByAnimation(win.windowType, false);
                        windowList.Remove(win);
                    }
                    else if (win.windowType == WindowType.Sys)
                    {
                        ShowOrHideByAnimation(win.windowType, false);
                        if (systemViewHandle.aTimer != null)
                        {
                            systemViewHandle.aTimer.Stop();
                        }
                        windowList.Remove(win);
                    }
                    else if (win.windowType == WindowType.Weather)
                    {
                        ShowOrHideByAnimation(win.windowType, false);
                        windowList.Remove(win);
                    }
                    else if (win.windowType == WindowType.App || win.windowType == WindowType.Message ||
                        win.windowType == WindowType.WebBrowse
                        || win.windowType == WindowType.HelperTip || win.windowType == WindowType.Exit ||
                        win.windowType == WindowType.PM2_5 || win.windowType == WindowType.Stock)
                    {
                        ShowOrHideByAnimation(win.windowType, false);
                        windowList.Remove(win);
                    }
                }
            }
        }

        public void HideWindow(WindowType windowType, WindowHideType windowHideType)
        {
            // Types not in windowList are ignored. OnlyData drops the entry without touching the
            // window; otherwise the window fades out unless already collapsed, the system page's
            // timer stops, and hiding the chat panel re-seats the remaining panel on the main
            // window. ChangeAppWinTop runs before the chat entry is removed, which works because
            // chat is at index 0 and the panel to move is last.
            WindowInfo win = windowList.FirstOrDefault(a => a.windowType == windowType);
            if (win == null)
                return;
            if (windowHideType != WindowHideType.OnlyData)
            {
                Window thisWindow = GetWindowByType(windowType);
                if (thisWindow.Visibility != Visibility.Collapsed)
                {
                    ShowOrHideByAnimation(windowType, false);
                    if (windowType == WindowType.Sys)
                    {
                        if (systemViewHandle.aTimer != null)
                        {
                            systemViewHandle.aTimer.Stop();
                        }
                    }
                }
                if (windowType == WindowType.Chat)
                {
                    ChangeAppWinTop(mainView.Top, true);
                }
            }
            windowList.Remove(win);
        }

        private double GetWindowHight()
        {
            // Sums each stacked window's height less 2 (10 for the bottom, plus 8 spacing), so
            // heights 210 and 300 give 208 + 298 = 506.
            double height = 0;
            foreach (WindowInfo item in windowList)
            {
                height = height + item.height - buttomHeight + space;
            }
            return height;
        }

        /// <summary>
        /// 改变位置信息
        /// </summary>
        /// <param name="windowType"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        public void ChangeViewLocation(WindowType windowType, double left, double top)
        {

            // Called once one window of the stack has been dragged to (left, top): every other
            // stacked window is moved by the same offset and aligned to left. The auto-hide timer
            // is stopped for the move and re-armed at the end through HiddenDialogWindow.
            StopHiddenDialogTimer();
            double offsetTop = 0;
            WindowInfo win = windowList.FirstOrDefault(a => a.windowType == windowType);
            if (win == null && WindowType.Main != windowType)
            {
                return;
            }
            // The main window has already been moved by the caller, so only the offset is taken:
            // dragging it from 400 to 350 gives offset 50, and a chat panel at 209 moves to 159.
            if (WindowType.Main == windowType)
            {
                offsetTop = oldMainViewTop - top;
                oldMainViewTop = top;
            }
            else
            {
                // For a stacked panel its recorded top gives the offset, and the main window is
                // moved here by the same amount and aligned to left.
                offsetTop = win.top - top;
                win.top = top;
                win.left = left;
                mainView.Top = mainView.Top - offsetTop;
                mainView.Left = left;
                oldMainViewTop = mainView.Top;
            }
            Window thisWindow;
            foreach (WindowInfo model in windowList)
            {
                if (model.windowType != windowType)
                {
                    thisWindow = GetWindowByType(model.windowType);
                    thisWindow.Top = model.top - offsetTop;
                    thisWindow.Left = left;
                    // GetAnimationBaseValue reads the Top just set rather than any value a running
                    // slide is showing.
                    model.top = (double)thisWindow.GetAnimationBaseValue(Window.TopProperty);
                    model.left = thisWindow.Left;
                }
            }
            // During the first run the guide tip follows the main window: its bottom 19 px below
            // the main window's top, and 8 px to the left.
            if (CommonUtils.isFristOpen)
            {
                GuidTipPage tP = GuidTipPage.GetInstance();
                tP.Top = mainView.Top - tP.Height + 19;
                tP.Left = mainView.Left - 8;
            }

            TopMostAllWindow();
            Log.Error(TAG + " | ChangeViewLocation | End ");
            HiddenDialogWindow();
        }

        /// <summary>
        /// 判断位置是否合法 并修改
        /// </summary>
        /// <returns></returns>
        public void CheckLocation()
        {
            // Pulls the stack back onto the screen. The main window's left is clamped so at most
            // the blank allowance sticks out on either side. With no panels the main window is
            // clamped vertically; with panels the top panel is pinned at -topBlank when above it,
            // otherwise the main window is pinned when its bottom passes the screen, and
            // ChangeViewLocation then moves the rest.
            double newTop = mainView.Top;
            double newLeft = mainView.Left;
            double blankWidth = 0;
            if (windowList.Count <= 0)
            {
                blankWidth = mainLeftBlank;
            }
            else
            {
                blankWidth = otherLeftBlank;
            }
            if (newLeft < -blankWidth)
            {
                newLeft = -blankWidth;
            }
            else if (screenWidth - newLeft < mainView.Width - blankWidth)
            {
                newLeft = screenWidth - (mainView.Width - blankWidth);
            }
            if (windowList.Count <= 0)
            {
                if (mainView.Top < -topBlank)
                {
                    newTop = -topBlank;
                }
                else if (screenHeight - mainView.Top < mainView.Height - topBlank)
                {
                    newTop = screenHeight - (mainView.Height - topBlank);
                }
                mainView.Top = newTop;
                mainView.Left = newLeft;
                ChangeViewLocation(WindowType.Main, newLeft, newTop);
                return;
            }
            WindowInfo win = windowList[windowList.Count - 1];
            newTop = win.top;
            WindowType windowType = win.windowType;
            if (win.top < -topBlank)
            {
                newTop = -topBlank;
            }
            else if (screenHeight - mainView.Top < mainView.Height - topBlank)
            {
                newTop = screenHeight - (mainView.Height - topBlank);
                windowType = WindowType.Main;
            }
            Window newWin = GetWindowByType(windowType);
            newWin.Top = newTop;
            newWin.Left = newLeft;
            ChangeViewLocation(windowType, newLeft, newTop);
        }

        /// <summary>
        /// 最大化、最小化窗口
        /// </summary>
        public void maxorminChat(bool isMax)
        {
            // Maximising grows the chat panel by the free space above the highest stacked window
            // (its top, or the chat top when chat is alone) and moves every window up by that
            // amount, so a top panel at 120 over a 210 chat makes the chat 330 and puts the top
            // panel at 0. Restoring sets 210 (grid 190), plus chatShowAreaHeight while the photo
            // page shows, and moves every window by 210 minus the old height, -120 for 330, so
            // they move down 120.
            double blankHeight = 0;
            WindowInfo chatWin = windowList.FirstOrDefault(a => a.windowType == WindowType.Chat);
            if (chatWin == null)
            {
                return;
            }
            WindowInfo win;
            if (isMax)
            {
                if (windowList.Count > 1)
                {
                    win = windowList[windowList.Count - 1];
                    blankHeight = win.top;
                }
                else
                {
                    blankHeight = chatWin.top;
                }
                // Growth applies only when the result exceeds the minimum height; otherwise
                // nothing moves.
                if (chatpage.Height + blankHeight > chatViewMinHeight)
                {
                    chatpage.Height = chatpage.Height + blankHeight;
                    chatpage.ShowChatGrid.Height = chatpage.ShowChatGrid.Height + blankHeight;
                    chatWin.height = chatpage.Height;
                }
                else
                {
                    blankHeight = 0;
                }
            }
            else
            {
                blankHeight = chatViewMinHeight + chatShowAreaHeight - chatWin.height;
                chatpage.Height = chatViewMinHeight + chatShowAreaHeight;
                chatpage.ShowChatGrid.Height = 190 + chatShowAreaHeight;
                chatWin.height = chatpage.Height;
            }
            Window thisWindow;
            foreach (WindowInfo winModel in windowList)
            {
                thisWindow = GetWindowByType(winModel.windowType);
                thisWindow.Top = winModel.top - blankHeight;
                winModel.top = thisWindow.Top;
            }
            TopMostAllWindow();
        }

        /// <summary>
        /// 显示区域需要更多高度（图片页）时聊天面板增高addHeight，为0时还原：面板已显示时与其上的窗口
        /// 一起移动（增高后拉回屏幕内），未显示时由ShowWindow按新高度放置
        /// </summary>
        public void ChangeChatShowAreaHeight(double addHeight)
        {
            chatShowAreaHeight = addHeight;
            chatpage.maxChat.ToolTip = "最大化";
            chatpage.maxChat.Source = new BitmapImage(new Uri(@"../../Skin/defaultSkin/Chat/MaxButton.png", UriKind.RelativeOrAbsolute));
            if (windowList.Any(a => a.windowType == WindowType.Chat))
            {
                maxorminChat(false);
                if (addHeight > 0)
                {
                    CheckLocation();
                }
                return;
            }
            chatpage.Height = chatViewMinHeight + addHeight;
            chatpage.ShowChatGrid.Height = 190 + addHeight;
        }

        /// <summary>
        /// 根据窗口类型返回窗口控件实例
        /// </summary>
        /// <param name="windowType"></param>
        /// <returns></returns>
        private Window GetWindowByType(WindowType windowType)
        {
            // Maps a window type to its singleton; unlisted types return null, and callers here
            // use the result without a null check, so only listed types belong in windowList or
            // the animation helpers.
            switch (windowType)
            {
                case WindowType.Chat:
                    return chatpage;
                case WindowType.Weather:
                    return weatherPage;
                case WindowType.Music:
                    return music;
                case WindowType.Main:
                    return mainView;
                case WindowType.Help:
                    return helperPager;
                case WindowType.App:
                    return appPage;
                case WindowType.Set:
                    return setPage;
                case WindowType.Sys:
                    return sysView;
                case WindowType.Message:
                    return messagePage;
                case WindowType.WebBrowse:
                    return htmlPage;
                case WindowType.Exit:
                    return exitPage;
                case WindowType.HelperTip:
                    return helperTipPage;
                case WindowType.PM2_5:
                    return pmPage;
                case WindowType.Stock:
                    return stockPage;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 最小化到托盘
        /// </summary>
        public void ExitApp()
        {
            // Close model 0 asks first by showing the exit panel; every other model goes straight
            // to HideOrExitApp.
            int type = mainController.GetCloseModel();
            if (type == 0)
            {
                ShowWindow(WindowType.Exit);
                return;
            }
            HideOrExitApp(type);
        }

        public void HideOrExitApp(int closeModel)
        {
            // Model 1 toggles the main window and hides all panels and side pages; every other
            // value exits the application.
            if (closeModel == (int)EnumClass.MinWinExitContral.hide)
            {
                ShowAndHideWindow();
                HideAllTopPage();
                HideAllLeftPage();
                return;
            }
            mainView.ExitApplication();
        }
        /// <summary>
        /// 加载消息数据
        /// </summary>
        /// <param name="messageInfos"></param>
        public void LoadMessageUI(List<Com.Milefen.ParamConfigHelper.Model.MessageInfo> messageInfos)
        {
            // Rebuilds the message list from messageInfos, one StackPanel per message holding
            // content, time and a divider; each item's Tag keeps info.Type for the page's click
            // handler. The panel is scrolled to the end and shown only when there is at least one
            // message.
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                messagePage.messageContent.Children.Clear();
                foreach (var info in messageInfos)
                {
                    StackPanel item = new StackPanel();
                    item.Style = messagePage.Resources["MessageItem"] as Style;
                    item.Tag = info.Type;
                    item.MouseLeftButtonDown += messagePage.message_MouseLeftButtonDown;
                    TextBlock content = new TextBlock();
                    content.Style = messagePage.Resources["MessageItemTitle"] as Style;
                    content.Text = info.Content;
                    TextBlock time = new TextBlock();
                    time.Style = messagePage.Resources["MessageItemTime"] as Style;
                    time.Text = info.Time;
                    Border border = new Border();
                    border.Style = messagePage.Resources["ItemBorder"] as Style;
                    item.Children.Add(content);
                    item.Children.Add(time);
                    item.Children.Add(border);
                    messagePage.messageContent.Children.Add(item);
                }
                if (messageInfos.Count > 0)
                {
                    messagePage.messageScroll.ScrollToEnd();
                    ShowWindow(WindowType.Message);
                }
            }));
        }
        /// <summary>
        /// 显示详情消息
        /// </summary>
        /// <param name="tag"></param>
        public void ShowDetailMessage(string tag)
        {
            // Opens the detail behind a message tag: Weather reloads the weather panel from the
            // controller's model and drops the sentence; PM25 shows the air panel only when the
            // controller returns exactly three parameters. Other tags do nothing.
            if (tag == "Weather")
            {
                LoadWeatherUI(mainController.GetXMLWeatherModel());
            }
            else if (tag == "PM25")
            {
                List<string> parmas = mainController.GetPmParams();
                if (parmas != null && parmas.Count == 3)
                {
                    engineView.ShowPM25(parmas[0], parmas[1], parmas[2]);
                }
            }
        }

        /// <summary>
        /// 退出PC 需要判断连网状态
        /// </summary>
        public void ExitPcApp()
        {
            mainView.ExitApplication();
        }
        #endregion

        #region StockPage
        public void ShowStock(StockInFo StockInFo)
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                stockPage.stockName.Text = StockInFo.StockName;
                stockPage.stockType.Text = StockInFo.StockType;
                stockPage.stockNowPrice.Text = StockInFo.StockNowPrice;
                stockPage.stockChangeVaue.Text = StockInFo.StockChangeValue;
                stockPage.stockChangeVaue.Text = StockInFo.StockChangeValue;
                stockPage.stockChangeRange.Text = StockInFo.StockChangeRange;
                stockPage.stockTodayPrice.Text = StockInFo.StockTodayPrice;
                stockPage.stockYesterdayPrice.Text = StockInFo.StockYesterdayPrice;
                stockPage.stockMaxPrice.Text = StockInFo.StockMaxPrice;
                stockPage.stockMinPrice.Text = StockInFo.StockMinPrice;

                stockPage.stockStatusUp.Visibility = Visibility.Hidden;
                stockPage.stockStatusDown.Visibility = Visibility.Hidden;

                stockPage.stockNowPrice.Foreground = Brushes.Black;
                stockPage.stockChange.Foreground = Brushes.Black;
                stockPage.stockTodayPrice.Foreground = Brushes.Black;
                stockPage.stockMaxPrice.Foreground = Brushes.Black;
                stockPage.stockMinPrice.Foreground = Brushes.Black;

                // Today's, high and low prices are red when above yesterday's close and green
                // otherwise, equality included.
                if (Convert.ToDouble(StockInFo.StockTodayPrice) > Convert.ToDouble(StockInFo.StockYesterdayPrice))
                {
                    stockPage.stockTodayPrice.Foreground = Brushes.Red;
                }
                else
                {
                    stockPage.stockTodayPrice.Foreground = Brushes.Green;
                }

                if (Convert.ToDouble(StockInFo.StockMaxPrice) > Convert.ToDouble(StockInFo.StockYesterdayPrice))
                {
                    stockPage.stockMaxPrice.Foreground = Brushes.Red;
                }
                else
                {
                    stockPage.stockMaxPrice.Foreground = Brushes.Green;
                }

                if (Convert.ToDouble(StockInFo.StockMinPrice) > Convert.ToDouble(StockInFo.StockYesterdayPrice))
                {
                    stockPage.stockMinPrice.Foreground = Brushes.Red;
                }
                else
                {
                    stockPage.stockMinPrice.Foreground = Brushes.Green;
                }

                string stockDescription = string.Empty;

                // The change decides arrow, main colour and sentence: positive shows the up arrow
                // in red, zero gives only the closing price, and negative shows the down arrow in
                // green and states the fall as positive numbers, so change -1.25 and range -2.1
                // are spoken as 下跌1.25元 and 跌幅百分之2.1.
                if (Convert.ToDouble(StockInFo.StockChangeValue) > 0)
                {
                    stockPage.stockStatusUp.Visibility = Visibility.Visible;
                    stockPage.stockNowPrice.Foreground = Brushes.Red;
                    stockPage.stockChange.Foreground = Brushes.Red;
                    stockDescription = StockInFo.StockName + StockInFo.StockDay + "收在" + StockInFo.StockNowPrice + "元，上涨" + StockInFo.StockChangeValue.ToString() + "元，涨幅百分之" + StockInFo.StockChangeRange.ToString();
                }
                else if (Convert.ToDouble(StockInFo.StockChangeValue) == 0)
                {
                    stockDescription = StockInFo.StockName + StockInFo.StockDay + "收在" + StockInFo.StockNowPrice + "元";
                }
                else
                {
                    stockPage.stockStatusDown.Visibility = Visibility.Visible;
                    stockPage.stockNowPrice.Foreground = Brushes.Green;
                    stockPage.stockChange.Foreground = Brushes.Green;
                    Double changePrice = 0 - Convert.ToDouble(StockInFo.StockChangeValue);
                    stockDescription = StockInFo.StockName + StockInFo.StockDay + "收在" + StockInFo.StockNowPrice + "元，下跌" + changePrice.ToString() + "元，跌幅百分之" +( 0 - Convert.ToDouble(StockInFo.StockChangeRange)).ToString();
                }

                    // Shows the stock panel and speaks the summary as a Pc tip through the engine
                    // view.
                    ShowWindow(WindowType.Stock);
                    engineView.PlayTip(stockDescription, ChatType.Pc, true, TipInfoType.Normal,
                        ChatShowType.DefaultView, true, true);
            }));
        }
        #endregion
    }
}
