/*
 * Drives a settings window. A single shared SetView fills each settings tab from stored config
 * objects, reads the tab controls back into lists or config objects, and hands every load and save
 * to an ISetController. Page references come from each page's own GetInstance, gathered in the
 * constructor and in Init, and most UI work is queued through Const.Patcher.BeginInvoke. Callers
 * take the instance from GetInstance, supply controllers through SetSetController and
 * SetWeiBoController, and call Init before showing or saving. ShowSetPage starts a fresh
 * SetPutPage.SaveFlagList, and SaveAllSetInfo later saves each tab on it, with the Weibo tab saved
 * last on a background thread.
 */
using Com.Milefen.Common;
using Com.Milefen.IController;
using Com.Milefen.ViewHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.Main.ImplViewHandle;
using Com.Milefen.Service.Interface;
using Com.Milefen.Service.Impl;
using System.Threading;
using Main.View.Setput;

namespace Main.ImplViewHandle
{
    /// <summary>
    /// Implements ISetView with a private constructor, so the only instance is the one GetInstance
    /// creates.
    /// </summary>
    public class SetView : ISetView
    {
        #region 控件对象
        /// <summary>
        /// 用户基本配置页
        /// </summary>
        private SetPage setPage;
        /// <summary>
        /// 提醒显示处理类对象
        /// </summary>
        private RemindViewHandle remindViewHandle;
        /// <summary>
        /// 微博操作主控制器
        /// </summary>
        private IWeiBoController weiBoController;
        /// <summary>
        /// 微博显示
        /// </summary>
        private WeiBoView weiboView;
        #endregion
        /// <summary>
        /// The constructor only queues the page lookups. Until Const.Patcher runs the delegate,
        /// weiboView, engineView, mainView, remindViewHandle, setPage and the two page properties
        /// stay null, so any method that uses them must run after it.
        /// </summary>
        private SetView()
        {
            Const.Patcher.BeginInvoke(new Action(
                       () =>
                       {
                           this.weiboView = WeiBoView.GetInstance();
                           this.SpeechSetPage = SpeechSetPage.GetInstance();
                           this.WeiBoSetPage = WeiBoSetPage.GetInstance();
                           this.engineView = EngineView.GetInstance();
                           this.mainView = MainView.GetInstance();
                           this.remindViewHandle = RemindViewHandle.GetInstance();
                           this.setPage = SetPage.GetInstance();

                       }
                   ));
        }

        /// <summary>
        /// _lock guards creation of instance in GetInstance.
        /// </summary>
        private static object _lock = new object();
        private static SetView instance;
        /// <summary>
        /// This static initializer calls WeiBoView.GetInstance when the SetView type is first
        /// initialized. It is separate from the instance field weiboView that the constructor
        /// fills.
        /// </summary>
        private static IWeiBoView weiBoView = WeiBoView.GetInstance();
        /// <summary>
        /// Double-checked creation. The outer null test skips the lock once instance exists, and
        /// the second test inside the lock stops two threads that both saw null from each
        /// constructing an instance.
        /// </summary>
        public static SetView GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new SetView();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// These helpers are created together with the singleton. userInfoManager supplies the
        /// stored UserInfo for ShowLocalSetPage, and iBrowserService supplies the detected browser
        /// when no choice is stored.
        /// </summary>
        private UserInfoManager userInfoManager = new UserInfoManager();

        private MicroBlogManager microBlogManager = new MicroBlogManager();

        private IBrowserService iBrowserService = new BrowserService();

        private StartSetPage startSetPage;

        private SystemSetPage systemSetPage;

     

        /// <summary>
        /// This field is set only through SetSetController. Every show and save path below calls
        /// through it, so it must be assigned before Init's queued delegate runs.
        /// </summary>
        private ISetController SetController;
        /// <summary>
        /// Used by SetStartSetHotKey to register hot keys; it is assigned in both the constructor
        /// and Init.
        /// </summary>
        public MainView mainView;
        /// <summary>
        /// Holds the selected voice as a DicTextToSpeech key. SetVoiceSetPageUI and
        /// SetSpeakUserName write it, and GetSpeakUserName returns it.
        /// </summary>
        public string speakUserName;

        #region UI
        /// <summary>
        /// Init fills these page properties; SpeechSetPage and WeiBoSetPage are also filled by the
        /// constructor. SetPutPage is the host page, and the methods below drive its tab buttons,
        /// content area, save-result label, saveFlag and SaveFlagList.
        /// </summary>
        private SetPutPage SetPutPage { get; set; }
        public WeiBoSetPage WeiBoSetPage { get; set; }
        public SpeechSetPage SpeechSetPage { get; set; }

        public UserSetPage userSetPage { get; set; }

        public ApplySetPage applySetPage { get; set; }

        public SoftwareUpdatePage softwareUpdatePage { get; set; }
        #endregion

        private EngineView engineView;

        /// <summary>
        /// Queues the lookup of the remaining pages and then opens the LocalSet tab through the
        /// controller. Because the work is queued, these fields are still null right after Init
        /// returns, and SetController must already be set when the delegate runs.
        /// </summary>
        public void Init()
        {
            Const.Patcher.BeginInvoke(new Action(
                    () =>
                    {
                        this.startSetPage = StartSetPage.GetInstance();
                        this.systemSetPage = SystemSetPage.GetInstance();
                        this.softwareUpdatePage = SoftwareUpdatePage.GetInstance();
                        this.mainView = MainView.GetInstance();
                        this.SetPutPage = SetPutPage.GetInstance();
                        this.WeiBoSetPage = WeiBoSetPage.GetInstance();
                        this.userSetPage = UserSetPage.GetInstance();
                        this.applySetPage = ApplySetPage.GetInstance();
                        this.ShowSetPage(SetPageTabType.LocalSet);
                    }
                ));
        }

        /// <summary>
        /// 保存设置页信息页完成提示定时器处理方法
        /// </summary>
        public void HiddenSaveResultTimer(ResultMessage<bool, string> resultMessage)
        {
            // Only a failed result does anything here: the message is shown in setSaveResult and
            // hiddenSaveResultTimer is started with an interval of 2000. A success leaves the
            // label as it is, and the callers collapse it themselves when they close the window.
            Const.Patcher.BeginInvoke(new Action(
               () =>
               {
                   if (!resultMessage.Result)
                   {
                       SetPutPage.setSaveResult.Text = resultMessage.Message;
                       SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Visible;
                       SetPutPage.hiddenSaveResultTimer.Interval = 2000;
                       SetPutPage.hiddenSaveResultTimer.Start();
                   }
               }));
        }

        /// <summary>
        /// 设置Setview类中的主要控制类对象   保存信息的控制器对象
        /// </summary>
        /// <param name="setController">传入的控制器对象</param>
        public void SetSetController(ISetController setController)
        {
            this.SetController = setController;
        }

        /// <summary>
        /// 设置Setview类中的主要控制类对象  微博的控制器对象
        /// </summary>
        /// <param name="weiboController">传入的控制器对象</param>
        public void SetWeiBoController(IWeiBoController weiboController)
        {
            // SetWeiboUIAfterSave uses this controller to read the current stay page and to log in
            // again, so it must be set before a Weibo save completes.
            this.weiBoController = weiboController;
        }

        #region 语音设置

