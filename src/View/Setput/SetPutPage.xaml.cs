/*
 * Hosts the settings window as one shared instance: it builds the per-tab sub-page singletons,
 * routes tab clicks, the OK, Apply and Cancel buttons and the close icon to the shared ISetView,
 * and shows a save-result area that a timer collapses again. Each tab except the user tab has its
 * content loaded through setView only on its first click, tracked in SaveFlagList, and every click
 * then asks setView to show that tab. Apply saves just the tab named by saveFlag, while OK saves
 * all tabs. Closing is cancelled and turned into hiding, so the single instance is reused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Com.Milefen.Common;
using Com.Milefen.Main.ImplViewHandle;
using Com.Milefen.ViewHandle;
using Main.ImplViewHandle;
using System.Timers;
namespace Main.View.Setput
{
    /// <summary>
    /// SetPutPage.xaml 的交互逻辑
    /// </summary>
    public partial class SetPutPage : UserControl
    {
        private static object _lock = new object();//单例锁
        /// <summary>
        /// Set once by GetInstance and then returned to every caller; the private constructor keeps
        /// other code from making a second page.
        /// </summary>
        private static SetPutPage instance = null;
        private String UserName = string.Empty;
        private string SpeechName = string.Empty;
        /// <summary>
        /// The tab Apply saves; it starts as the user tab and is public, since nothing in this
        /// class writes it.
        /// </summary>
        public SetPageTabType saveFlag = SetPageTabType.UserSet;
        /// <summary>
        /// Tabs whose content setView has already loaded; a tab type enters at most once because
        /// each handler checks Contains first, so each load call runs once for the page's lifetime.
        /// </summary>
        public List<SetPageTabType> SaveFlagList = new List<SetPageTabType>();
        public string remindPage = string.Empty;

        private SpeechSetPage speechSetPage;
        private UserSetPage userSetPage;
        private WeiBoSetPage weiBoSetPage;
        private ApplySetPage applySetPage;
        private StartSetPage startSetPage;
        private SystemSetPage systemSetPage;
        private EngineView enginView;//声音设置回调
        private static ISetView setView = SetView.GetInstance();

        /// <summary>
        /// Idle after InitSaveResultTimer; once started, HiddenSaveReult collapses setSaveResult
        /// and stops the timer again.
        /// </summary>
        public Timer hiddenSaveResultTimer = new Timer();    //保存结果显示区域自动消失
        /// <summary>
        /// InitSaveResultTimer is called here rather than from a Loaded event, so the timer handler is
        /// attached exactly once for the single instance.
        /// </summary>
        private SetPutPage()
        {
            this.InitializeComponent();
            enginView = EngineView.GetInstance();
            UserName = Environment.UserName.ToString();
            initPage();
            InitSaveResultTimer();
        }

        public static SetPutPage GetInstance()
        {
            // The outer check skips the lock once the page exists; the inner check stops a second
            // construction when two threads both passed the outer check before the first finished.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                        instance = new SetPutPage();

                }
            }

            return instance;
        }

        /// <summary>
        /// Forces each sub-page singleton to be built when this page is built; SoftwareUpdatePage
        /// is not among them.
        /// </summary>
        private void initPage()
        {
            userSetPage = UserSetPage.GetInstance();
            speechSetPage = SpeechSetPage.GetInstance();
            weiBoSetPage = WeiBoSetPage.GetInstance();
            applySetPage = ApplySetPage.GetInstance();
            startSetPage = StartSetPage.GetInstance();
            systemSetPage = SystemSetPage.GetInstance();
        }

        /// <summary>
        /// With no SynchronizingObject set, System.Timers.Timer raises Elapsed on a worker thread,
        /// so the Stop and the change to the UI element are queued through
        /// Const.Patcher.BeginInvoke rather than done directly.
        /// </summary>
        private void HiddenSaveReult(object source, ElapsedEventArgs e)
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                hiddenSaveResultTimer.Stop();
                setSaveResult.Visibility = Visibility.Collapsed;
            }));
        }
        
        private void InitSaveResultTimer()
        {
            hiddenSaveResultTimer.Interval = 2000;      //隐藏保存结果的时间
            hiddenSaveResultTimer.Elapsed += new ElapsedEventHandler(HiddenSaveReult);
            // AutoReset is true, but the handler stops the timer on its first tick, so each start
            // collapses the result area once, about 2000 ms later.
            hiddenSaveResultTimer.AutoReset = true;
            // Setting Enabled starts the timer and Stop at once disables it, leaving the handler
            // attached but the timer idle.
            hiddenSaveResultTimer.Enabled = true;
            hiddenSaveResultTimer.Stop();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close and hiding instead keeps this one instance alive, so
            // GetInstance can hand it out and show it again.
            e.Cancel = true;
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The close icon does the same as Cancel: hide the window through SetView, collapse the
        /// button bar and set MainViewHandle.ISShowOrHiden to true.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetView.GetInstance().HiddenSetWindow();
            buttonBar.Visibility = Visibility.Collapsed;
            MainViewHandle.ISShowOrHiden = true;
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover swaps in the cancel image; the path is resolved as a relative URI, and
            // Image_MouseLeave puts back the normal image.
            imgClose.Source = new BitmapImage(new Uri(@"../../Images/history/history_cancle.png", UriKind.RelativeOrAbsolute));
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            imgClose.Source = new BitmapImage(new Uri(@"../../Images/history/history__06.png", UriKind.RelativeOrAbsolute));
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            setView.SaveAllSetInfo(false);

            //设置页面点击确定，关闭设置页面
            MainViewHandle.ISShowOrHiden = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            SetView.GetInstance().HiddenSetWindow();
            buttonBar.Visibility = Visibility.Collapsed;
            MainViewHandle.ISShowOrHiden = true;
        }

        /// <summary>
        /// 应用按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // Saves only the tab held in saveFlag, so which tab Apply affects depends on what
            // saveFlag was last set to, UserSet by default.
            setView.SavaSetInfo(saveFlag, false);
        }

        private void btnVoiceSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // First click on this tab records it and has setView load its content; clicking Voice
            // twice calls ShowVoiceSet once and ShowSetPage twice.
            if (!SaveFlagList.Contains(SetPageTabType.VoiceSet))
            {
                SaveFlagList.Add(SetPageTabType.VoiceSet);
                setView.ShowVoiceSet();
            }
            setView.ShowSetPage(SetPageTabType.VoiceSet);
        }

        /// <summary>
        /// The user tab has no first-load step and never enters SaveFlagList; it is only switched
        /// to.
        /// </summary>
        private void btnUserSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setView.ShowSetPage(SetPageTabType.UserSet);
        }

        private void btnAppSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!SaveFlagList.Contains(SetPageTabType.AppSet))
            {
                SaveFlagList.Add(SetPageTabType.AppSet);
                setView.showAppInfo();
            }
            setView.ShowSetPage(SetPageTabType.AppSet);
        }

        private void btnWeiBoSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!SaveFlagList.Contains(SetPageTabType.WeiBoSet))
            {
                SaveFlagList.Add(SetPageTabType.WeiBoSet);
                setView.ShowWeiboPage();
            }
            setView.ShowSetPage(SetPageTabType.WeiBoSet);
        }

        private void btnSofupdate_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.SaveFlagList.Contains(SetPageTabType.Update))
            {
                this.SaveFlagList.Add(SetPageTabType.Update);
                setView.ShowUpdatePage();
            }
            setView.ShowSetPage(SetPageTabType.Update);
        }

        private void btnStartSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!SaveFlagList.Contains(SetPageTabType.StartSet))
            {
                SaveFlagList.Add(SetPageTabType.StartSet);
                setView.ShowStartSet();
            }
            setView.ShowSetPage(SetPageTabType.StartSet);
        }

        private void btnSystemSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!SaveFlagList.Contains(SetPageTabType.SystemSet))
            {
                SaveFlagList.Add(SetPageTabType.SystemSet);
                setView.ShowSystemSet();
            }
            setView.ShowSetPage(SetPageTabType.SystemSet);
        }
    }
}
