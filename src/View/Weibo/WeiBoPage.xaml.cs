/*
 * A single shared panel for signing in to a Weibo account and composing a post, which hands the
 * actual work to the WeiBoView and EngineView singletons fetched in the constructor. The login
 * button passes the account and password to WeiBoView.SaveWeiBoAccount, and the publish button
 * calls WeiBoView.PublishWeiBo. Typing in the post box updates a remaining-characters counter and
 * the publish button's enabled state. Two public one-shot timers hide the save-result notices.
 * InitWeiBoTimer must run before either timer is started, and the success timer also plays the
 * next prompt through EngineView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Timers;
using Com.Milefen.Common;
using Main.ImplViewHandle;
using System.Windows.Controls.Primitives;
using Main.View.Weibo;
using Com.Milefen.Main.ImplViewHandle;

namespace Main.View.Weibo
{
    /// <summary>
    /// WeiBoPage.xaml 的交互逻辑
    /// </summary>
    public partial class WeiBoPage : UserControl
    {

        private Main.ImplViewHandle.WeiBoView weiboView = null;
        private Com.Milefen.Main.ImplViewHandle.EngineView engineView = null;

        #region 登陆微博界面的成员变量

        /// <summary>
        /// When this timer elapses, HiddenSaveFail hides loginSinaSaveResult. Nothing fires until
        /// Start is called after InitWeiBoTimer.
        /// </summary>
        public Timer hiddenSaveFailTimer = new Timer();             //隐藏微博登录的提示
        public Timer hiddenSaveSuccessTimer = new Timer();          //隐藏微博登录成功的提示
        #endregion

        #region 构造函数 单例模式
        private static WeiBoPage instance = null;
        private static readonly object _lock = new object();
        private WeiBoPage()
        {
            InitializeComponent();
            weiboView = WeiBoView.GetInstance();
            engineView = EngineView.GetInstance();
        }
        public static WeiBoPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new WeiBoPage();
                    }
                }
            }
            return instance;
        }
        #endregion

        #region 初始化保存微博帐号的定时器
        public void InitWeiBoTimer()
        {
            hiddenSaveFailTimer.Elapsed += new ElapsedEventHandler(HiddenSaveFail);
            // Setting AutoReset to false makes each Start fire Elapsed once. Setting Enabled and
            // then calling Stop leaves the timer stopped, so the notice is hidden only after a
            // later Start.
            hiddenSaveFailTimer.AutoReset = false;
            hiddenSaveFailTimer.Enabled = true;
            hiddenSaveFailTimer.Stop();

            hiddenSaveSuccessTimer.Elapsed += new ElapsedEventHandler(HiddenSaveSuccess);
            hiddenSaveSuccessTimer.AutoReset = false;
            hiddenSaveSuccessTimer.Enabled = true;
            hiddenSaveSuccessTimer.Stop();
        }
        #endregion

        #region 隐藏保存微博失败的提示
        private void HiddenSaveFail(object source, ElapsedEventArgs e)
        {
            // Elapsed of System.Timers.Timer is raised on a thread-pool thread, so the control
            // change is queued through Const.Patcher.BeginInvoke instead of being done directly
            // here.
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                loginSinaSaveResult.Visibility = System.Windows.Visibility.Hidden;
            }));
        }
        #endregion

        #region 隐藏保存微博成功的提示
        private void HiddenSaveSuccess(object source, ElapsedEventArgs e)
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                loginWeiBoFlag.Visibility = System.Windows.Visibility.Hidden;
                // GetSearchText chooses the prompt: when it returns true, the user is asked to
                // type the post and text sending is switched off with SetTextSend(false);
                // otherwise the user is asked to speak the post.
                if (engineView.GetSearchText())
                {
                    engineView.PlayTip("请输入微博内容", ChatType.CT_TEXT, false, TipInfoType.UI_WORD, ChatShowType.ONLY_RESULT, true, true);
                    MainViewHandle.GetInstance().SetTextSend(false);
                }
                else
                {
                    engineView.PlayTip("请说微博内容", ChatType.CT_TEXT, true, TipInfoType.UI_WORD, ChatShowType.ONLY_RESULT, true, true);
                }

            }));
        }
        #endregion

        #region 发布微博内容
        private void sumbitPulish_Click(object sender, RoutedEventArgs e)
        {
            weiboView.PublishWeiBo();
        }
        #endregion

        #region 输入框内容发生变化  判断字数

        /// <summary>
        /// 输入框内容发生变化时 判断字数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void weiboContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(weiboContent.Text) && weiboContent.Text.Length > 0)
            {
                sumbitPulish.IsEnabled = true;
            }
            else
            {
                sumbitPulish.IsEnabled = false;
            }
            int count = 0;
            // The remaining allowance is the limit minus the length measured by
            // CommonUtils.GetStringLength. For example, a limit of 100 and a measured length of
            // 103 gives -3, which shows the over-limit wording with 3 in red and disables
            // publishing.
            int chaZhi = Const.ToTalWeiBoCount - CommonUtils.GetStringLength(weiboContent.Text, out count);
            this.fontOverTip.Text = "还可以输入 ";
            this.labtip.Foreground = Brushes.Black;
            if (chaZhi < 0)
            {
                this.fontOverTip.Text = "已经超过 ";
                chaZhi = Math.Abs(chaZhi);
                this.labtip.Foreground = Brushes.Red;
                sumbitPulish.IsEnabled = false;
            }
            labtip.Text = chaZhi.ToString();
        }
        #endregion

        #region 输入框的鼠标获取焦点的时候

        private void txtMicroBlogAccount_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.accountBorder.Visibility == Visibility.Visible)
            {
                this.accountBorder.Visibility = Visibility.Hidden;
            }
            // Only the placeholder text is cleared, so an account the user typed earlier stays in
            // the box when it regains focus.
            if (txtMicroBlogAccount.IsFocused && txtMicroBlogAccount.Text.Equals("邮箱/会员帐号/手机号"))
            {
                txtMicroBlogAccount.Text = string.Empty;
                txtMicroBlogAccount.Foreground = Brushes.Black;
            }
        }

        #endregion

        #region 输入框鼠标失去焦点

        private void txtMicroBlogAccount_LostFocus(object sender, RoutedEventArgs e)
        {
            //微博帐号框
            if (string.IsNullOrEmpty(txtMicroBlogAccount.Text.Trim()))
            {
                // A blank or whitespace-only box gets the placeholder back in grey, and
                // sinaOauthLogin_Click later maps that placeholder to an empty account.
                txtMicroBlogAccount.Text = "邮箱/会员帐号/手机号";
                txtMicroBlogAccount.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xff, 0xcc, 0xcc, 0xcc));
            }
        }
        #endregion

        #region 限制输入账号和密码的长度
        private void txtMicroBlogAccount_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtMicroBlogAccount.Text.Length > 50)
            {
                // Assigning Text raises TextChanged again, but the second pass sees exactly 50
                // characters and makes no change. Pasting 60 characters keeps the first 50.
                txtMicroBlogAccount.Text = txtMicroBlogAccount.Text.Substring(0, 50);
            }
        }

        /// <summary>
        /// 限制输入账号和密码的长度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pwdMicroBlogPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            //微博密码框
            if (pwdMicroBlogPwd.Password.Length > 50)
            {
                // The password box has the same 50-character cap as the account box. Assigning
                // Password raises PasswordChanged once more, and that pass makes no further
                // change.
                pwdMicroBlogPwd.Password = pwdMicroBlogPwd.Password.Substring(0, 50);
            }
        }
        #endregion

        #region 鼠标事件处理
        /// <summary>
        /// 新浪微博登录按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sinaOauthLogin_Click(object sender, RoutedEventArgs e)
        {
            //账号密码的判断
            string account = this.txtMicroBlogAccount.Text.ToString() == "邮箱/会员帐号/手机号" ? string.Empty : this.txtMicroBlogAccount.Text.ToString();
            string pass = this.pwdMicroBlogPwd.Password.ToString();
            // Any checks on the account and password happen in SaveWeiBoAccount, not here. The
            // placeholder has already been turned into an empty string, so it is not passed on as
            // an account.
            weiboView.SaveWeiBoAccount(account, pass);
        }
        #endregion
    }
}