        /// <summary>
        /// 显示语音设置页
        /// </summary>
        public void ShowVoiceSet()
        {
            SetController.ShowVoiceSet();
        }
        /// <summary>
        /// 获得发音人设置
        /// </summary>
        /// <returns></returns>
        public string GetSpeakUserName()
        {
            // Returns the cached key, not the combo's current selection; GetVoiceSetPageInfo reads
            // the selection instead.
            return speakUserName;
        }
        /// <summary>
        /// 设置语音设置页界面UI
        /// </summary>
        /// <param name="engineConfig"></param>
        public void SetVoiceSetPageUI(EngineConfig engineConfig)
        {
            // This method touches the controls directly rather than through Const.Patcher, so it
            // must be called on the thread that owns these pages.
            SetPutPage.gridLocalSet.Visibility = System.Windows.Visibility.Visible;
            SpeechSetPage.saveFlag = "voiceSetPage";
            // The combo is cleared before it is refilled, so repeated calls do not stack duplicate
            // entries. The combo holds the dictionary's values, while the config stores the
            // matching keys.
            SpeechSetPage.cmbPronunciationPerson.Items.Clear();
            foreach (string key in Const.DicTextToSpeech.Keys)
            {
                SpeechSetPage.cmbPronunciationPerson.Items.Add(Const.DicTextToSpeech[key]);
            }
            if (engineConfig.IsTip)
            {
                SpeechSetPage.rbtplayyes.IsChecked = true;
            }
            else
            {
                // Turning tips off also stops any chat audio that engineView is already playing.
                SpeechSetPage.rbtplayno.IsChecked = true;
                engineView.StopChatPlay();
            }

            if (engineConfig.IsWake)
            {
                SpeechSetPage.rbtwakeYes.IsChecked = true;
            }
            else
            {
                SpeechSetPage.rbtwakeNo.IsChecked = true;
            }

            // speakUserName is assigned before the combo text, so it keeps the new key even if the
            // lookup that follows fails. A PronunciationPerson that is not a key of
            // DicTextToSpeech makes the indexer throw KeyNotFoundException.
            this.speakUserName = engineConfig.PronunciationPerson;
            SpeechSetPage.cmbPronunciationPerson.Text = Const.DicTextToSpeech[engineConfig.PronunciationPerson];

        }

        /// <summary>
        /// 获取语音设置中的页面信息
        /// </summary>
        /// <returns></returns>
        public List<string> GetVoiceSetPageInfo()
        {
            // Builds a positional list of tip flag, voice key and wake flag, with the flags as the
            // strings "true" or "false". Example: tips on, the second voice selected and wake off
            // give ["true", key2, "false"].
            List<string> returnList = new List<string>();
            if (SpeechSetPage.rbtplayyes.IsChecked == true && SpeechSetPage.rbtplayyes.IsChecked != null)
            {
                returnList.Add("true");
            }
            else
            {
                returnList.Add("false");
            }
            foreach (string key in Const.DicTextToSpeech.Keys)
            {
                // The cast turns this into a reference comparison. It matches because the combo
                // items are the same string instances that SetVoiceSetPageUI took from
                // DicTextToSpeech. If nothing matches, no key is added and the wake flag moves up
                // to index 1.
                if ((object)Const.DicTextToSpeech[key] == SpeechSetPage.cmbPronunciationPerson.SelectedValue)
                {
                    returnList.Add(key);
                    break;
                }
            }

            if (SpeechSetPage.rbtwakeYes.IsChecked == true && SpeechSetPage.rbtwakeYes.IsChecked != null)
            {
                returnList.Add("true");
                MainView.GetInstance();
            }
            else
            {
                returnList.Add("false");
            }
            return returnList;

        }
        /// <summary>
        /// 保存数之后 对语言设置页界面进行设置
        /// </summary>
        /// <param name="resultMessage">输出消息</param>
        public void SetVoiceSetUIAfterSave(ResultMessage<bool, string> resultMessage, bool isClose)
        {
            // Only a success together with isClose collapses the label and hides the window. A
            // failure is shown by HiddenSaveResultTimer, and the window stays open.
            Const.Patcher.BeginInvoke(
                (Action)(
                () =>
                {
                    HiddenSaveResultTimer(resultMessage);
                    if (resultMessage.Result == true)
                    {
                        if (isClose)
                        {
                            SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                            HiddenSetWindow();
                        }
                    }
                }));
            // These two calls run immediately on the calling thread, before the queued delegate,
            // whatever the save result. They clear the previous chat and stop playback.
            engineView.EmptyPreChat();
            engineView.StopChatPlay();
        }

        /// <summary>
        /// 保存设置页的语音设置页信息
        /// </summary>
        /// <param name="IsClose">保存完成后是否关闭设置页</param>
        private void SaveVoiceSetInfo(bool IsClose)
        {
            // This method is private and is reached only from SavaSetInfo and SaveAllSetInfo.
            SetController.SaveVoiceSetInfo(IsClose);
        }

        public void SetSpeakUserName(string speakUserName)
        {
            this.speakUserName = speakUserName;
        }
        #endregion

        /// <summary>
        /// 隐藏设置窗口（SetPutPage 的宿主）
        /// </summary>
        public void HiddenSetWindow()
        {
            // Hides the window returned by SetPutWindow.GetInstance instead of closing it.
            Const.Patcher.BeginInvoke(new Action(() => SetPutWindow.GetInstance().Hide()));
        }

        /// <summary>
        /// 显示设置窗口（SetPutPage 的宿主）
        /// </summary>
        public void ShowSetWindow()
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                SetPutWindow setPutWindow = SetPutWindow.GetInstance();
                setPutWindow.Show();
                // Calling Activate after Show brings an already open window to the front and gives
                // it focus.
                setPutWindow.Activate();
            }));
        }

        #region 本地设置
        /// <summary>
        /// 保存本地设置
        /// </summary>
        public void SaveLocalSet(bool IsClose)
        {
            SetController.SaveLocalSet(IsClose);
        }

        /// <summary>
        /// 取得本地设置页数据
        /// </summary>
        public List<string> GetLocalSetPageData()
        {
            // Returns four entries in a fixed order: user name, music path, video path and image
            // path, each trimmed. A field still showing a placeholder written by SetLocalSetPageUI
            // comes back as "". Example: "请选择音乐文件路径" becomes "". The strings in the two methods
            // must stay identical for this to work.
            List<string> localPageData = new List<string>();
            string txtLocalMusic = userSetPage.txtLocalMusic.Text.Trim();
            string txtLocalVideo = userSetPage.txtVideoMemo.Text.Trim();
            string txtLocalImage = userSetPage.txtImageMemo.Text.Trim();
            if (txtLocalMusic.Equals("请选择音乐文件路径"))
            {
                txtLocalMusic = string.Empty;
            }
            if (txtLocalVideo.Equals("请选择视频文件路径"))
            {
                txtLocalVideo = string.Empty;
            }
            if (txtLocalImage.Equals("请选择图片文件路径"))
            {
                txtLocalImage = string.Empty;
            }
            localPageData.Add(userSetPage.txtUserName.Text.Trim());
            localPageData.Add(txtLocalMusic);
            localPageData.Add(txtLocalVideo);
            localPageData.Add(txtLocalImage);
            return localPageData;
        }

        /// <summary>
        /// 显示本地设置
        /// </summary>
        public void ShowLocalSetPage()
        {
            // Stored values are written to the page only when a UserInfo row exists; the
            // controller call runs either way.
            UserInfo userInfo = userInfoManager.Select();
            if (userInfo != null)
            {
                SetLocalSetPageUI(userInfo);
            }
            this.SetController.ShowLocalSetPage();
        }
        public void Speack()
        {
            // Speaks whatever name is currently typed in the box, even if it has not been saved.
            string userName = userSetPage.txtUserName.Text.Trim();
            this.engineView.Speak(userName);
        }

        /// <summary>
        /// 赋值各个设置界面UI
        /// </summary>
        /// <param name="userInfo">封装本地设置参数的bean</param>
        public void SetLocalSetPageUI(UserInfo userInfo)
        {
            // Touches the controls directly, so it must be called on the UI thread. It also
            // records LocalSet as SetPutPage's current saveFlag.
            SetPutPage.gridLocalSet.Visibility = System.Windows.Visibility.Visible;
            SetPutPage.saveFlag = SetPageTabType.LocalSet;
            userSetPage.txtUserName.Text = userInfo.UserName.ToString();

            // An empty path shows gray placeholder text (ARGB 255, 204, 204, 204) instead of a
            // path. GetLocalSetPageData relies on these exact strings to read such a field back as
            // empty.
            if (String.IsNullOrEmpty(userInfo.MusicPath.ToString()))
            {
                userSetPage.txtLocalMusic.Text = "请选择音乐文件路径";
                userSetPage.txtLocalMusic.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 204, 204, 204));
            }
            else
            {
                userSetPage.txtLocalMusic.Text = userInfo.MusicPath.ToString();
            }

            if (string.IsNullOrEmpty(userInfo.VideoPath.ToString()))
            {
                userSetPage.txtVideoMemo.Text = "请选择视频文件路径";
                userSetPage.txtVideoMemo.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 204, 204, 204));
            }
            else
            {
                userSetPage.txtVideoMemo.Text = userInfo.VideoPath.ToString();
            }

            // The image text box takes its value from UserInfo.PushDateFlag.
            if (string.IsNullOrEmpty(userInfo.PushDateFlag.ToString()))
            {
                userSetPage.txtImageMemo.Text = "请选择图片文件路径";
                userSetPage.txtImageMemo.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 204, 204, 204));
            }
            else
            {
                userSetPage.txtImageMemo.Text = userInfo.PushDateFlag.ToString();
            }
            userSetPage.labelID.Content = userInfo.ID.ToString();
        }
        #endregion
        #region 微博设置

        /// <summary>
        /// 展示微博页
        /// </summary>
        public void ShowWeiboPage()
        {
            SetController.ShowWeiboPage();
        }
        public void ShowWeiboSet()
        {
            // Does the same as ShowWeiboPage, but queued through Const.Patcher.
            Const.Patcher.BeginInvoke(new Action(
                               () =>
                               {
                                   this.ShowWeiboPage();
                               }
                           ));
        }

        /// <summary>
        /// 保存微博信息后处理界面
        /// </summary>
        /// <param name="resultMessage">保存消息</param>
        public void SetWeiboUIAfterSave(ResultMessage<bool, string> resultMessage, bool IsClose)
        {
            // On success it first logs in again, unless the Weibo controller is on the login page
            // or the login-fail page. It then closes the window when IsClose is set, and puts the
            // placeholder back if the account box was left empty. On failure only the message is
            // shown.
            Const.Patcher.BeginInvoke(new Action(
                               () =>
                               {
                                   if (resultMessage.Result == true)
                                   {
                                       PageType pageType = weiBoController.GetStayPage();
                                       if (pageType != PageType.LoginFailPage && pageType != PageType.LoginPage)
                                       {
                                           //登录微博
                                           weiBoController.Login();
                                       }
                                       HiddenSaveResultTimer(resultMessage);
                                       // This inner check repeats the outer one, so IsClose alone
                                       // decides whether the window closes here.
                                       if (resultMessage.Result == true)
                                       {
                                           if (IsClose)
                                           {
                                               SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                                               HiddenSetWindow();
                                           }
                                       }
                                       // An account box left empty after a successful save gets
                                       // the gray placeholder, and the clear button is hidden.
                                       if (WeiBoSetPage.txtMicroBlogAccount.Text == string.Empty)
                                       {
                                           WeiboBtnClear();
                                       }
                                   }
                                   else
                                   {
                                       HiddenSaveResultTimer(resultMessage);
                                   }
                               }
                           ));
        }
        /// <summary>
        /// 设置微博页的Weibo界面
        /// </summary>
        /// <param name="microBlogInfo">封装微博参数的bean</param>
        public void SetWeiboPageUI(MicroBlog microBlogInfo)
        {
            // The clear button is shown first, and WeiboBtnClear hides it again when no account is
            // stored. A stored account is drawn in black to replace the placeholder's gray, and
            // the password box is filled in both cases.
            SetPutPage.gridLocalSet.Visibility = System.Windows.Visibility.Visible;
            WeiBoSetPage.btnClear.Visibility = System.Windows.Visibility.Visible;
            WeiBoSetPage.saveFlag = "weiboPage";
            if (string.IsNullOrEmpty(microBlogInfo.Account))
            {
                WeiboBtnClear();
            }
            else
            {
                WeiBoSetPage.txtMicroBlogAccount.Text = microBlogInfo.Account;
                WeiBoSetPage.txtMicroBlogAccount.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 0, 0));
            }
            WeiBoSetPage.pwdMicroBlogPwd.Password = microBlogInfo.Pwd;
        }

        /// <summary>
        /// Holds the most recent save thread; each SaveWeibo call replaces it with a new one.
        /// </summary>
        private Thread weiboSaveThread;
        /// <summary>
        /// 保存微博信息
        /// </summary>
        public void SaveWeibo(bool IsClose)
        {
            List<string> weiboAccountPwd = this.GetWeiboAccountPwd();
            MicroBlog microBlog = new MicroBlog();
            microBlog.Account = weiboAccountPwd[0].ToString();
            microBlog.Pwd = weiboAccountPwd[1].ToString();
            // Nothing is saved when both fields are blank. The placeholder test comes after this
            // check, so a box still showing the placeholder with an empty password passes here.
            // "邮箱/会员帐号/手机号" is unchanged by ToLower, matches the placeholder, and is saved as an
            // empty account.
            if (string.IsNullOrEmpty(microBlog.Account.Trim()) && string.IsNullOrEmpty(microBlog.Pwd.Trim()))
            {
                return;
            }
            microBlog.IsDelete = false;
            microBlog.IsDefault = true;
            microBlog.AccessKey = string.Empty;
            microBlog.AccessSecret = string.Empty;
            microBlog.WeiBoType = "sina";
            if (microBlog.Account.Equals("邮箱/会员帐号/手机号"))
            {
                microBlog.Account = string.Empty;
            }
            // The controller save runs on its own background thread, so this method returns before
            // the save finishes, and the thread does not keep the process alive at exit. UI work
            // that follows has to go back through Const.Patcher, as SetWeiboUIAfterSave does.
            weiboSaveThread = new Thread(new ThreadStart(() =>
            {
                SetController.SaveWeibo(microBlog, IsClose);
            }));
            weiboSaveThread.IsBackground = true;
            weiboSaveThread.Start();
        }

        private List<string> GetWeiboAccountPwd()
        {
            return new List<string>() { WeiBoSetPage.txtMicroBlogAccount.Text.Trim().ToLower(), WeiBoSetPage.pwdMicroBlogPwd.Password.Trim() };
        }

        private void WeiboBtnClear()
        {

            // Restores the gray placeholder that SaveWeibo later turns back into an empty account,
            // and hides the clear button.
            WeiBoSetPage.txtMicroBlogAccount.Text = "邮箱/会员帐号/手机号";
            WeiBoSetPage.txtMicroBlogAccount.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 204, 204, 204));
            WeiBoSetPage.btnClear.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void RemoveSinaWeiBo()
        {
            SetController.RemoveAccountInfo();
        }

        #endregion

        #region 软件升级设置
        /// <summary>
        /// 保存是否在线更新
        /// </summary>
        public void SaveUpdateInfo(bool IsClose)
        {
            this.SetController.SaveOnlineUpdate(IsClose);
        }
        /// <summary>
        /// 获取在线更细信息
        /// </summary>
        /// <returns></returns>
        public string GetOnlineUpdateInfo()
        {
            // Returns "1" (update online) whenever RbtNoupdate is not checked and "0" when it is
            // checked; ShowUpdatePage reads the same codes back. IsChecked.Value throws
            // InvalidOperationException if the radio button's state is null.
            if (softwareUpdatePage.RbtNoupdate.IsChecked.Value == false)
            {
                return "1";
            }
            else
            {
                return "0";
            }
        }
        /// <summary>
        /// 显示是否在线升级
        /// </summary>
        public void ShowUpdatePage()
        {
            // Any value other than "1", including null, selects the no-update button.
            if (this.SetController.GetUpdate() == "1")
            {
                softwareUpdatePage.RbtUpdate.IsChecked = true;
            }
            else
            {
                softwareUpdatePage.RbtNoupdate.IsChecked = true;
            }
        }
        #endregion

        #region 应用程序设置
        /// <summary>
        /// 保存应用程序设置界面
        /// </summary>
        public void SaveAppInfo(bool IsClose)
        {
            // Starts from a success result. A combo with no selection is skipped, and any
            // exception from the two saves is logged and turns the result into a failure. The
            // outcome goes through SetSaveLocalSetUI, so closing also resets the tab highlight to
            // LocalSet.
            ResultMessage<bool, string> resultMessage = new ResultMessage<bool, string>(true, "保存成功");
            try
            {
                //保存浏览器
                if (applySetPage.ComboBox_browser.SelectedValue != null)
                {
                    // SelectedValue is the ExeENName, because ShowAppBrowserInfo set
                    // SelectedValuePath to that property.
                    this.SaveAppBrowserInfo(applySetPage.ComboBox_browser.SelectedValue.ToString());
                }

                //保存杀毒软件
                if (applySetPage.ComboBox_Antivirus.SelectedValue != null)
                {
                    this.SaveAppAntivirusInfo(applySetPage.ComboBox_Antivirus.SelectedValue.ToString());
                }

            }
            catch (Exception ex)
            {
                Log.Error("保存默认程序出错，" + ex.Message);
                resultMessage = new ResultMessage<bool, string>(false, "保存失败");
            }
            this.SetSaveLocalSetUI(resultMessage, IsClose);
        }
        /// <summary>
        /// 显示默认程序信息
        /// </summary>
        public void showAppInfo()
        {
            //显示浏览器
            this.ShowAppBrowserInfo();
            //显示杀毒软件
            this.ShowAppAntivirusInfo();
        }
        /// <summary>
        /// 根据应用程序英文名显示中文名
        /// </summary>
        /// <param name="enStr"></param>
        /// <returns></returns>
        private string GetAppCHNameByEnName(string enStr, List<Com.Milefen.Common.Model.AppModel> browserList)
        {
            // The first list entry whose ExeENName equals the trimmed input wins. Example: for an
            // entry { ExeENName "abc", ExeCHName "" } and the input "abc ", the names match after
            // Trim, the Chinese name is empty, and the untrimmed "abc " is returned. When nothing
            // matches, the input is also returned unchanged.
            foreach (Com.Milefen.Common.Model.AppModel item in browserList)
            {
                if (item.ExeENName == enStr.Trim())
                {
                    return string.IsNullOrEmpty(item.ExeCHName) ? enStr : item.ExeCHName;
                }
            }

            return enStr;
        }
        /// <summary>
        /// 保存应用程序浏览器设置界面
        /// </summary>
        public void SaveAppIeBrowserInfo()
        {
            // Fetches the current browser list and hands it to the controller; no browser name is
            // passed on this path.
            List<Com.Milefen.Common.Model.AppModel> browserList = this.SetController.GetAppBrowserList();
            this.SetController.SaveAppIeBrowserInfo(browserList);
        }
        /// <summary>
        /// 保存应用程序浏览器设置界面
        /// </summary>
        public void SaveAppBrowserInfo(string browserName)
        {
            // The list is fetched again at save time and passed along with the chosen English
            // name.
            List<Com.Milefen.Common.Model.AppModel> browserList = this.SetController.GetAppBrowserList();
            this.SetController.SaveAppBrowserInfo(browserList, browserName);
        }

        /// <summary>
        /// 加载应用程序浏览器设置界面
        /// </summary>
        private void ShowAppBrowserInfo()
        {
            // When no browsers are listed, the stored choice is deleted and the combo is swapped
            // for the text box. The method then returns without touching the combo's items.
            string defaultName = null;
            List<Com.Milefen.Common.Model.AppModel> browserList = this.SetController.GetAppBrowserList();
            Com.Milefen.Common.Model.AppModel browserInfo = this.SetController.SearchAppBrowserInfo();
            if (browserList.Count <= 0)
            {
                this.SetController.DeletesAppBrowserInfo();
                applySetPage.ComboBox_browser.Visibility = System.Windows.Visibility.Collapsed;
                applySetPage.TxtBox_browser.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            else
            {
                // A stored non-empty name is used directly. If it is not in browserList,
                // GetAppCHNameByEnName returns it unchanged as the combo text.
                if (browserInfo != null && browserInfo.ExeENName != "" && browserInfo.ExeENName != null)
                {
                    defaultName = browserInfo.ExeENName;
                }
                else
                {
                    // With no stored choice, the detected browser's ExeENName becomes the default
                    // and is saved at once, so the next display finds a stored value.
                    defaultName = iBrowserService.GetBrowserType().ExeENName;
                    this.SetController.SaveAppBrowserInfo(browserList, defaultName);
                }
            }
            defaultName = GetAppCHNameByEnName(defaultName, browserList);

            // Setting ItemsSource to null first forces a rebind even if the controller returns the
            // same list object. Items display ExeCHName and yield ExeENName as SelectedValue, and
            // Text receives the display name so that it matches the shown member.
            applySetPage.ComboBox_browser.ItemsSource = null;
            applySetPage.ComboBox_browser.ItemsSource = browserList;
            applySetPage.ComboBox_browser.DisplayMemberPath = "ExeCHName";
            applySetPage.ComboBox_browser.SelectedValuePath = "ExeENName";
            applySetPage.ComboBox_browser.Text = defaultName;
        }
        /// <summary>
        /// 保存应用程序杀毒软件设置界面
        /// </summary>
        public void SaveAppAntivirusInfo(string antivirusName)
        {
            List<Com.Milefen.Common.Model.AppModel> antivirusList = this.SetController.GetAppAntivirusList();
            this.SetController.SaveAppAntivirusInfo(antivirusList, antivirusName);
        }

        /// <summary>
        /// 加载应用程序杀毒软件设置界面
        /// </summary>
        private void ShowAppAntivirusInfo()
        {
            try
            {
                string defaultName = null;
                // Follows the same flow as ShowAppBrowserInfo, but the whole body is wrapped so
                // that any failure is only logged and the combo is left as it was.
                List<Com.Milefen.Common.Model.AppModel> antivirusList = this.SetController.GetAppAntivirusList();
                Com.Milefen.Common.Model.AppModel antivirusInfo = this.SetController.SearchAppAntivirusInfo();
                if (antivirusList.Count <= 0)
                {
                    this.SetController.DeletesAppAntivirusInfo();
                    applySetPage.ComboBox_Antivirus.Visibility = System.Windows.Visibility.Collapsed;
                    applySetPage.TxtBox_Antivirus.Visibility = System.Windows.Visibility.Visible;
                    return;
                }
                else
                {
                    if (antivirusInfo != null && antivirusInfo.ExeENName != "" && antivirusInfo.ExeENName != null)
                    {
                        defaultName = antivirusInfo.ExeENName;
                        // A stored name that is no longer in the list is replaced by the first
                        // entry, which is saved at once. When no name is stored, the first entry
                        // is also used and saved. Example: a stored "x" with entries [a, b]
                        // selects and stores a.
                        if (antivirusList.Where(item => item.ExeENName == defaultName).FirstOrDefault() == null)
                        {
                            defaultName = antivirusList[0].ExeENName;
                            this.SetController.SaveAppAntivirusInfo(antivirusList, defaultName);
                        }
                    }
                    else
                    {
                        defaultName = antivirusList[0].ExeENName;
                        this.SetController.SaveAppAntivirusInfo(antivirusList, defaultName);
                    }
                }
                //根据英文名获取中文名
                defaultName = GetAppCHNameByEnName(defaultName, antivirusList);

                applySetPage.ComboBox_Antivirus.ItemsSource = null;
                applySetPage.ComboBox_Antivirus.ItemsSource = antivirusList;
                applySetPage.ComboBox_Antivirus.DisplayMemberPath = "ExeCHName";
                applySetPage.ComboBox_Antivirus.SelectedValuePath = "ExeENName";
                applySetPage.ComboBox_Antivirus.Text = defaultName;
            }
            catch (Exception ex)
            {
                Log.Error("显示默认杀毒软件程序配置页信息出错：" + ex.Message);
            }
        }
        #endregion
        #region 启动设置
        /// <summary>
        /// 显示启动设置
        /// </summary>
        public void ShowStartSet()
        {
            SetController.ShowStartSet();

        }

        /// <summary>
        /// Rebuilds the fixed choices of the three combos on each call; clearing them first
        /// prevents duplicates.
        /// </summary>
        public void SetStartSetPageUI(EngineConfig engineConfig)
        {
            SetPutPage.gridLocalSet.Visibility = System.Windows.Visibility.Visible;
            startSetPage.cmbActiveSentence.Items.Clear();
            startSetPage.cmbActiveKey.Items.Clear();
            startSetPage.cmbSMSKey.Items.Clear();
            startSetPage.cmbActiveSentence.Items.Add("你好,小睿");
            startSetPage.cmbActiveKey.Items.Add("F1");

            startSetPage.cmbActiveKey.Items.Add("F2");
            startSetPage.cmbActiveKey.Items.Add("Ctrl+F1");
            startSetPage.cmbSMSKey.Items.Add("F3");
            startSetPage.cmbSMSKey.Items.Add("F4");
            startSetPage.cmbSMSKey.Items.Add("Ctrl+F3");
            // A null config, or an empty field in it, falls back to "你好,小睿", F1 and F3. The radio
            // buttons are set only when a config exists.
            if (engineConfig != null)
            {
                // IsWakeNewMode true checks rbtHide; GetStartSetPageInfo maps rbtHide back to
                // IsWakeNewMode.
                if (engineConfig.IsWakeNewMode)
                {
                    startSetPage.rbtHide.IsChecked = true;
                }
                else
                {
                    startSetPage.rbtShow.IsChecked = true;
                }
                if (!string.IsNullOrEmpty(engineConfig.StartWake))
                {
                    startSetPage.cmbActiveSentence.Text = engineConfig.StartWake;
                }
                else
                {
                    startSetPage.cmbActiveSentence.Text = "你好,小睿";
                }
                if (!string.IsNullOrEmpty(engineConfig.StartRec))
                {
                    startSetPage.cmbActiveKey.Text = engineConfig.StartRec;
                }
                else
                {
                    startSetPage.cmbActiveKey.Text = "F1";
                }
                if (!string.IsNullOrEmpty(engineConfig.StartSMS))
                {
                    startSetPage.cmbSMSKey.Text = engineConfig.StartSMS;
                }
                else
                {
                    startSetPage.cmbSMSKey.Text = "F3";
                }
            }
            else
            {
                startSetPage.cmbActiveSentence.Text = "你好,小睿";
                startSetPage.cmbActiveKey.Text = "F1";
                startSetPage.cmbSMSKey.Text = "F3";
            }
        }

        /// <summary>
        /// 获取startSetpage中的页面信息
        /// </summary>
        /// <returns></returns>
        public EngineConfig GetStartSetPageInfo()
        {
            EngineConfig engineConfig = new EngineConfig();

            // Text also holds a stored value that the lists lack (the slide-in page saves
            // "你好，小睿" and F5). Empty values leave the matching property at its default, and the
            // returned object carries only the start settings.
            string activeSentence = startSetPage.cmbActiveSentence.Text;
            string activeKey = startSetPage.cmbActiveKey.Text;
            string smsKey = startSetPage.cmbSMSKey.Text;
            // If rbtHide's IsChecked is null or false, the result is false.
            bool isWakeNewMode = false;
            if (startSetPage.rbtHide.IsChecked == true)
            {
                isWakeNewMode = true;
            }
            if (!string.IsNullOrEmpty(activeSentence))
            {
                engineConfig.StartWake = activeSentence;
            }
            if (!string.IsNullOrEmpty(activeKey))
            {
                engineConfig.StartRec = activeKey;
            }
            if (!string.IsNullOrEmpty(smsKey))
            {
                engineConfig.StartSMS = smsKey;
            }
            engineConfig.IsWakeNewMode = isWakeNewMode;
            return engineConfig;
        }
        private void SaveStartSetInfo(bool isClose)
        {
            this.SetController.SaveStartSetInfo(isClose);
        }

        /// <summary>
        /// Follows the same close rule as the other after-save methods: only a success together
        /// with isClose hides the window.
        /// </summary>
        public void SetStartSetUIAfterSave(ResultMessage<bool, string> resultMessage, bool isClose)
        {
            Const.Patcher.BeginInvoke(
                (Action)(
                () =>
                {
                    HiddenSaveResultTimer(resultMessage);
                    if (resultMessage.Result == true)
                    {
                        if (isClose)
                        {
                            SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                            HiddenSetWindow();

                        }
                    }
                }));
        }

        /// <summary>
        /// 设置启动热键
        /// </summary>
        public string SetStartSetHotKey(List<string> keyIDs)
        {
            // Expects exactly four entries: entries 2 and 3 are passed as the first two arguments,
            // and entries 0 and 1 as the array. Any other count, or null, registers nothing.
            // 新热键注册不上（已恢复原来的）时返回原因
            if (keyIDs != null && keyIDs.Count == 4 && !mainView.RegisterHotKey(keyIDs[2], keyIDs[3], new string[] { keyIDs[0], keyIDs[1] }))
            {
                return "热键被占用";
            }
            // null is returned both when registration succeeds and when nothing was attempted, so
            // callers get a message only for a failed registration.
            return null;
        }
        #endregion
        #region 系统设置
        /// <summary>
        /// 展示系统设置页
        /// </summary>
        public void ShowSystemSet()
        {
            SetController.ShowSystemSet();
        }

        /// <summary>
        /// CloseMode 0 is shown as hide, which matches GetSystemSetPageInfo writing 0 when neither
        /// button is checked. Any other unknown value leaves both buttons untouched, and a null
        /// userInfo changes nothing.
        /// </summary>
        public void SetSystemSetPageUI(UserInfo userInfo)
        {
            if (userInfo != null)
            {
                if (userInfo.CloseMode == (int)EnumClass.MinWinExitContral.hide || userInfo.CloseMode == 0)
                {
                    systemSetPage.rbtHide.IsChecked = true;
                }
                else if (userInfo.CloseMode == (int)EnumClass.MinWinExitContral.exit)
                {
                    systemSetPage.rbtExit.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 获取systempage中的页面信息
        /// </summary>
        /// <returns></returns>
        public UserInfo GetSystemSetPageInfo()
        {
            // Returns a new UserInfo in which only CloseMode is set; its other properties keep
            // whatever defaults UserInfo gives them.
            UserInfo userInfo = new UserInfo();
            if (systemSetPage.rbtHide.IsChecked == true)
            {
                userInfo.CloseMode = (int)EnumClass.MinWinExitContral.hide;
            }
            else if (systemSetPage.rbtExit.IsChecked == true)
            {
                userInfo.CloseMode = (int)EnumClass.MinWinExitContral.exit;
            }
            else
            {
                userInfo.CloseMode = 0;
            }
            return userInfo;
        }

        private void SaveSystemSetInfo(bool isClose)
        {
            this.SetController.SaveSystemSetInfo(isClose);
        }

        public void SetSystemSetUIAfterSave(ResultMessage<bool, string> resultMessage, bool isClose)
        {
            Const.Patcher.BeginInvoke(
                (Action)(
                () =>
                {
                    HiddenSaveResultTimer(resultMessage);
                    if (resultMessage.Result == true)
                    {
                        if (isClose)
                        {
                            SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                            HiddenSetWindow();
                        }
                    }

                }));
        }
        #endregion

        /// <summary>
        /// 保存之后设置
        /// </summary>
        /// <param name="resultMessage"></param>
        /// <param name="IsClose"></param>
        public void SetSaveLocalSetUI(ResultMessage<bool, string> resultMessage, bool IsClose)
        {
            // Unlike the speech, start and system variants, a close here also resets the tab
            // highlight to LocalSet. SaveAppInfo also reports through this method.
            Const.Patcher.BeginInvoke(new Action(
                               () =>
                               {
                                   HiddenSaveResultTimer(resultMessage);
                                   if (resultMessage.Result == true)
                                   {
                                       if (IsClose)
                                       {
                                           SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                                           SetPageTabStyle(SetPageTabType.LocalSet);
                                           HiddenSetWindow();
                                       }
                                   }
                               }
                           ));

        }

        #region 展示设置

        /// <summary>
        /// 显示设置界面 默认情况下显示本地设置界面
        /// </summary>
        public void ShowSetPage()
        {
            // Opening sequence: show and activate the window, reset the controller's save-result
            // flag to true, start an empty SaveFlagList, switch to the LocalSet tab, load the
            // local data, and record LocalSet. Because the list is rebuilt on every opening,
            // SaveAllSetInfo saves only the tabs listed since the last call.
            Const.Patcher.BeginInvoke(new Action(
                    () =>
                    {
                        this.ShowSetWindow();
                        this.SetController.SetSaveResultFlag(true);
                        this.SetPutPage.SaveFlagList = new List<SetPageTabType>();
                        this.ShowSetPage(SetPageTabType.LocalSet);
                        this.ShowLocalSetPage();
                        // The Contains check keeps LocalSet from being listed twice if the calls
                        // above already added it; a duplicate entry would make SaveAllSetInfo save
                        // that tab twice.
                        if (!SetPutPage.SaveFlagList.Contains(SetPageTabType.LocalSet))
                        {
                            this.SetPutPage.SaveFlagList.Add(SetPageTabType.LocalSet);
                        }
                    }
                ));
        }

        /// <summary>
        /// 显示本地设置页
        /// </summary>
        public void ShowLocalSet()
        {
            Const.Patcher.BeginInvoke(new Action(
                    () =>
                    {

                    }
                ));
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="IsClose">保存成功是否关闭设置页面</param>
        public void SavaSetInfo(SetPageTabType saveFlag, bool IsClose)
        {
            // Saves only the given tab; a value outside these seven cases does nothing. The Weibo
            // case starts a background save and returns at once.
            switch (saveFlag)
            {
                case SetPageTabType.SpeechSet:
                    this.SaveVoiceSetInfo(IsClose);
                    break;

                case SetPageTabType.LocalSet:
                    this.SaveLocalSet(IsClose);
                    break;

                case SetPageTabType.WeiboSet:
                    this.SaveWeibo(IsClose);
                    break;

                case SetPageTabType.ApplySet:
                    this.SaveAppInfo(IsClose);
                    break;

                case SetPageTabType.StartSet:
                    this.SaveStartSetInfo(IsClose);
                    break;

                case SetPageTabType.SystemSet:
                    this.SaveSystemSetInfo(IsClose);
                    break;
                case SetPageTabType.SoftUpdate:
                    this.SaveUpdateInfo(IsClose);
                    break;
            }
        }

        /// <summary>
        /// 保存所有设置
        /// </summary>
        /// <param name="isClose"></param>
        public void SaveAllSetInfo(bool isClose)
        {
            Const.Patcher.BeginInvoke(new Action(
                    () =>
                    {
                        this.SetController.SetSaveResultFlag(true);
                        // Tabs are saved in list order, and each save also receives isClose.
                        // SaveAppInfo, for one, hides the window through SetSaveLocalSetUI as soon
                        // as its own save succeeds. WeiboSet has no case in this loop and is
                        // handled after it.
                        foreach (SetPageTabType saveFlag in SetPutPage.SaveFlagList)
                        {
                            switch (saveFlag)
                            {
                                case SetPageTabType.LocalSet:
                                    this.SaveLocalSet(isClose);
                                    break;
                                case SetPageTabType.SpeechSet:
                                    this.SaveVoiceSetInfo(isClose);
                                    break;
                                case SetPageTabType.ApplySet:
                                    this.SaveAppInfo(isClose);
                                    break;
                                case SetPageTabType.StartSet:
                                    this.SaveStartSetInfo(isClose);
                                    break;
                                case SetPageTabType.SystemSet:
                                    this.SaveSystemSetInfo(isClose);
                                    break;
                                case SetPageTabType.SoftUpdate:
                                    this.SaveUpdateInfo(isClose);
                                    break;
                            }
                        }
                        // Without a Weibo tab, the window closes here only if the controller's
                        // flag, reset to true above, still reports success after all the saves.
                        // With a Weibo tab, SaveWeibo runs last, and this method does not close
                        // the window, because that save finishes on another thread.
                        if (!this.SetPutPage.SaveFlagList.Contains(SetPageTabType.WeiboSet))
                        {
                            if (this.SetController.GetSaveResultFlag())
                            {
                                this.CloseSetWindow();
                            }
                        }
                        else
                        {
                            this.SaveWeibo(isClose);
                        }

                    }
                ));

        }
        /// <summary>
        /// 关闭设置界面
        /// </summary>
        public void CloseSetWindow()
        {
            // Collapses the save-result label and resets the tab highlight to LocalSet before
            // hiding, so a later opening shows neither the old message nor the old tab style.
            Const.Patcher.BeginInvoke(new Action(
                    () =>
                    {
                        this.SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                        SetPageTabStyle(SetPageTabType.LocalSet);
                        HiddenSetWindow();
                    }
                ));
        }
        /// <summary>
        /// 显示设置界面
        /// </summary>
        /// <param name="setPageTabType"></param>
        public void ShowSetPage(SetPageTabType setPageTabType)
        {
            SetController.ShowSetPage(setPageTabType);
        }

        /// <summary>
        /// 设置菜单背景
        /// </summary>
        /// <returns></returns>
        public System.Windows.Media.SolidColorBrush SetBackground()
        {
            // White, and a new brush is created on each call.
            System.Windows.Media.Color color = System.Windows.Media.Color.FromRgb(255, 255, 255);
            return new System.Windows.Media.SolidColorBrush(color);
        }

        /// <summary>
        /// 显示设置界面UI
        /// </summary>
        /// <param name="setPageTabType"></param>
        public void ShowSetPageUI(SetPageTabType setPageTabType)
        {
            // Highlights the tab button, records the tab in SetPutPage.saveFlag, and places that
            // page's shared instance in the content area. A value outside the seven cases leaves
            // the previous content showing.
            Const.Patcher.BeginInvoke(
                (Action)(
                () =>
                {
                    SetPageTabStyle(setPageTabType);
                    SetPutPage.saveFlag = setPageTabType;
                    switch (setPageTabType)
                    {
                        case SetPageTabType.SpeechSet:
                            SetPutPage.setPageContent.Content = SpeechSetPage.GetInstance();
                            break;

                        case SetPageTabType.LocalSet:
                            SetPutPage.setPageContent.Content = UserSetPage.GetInstance();
                            break;

                        case SetPageTabType.WeiboSet:
                            SetPutPage.setPageContent.Content = WeiBoSetPage.GetInstance();
                            break;

                        case SetPageTabType.ApplySet:
                            SetPutPage.setPageContent.Content = ApplySetPage.GetInstance();
                            break;

                        case SetPageTabType.StartSet:
                            SetPutPage.setPageContent.Content = StartSetPage.GetInstance();
                            break;

                        case SetPageTabType.SystemSet:
                            SetPutPage.setPageContent.Content = SystemSetPage.GetInstance();
                            break;

                        case SetPageTabType.SoftUpdate:
                            SetPutPage.setPageContent.Content = SoftwareUpdatePage.GetInstance();
                            break;
                    }
                }));
        }

        /// <summary>
        /// All seven tab buttons are cleared first so that only one stays highlighted. Each listed
        /// case also collapses the save-result label, so a message from one tab does not carry over
        /// to another. Every caller already runs it inside a Const.Patcher delegate.
        /// </summary>
        private void SetPageTabStyle(SetPageTabType setPageTabType)
        {
            this.SetPutPage.btnUserSet.Background = null;
            this.SetPutPage.btnVoiceSet.Background = null;
            this.SetPutPage.btnWeiBoSet.Background = null;
            this.SetPutPage.btnAppSet.Background = null;
            this.SetPutPage.btnStartSet.Background = null;
            this.SetPutPage.btnSystemSet.Background = null;
            this.SetPutPage.btnSofupdate.Background = null;

            switch (setPageTabType)
            {
                case SetPageTabType.SpeechSet:
                    this.SetPutPage.btnVoiceSet.Background = SetBackground();
                    this.SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case SetPageTabType.LocalSet:
                    this.SetPutPage.btnUserSet.Background = SetBackground();
                    this.SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case SetPageTabType.WeiboSet:
                    this.SetPutPage.btnWeiBoSet.Background = SetBackground();
                    this.SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case SetPageTabType.ApplySet:
                    this.SetPutPage.btnAppSet.Background = SetBackground();
                    this.SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case SetPageTabType.StartSet:
                    this.SetPutPage.btnStartSet.Background = SetBackground();
                    this.SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case SetPageTabType.SystemSet:
                    this.SetPutPage.btnSystemSet.Background = SetBackground();
                    this.SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case SetPageTabType.SoftUpdate:
                    this.SetPutPage.btnSofupdate.Background = SetBackground();
                    this.SetPutPage.setSaveResult.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
        }

        public void HiddenSetPutPage()
        {

            // Touches SetPutPage directly rather than queuing the change, so it must run on the
            // thread that owns the page.
            if (SetPutPage.Visibility == System.Windows.Visibility.Visible)
            {
                SetPutPage.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        public void ShowSetPutPage()
        {
            // 显示底部的确定、取消、应用栏（取消时被折叠）；窗口由ShowSetPage()打开，启动时Init也走到这里
            Const.Patcher.BeginInvoke(new Action(() => SetPutPage.buttonBar.Visibility = System.Windows.Visibility.Visible));
        }
        #endregion

        #region 控制层

        /// <summary>
        /// 保存用户自定义昵称
        /// </summary>
        /// <param name="userName">用户自定义昵称</param>
        public void SaveNameSet(string userName)
        {
            // Among the save methods in this region, only SaveResourceSet does UI work after
            // calling the controller; the others just forward their arguments.
            this.SetController.SaveNameSet(userName);
        }

        /// <summary>
        /// 保存是否唤醒
        /// </summary>
        /// <param name="isWakeUp">是否唤醒</param>
        public void SaveWakeUpByIsWake(bool isWakeUp)
        {
            this.SetController.SaveWakeUpByIsWake(isWakeUp);
        }

        /// <summary>
        /// 保存唤醒热键
        /// </summary>
        /// <param name="hotKey">唤醒热键</param>
        public ResultMessage<bool, string> SaveWakeUpByHotKey(string hotKey)
        {
            // The controller's ResultMessage is returned unchanged.
            return this.SetController.SaveWakeUpByHotKey(hotKey);
        }

        /// <summary>
        /// 保存唤醒词
        /// </summary>
        /// <param name="wakeUpName">唤醒词</param>
        public ResultMessage<bool, string> SaveWakeUpName(string wakeUpName)
        {
            return this.SetController.SaveWakeUpName(wakeUpName);
        }

        /// <summary>
        /// 保存语音设置
        /// </summary>
        /// <param name="voiceName">音色名</param>
        /// <param name="isTip">语音提示</param>
        public void SaveVoiceSet(string voiceName, bool isTip)
        {
            this.SetController.SaveVoiceSet(voiceName, isTip);
        }

        /// <summary>
        /// 保存资源信息
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="type">资源类型</param>
        public void SaveResourceSet(string path, ResourceType type)
        {
            // Tooltips are updated only after a successful save, so a failed save leaves the
            // previous path in the tooltip. Other ResourceType values change nothing. setPage is
            // filled by the constructor's queued delegate.
            ResultMessage<bool, string> resultMessage = this.SetController.SaveResourceSet(path, type);
            if (resultMessage.Result == true)
            {
                switch (type)
                {
                    case ResourceType.Music:
                        this.setPage.txtLocalMusic.ToolTip = path;
                        break;
                    case ResourceType.Video:
                        this.setPage.txtLocalVideo.ToolTip = path;
                        break;
                    case ResourceType.Application:
                        this.setPage.txtLocalApp.ToolTip = path;
                        break;
                }
            }
        }

        /// <summary>
        /// 保存系统设置
        /// </summary>
        /// <param name="closeMode">关闭方式</param>
        /// <param name="startModel">启动方式</param>
        public void SaveSystemSet(int closeMode, int startModel)
        {
            this.SetController.SaveSystemSet(closeMode, startModel);
        }

        /// <summary>
        /// 保存提醒设置
        /// </summary>
        /// <param name="reminderConfig"></param>
        public void SaveReminderConfig(Com.Milefen.ParamConfigHelper.DAL.ReminderConfig reminderConfig)
        {
            SetController.SaveReminderConfig(reminderConfig);
        }

        /// <summary>
        /// 显示配置界面
        /// </summary>
        /// <param name="type">配置类型</param>
        public void ShowSetDataUI(string type)
        {
            // Loads one area of setPage, chosen by name; an unknown name does nothing. Each case
            // reads fresh data from the controller. SelectEntity's result is cast to the type its
            // TableType implies, so a different returned type throws InvalidCastException.
            switch (type)
            {
                case "remindArea":
                    string count;
                    bool isBroadcast;
                    ReminderConfig reminderConfig = SetController.GetReminderConfig();
                    count = reminderConfig.broadcastTimes;
                    isBroadcast = reminderConfig.isBroadcast;
                    this.setPage.remindCount.Items.Clear();
                    this.setPage.remindCount.Items.Add("一次");
                    this.setPage.remindCount.Items.Add("两次");
                    // "1" and "2" map to the two items; any other stored count leaves the combo
                    // text as it was.
                    if (count == "1")
                    {
                        this.setPage.remindCount.Text = "一次";
                    }
                    else if (count == "2")
                    {
                        this.setPage.remindCount.Text = "两次";
                    }
                    // With broadcasting on, the on image is shown, isWakeSelectGrid is revealed,
                    // and today's reminders are loaded using DateTime.Now formatted as yyyy-MM-dd.
                    // With it off, the off image is shown and the grid is collapsed.
                    if (isBroadcast)
                    {
                        this.setPage.remindBroadcastImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Skin/defaultSkin/Set/on.png", UriKind.RelativeOrAbsolute));
                        this.setPage.isWakeSelectGrid.Visibility = System.Windows.Visibility.Visible;
                        System.Collections.Generic.List<RemindInfo> remindInfoList = remindViewHandle.GetSelectCalendarRemindList(DateTime.Now.ToString("yyyy-MM-dd"));
                        this.setPage.LoadRemindList(remindInfoList);
                    }
                    else
                    {
                        this.setPage.remindBroadcastImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Skin/defaultSkin/Set/off.png", UriKind.RelativeOrAbsolute));
                        this.setPage.isWakeSelectGrid.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    break;
                case "nameArea":
                    Com.Milefen.ParamConfigHelper.Model.UserInfo userinfo = (UserInfo)this.SetController.SelectEntity(TableType.userInfo);
                    this.setPage.nameTextBox.Text = userinfo.UserName;
                    break;
                case "wakeUpArea":
                    // Both flags on setPage are raised before the combos are refilled and their
                    // text is set.
                    this.setPage.isInitChange = true;
                    this.setPage.isInitWakeNameChange = true;
                    this.setPage.wakeUpHotKey.Items.Clear();
                    this.setPage.wakeUpHotKey.Items.Add("F1");
                    this.setPage.wakeUpHotKey.Items.Add("F5");
                    this.setPage.wakeUpHotKey.Items.Add("Ctrl+F1");
                    this.setPage.wakeUpName.Items.Clear();
                    this.setPage.wakeUpName.Items.Add("你好，小睿");
                    this.setPage.wakeUpName.Items.Add("你好，语点");
                    this.setPage.wakeUpName.Items.Add("芝麻开门");
                    Com.Milefen.ParamConfigHelper.Model.EngineConfig wakeup = (EngineConfig)this.SetController.SelectEntity(TableType.engineConfig);
                    // Empty stored values fall back to F5 and "你好，小睿" (full-width comma). These
                    // differ from SetStartSetPageUI's fallbacks of F1 and "你好,小睿".
                    this.setPage.wakeUpHotKey.Text = (string.IsNullOrEmpty(wakeup.StartRec) ? "F5" : wakeup.StartRec);
                    this.setPage.wakeUpName.Text = (string.IsNullOrEmpty(wakeup.StartWake) ? "你好，小睿" : wakeup.StartWake);
                    if (wakeup.IsWake == true)
                    {
                        this.setPage.wakeUPImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Skin/defaultSkin/Set/on.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        // Turning wake off also collapses isWakeSelectGrid, the same grid that the
                        // remindArea case shows when broadcasting is on.
                        this.setPage.isWakeSelectGrid.Visibility = System.Windows.Visibility.Collapsed;
                        this.setPage.wakeUPImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Skin/defaultSkin/Set/off.png", UriKind.RelativeOrAbsolute));
                    }
                    break;
                case "voiceArea":
                    Com.Milefen.ParamConfigHelper.Model.EngineConfig voiceModel = (EngineConfig)this.SetController.SelectEntity(TableType.engineConfig);
                    // IsTip chooses between the voice and no-voice radio buttons.
                    if (voiceModel.IsTip == true)
                    {
                        this.setPage.rbtVoice.IsChecked = true;
                    }
                    else
                    {
                        this.setPage.rbtNoVoice.IsChecked = true;
                    }
                    // The voice list is filled only when it is empty, so repeated loads keep a
                    // single copy of each name.
                    if (this.setPage.voicePersonName.Items.Count == 0)
                    {
                        this.setPage.voicePersonName.Items.Clear();
                        foreach (string key in Const.DicTextToSpeech.Keys)
                        {
                            this.setPage.voicePersonName.Items.Add(Const.DicTextToSpeech[key]);
                        }
                    }
                    // 面板暂时隐藏，填入保存的发音人时SelectionChanged不当作用户选择去保存（否则静音被改回播报）
                    this.setPage.voiceAreaSet.Visibility = System.Windows.Visibility.Hidden;
                    this.setPage.voicePersonName.Text = Const.DicTextToSpeech[voiceModel.PronunciationPerson];
                    this.setPage.voiceAreaSet.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "resourceArea":
                    UserInfo userInfo = (UserInfo)this.SetController.SelectEntity(TableType.userInfo);
                    this.setPage.txtLocalVideo.Text = userInfo.VideoPath;
                    this.setPage.txtLocalMusic.Text = userInfo.MusicPath;
                    this.setPage.txtLocalApp.Text = userInfo.AppPath;
                    // Tooltips are set only for non-empty paths, so an empty path keeps whatever
                    // tooltip the box had before.
                    if (!string.IsNullOrEmpty(userInfo.VideoPath))
                    {
                        this.setPage.txtLocalVideo.ToolTip = userInfo.VideoPath;
                    }
                    if (!string.IsNullOrEmpty(userInfo.MusicPath))
                    {
                        this.setPage.txtLocalMusic.ToolTip = userInfo.MusicPath;
                    }
                    if (!string.IsNullOrEmpty(userInfo.AppPath))
                    {
                        this.setPage.txtLocalApp.ToolTip = userInfo.AppPath;
                    }
                    break;
                case "systemArea":
                    UserInfo systemInfo = (UserInfo)this.SetController.SelectEntity(TableType.userInfo);
                    // Here CloseMode 0 checks neither radio button, whereas SetSystemSetPageUI
                    // shows 0 as hide. StartModel 0 and 1 map to the no-start and start buttons;
                    // other values check neither.
                    if (systemInfo.CloseMode == (int)EnumClass.MinWinExitContral.hide)
                    {
                        this.setPage.rbtSystemHide.IsChecked = true;
                    }
                    if (systemInfo.CloseMode == (int)EnumClass.MinWinExitContral.exit)
                    {
                        this.setPage.rbtSystemExit.IsChecked = true;
                    }
                    if (systemInfo.StartModel == 0)
                    {
                        this.setPage.rbtSystemNoStart.IsChecked = true;
                    }
                    if (systemInfo.StartModel == 1)
                    {
                        this.setPage.rbtSystemStart.IsChecked = true;
                    }
                    break;
                case "messageArea":
                    // The cast expects SelectEntity to return a List<MessageInfo> for
                    // TableType.msgInfo.
                    List<MessageInfo> messageList = (List<MessageInfo>)this.SetController.SelectEntity(TableType.msgInfo);
                    this.setPage.LoadMessageListUI(messageList);

                    break;
            }
        }
        #endregion

    }
}
