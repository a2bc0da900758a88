/*
 * Connects the microblog panel to a remote service and to the accounts stored by MicroBlogManager.
 * Account entry and login both go through SignIn, which posts the account and password through
 * Call. When the reply's returncode is 0, SignIn writes the returned access key and secret onto
 * the MicroBlog object, and the caller then saves it. Publishing reads the text from the view and
 * signs in first only when the default account has no access key; it then posts the text with the
 * key and secret. The stayPage field records which panel page each outcome implies and is read
 * back through GetStayPage, and service failures become ResultMessage values rather than
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Com.Milefen.Common;
using Com.Milefen.IController;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.ViewHandle;

namespace Main.ImplController
{
    /// <summary>
    /// 微博控制器：帐号校验与保存、登录、打开发布框、听写内容、发布。
    /// 微博服务地址为Const.WeiBoUrl（login：account、pwd → accesskey、accesssecret；
    /// publish：accesskey、accesssecret、content → id），应答为&lt;resp&gt;&lt;returncode/&gt;&lt;returndesc/&gt;...，0为成功
    /// </summary>
    public class WeiBoController : IWeiBoController
    {
        private static readonly string TAG = "WeiBoController";
        private readonly IWeiBoView weiBoView;
        private readonly IEngineView engineView;
        private readonly IMainController mainController;
        /// <summary>
        /// The default account is fetched again from this manager on every operation, so no account
        /// is cached in the controller.
        /// </summary>
        private readonly MicroBlogManager microBlogManager = new MicroBlogManager();

        /// <summary>
        /// 微博面板停留的页面：帐号页、登录失败页，或不在这两页
        /// </summary>
        private PageType stayPage = PageType.PublishPage;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="weiBoView">微博视图</param>
        /// <param name="engineView">引擎视图（切换显示区域）</param>
        /// <param name="mainController">主控制器（为微博框开始听写）</param>
        public WeiBoController(IWeiBoView weiBoView, IEngineView engineView, IMainController mainController)
        {
            this.weiBoView = weiBoView;
            this.engineView = engineView;
            this.mainController = mainController;
        }

        #region 帐号
        /// <summary>
        /// 保存APP_KEY和APP_SECRET到默认帐号
        /// </summary>
        public void SaveWeiBoKey(List<string> list, WeiBoType weiBoType)
        {
            // Only the default account is updated. Nothing is saved when there is no default, when
            // list is null or when it has fewer than two entries, and entries after the second are
            // ignored.
            MicroBlog microBlog = microBlogManager.SelectDefault();
            if (microBlog != null && list != null && list.Count >= 2)
            {
                microBlog.AccessKey = list[0];
                microBlog.AccessSecret = list[1];
                microBlogManager.Save(microBlog);
            }
        }

        /// <summary>
        /// 校验帐号，通过后保存为默认帐号，结果交给微博视图
        /// </summary>
        public void SaveWeiBoAccount(string account, string pwd)
        {
            // The account is trimmed and lower-cased, so " Bob " and "bob" are stored the same
            // way. Null inputs become empty strings so the emptiness check below covers them too.
            // The key and secret start empty and are filled by SignIn only on success.
            MicroBlog microBlog = new MicroBlog
            {
                Account = (account ?? string.Empty).Trim().ToLower(),
                Pwd = pwd ?? string.Empty,
                AccessKey = string.Empty,
                AccessSecret = string.Empty,
                WeiBoType = "sina",
                IsDefault = true,
                IsDelete = false
            };
            ResultMessage<bool, string> resultMessage;
            // Empty input never reaches the network: it gets a failure result, which moves
            // stayPage to the login-failure page.
            if (string.IsNullOrEmpty(microBlog.Account) || string.IsNullOrEmpty(microBlog.Pwd))
            {
                resultMessage = new ResultMessage<bool, string>(false, "请输入微博帐号和密码");
            }
            else
            {
                resultMessage = SignIn(microBlog);
            }
            if (resultMessage.Result)
            {
                // The record is saved only after SignIn succeeded, so it carries the key and
                // secret SignIn just wrote onto it.
                microBlogManager.Save(microBlog);
                stayPage = PageType.PublishPage;
            }
            else
            {
                stayPage = PageType.LoginFailPage;
            }
            Log.Info(TAG + " | SaveWeiBoAccount | " + resultMessage.Result + " " + resultMessage.Message);
            // The view receives the result in every case, including the empty-input message.
            weiBoView.SetWeiboUIAfterSave(resultMessage);
        }

        /// <summary>
        /// 用保存的默认帐号登录，取得授权并保存；失败时提示
        /// </summary>
        public void SendManager()
        {
            // With no default account the method returns silently, leaving stayPage and the view
            // unchanged.
            MicroBlog microBlog = microBlogManager.SelectDefault();
            if (microBlog == null)
            {
                return;
            }
            // The stored account and password are sent again, so each successful call overwrites
            // the saved key and secret with fresh ones.
            ResultMessage<bool, string> resultMessage = SignIn(microBlog);
            if (resultMessage.Result)
            {
                microBlogManager.Save(microBlog);
                stayPage = PageType.PublishPage;
            }
            else
            {
                stayPage = PageType.LoginFailPage;
                // Unlike SaveWeiBoAccount, only a failure reaches the view here, shown as a dialog
                // with the service's message appended.
                weiBoView.Dialog("微博登录失败，" + resultMessage.Message);
            }
        }

        public void Login()
        {
            SendManager();
        }

        public PageType GetStayPage()
        {
            return stayPage;
        }
        #endregion

        #region 发布
        /// <summary>
        /// 有帐号时打开发布框，否则打开帐号设置面板
        /// </summary>
        public void ShowPublish()
        {
            MicroBlog microBlog = microBlogManager.SelectDefault();
            // stayPage moves to the account page exactly when there is no default account,
            // matching the panel that is opened.
            stayPage = microBlog == null ? PageType.LoginPage : PageType.PublishPage;
            engineView.ChatMessage(string.Empty, ChatType.WEIBO, microBlog == null ? ChatShowType.SetWeibo : ChatShowType.PublishWeibo, false, false);
        }

        /// <summary>
        /// 为微博框开始听写
        /// </summary>
        public void AutoStartSms()
        {
            mainController.AutoStartSms();
        }

        /// <summary>
        /// 发布微博框中的内容，结果交给微博视图
        /// </summary>
        public void PublishWeiBo()
        {
            string content = weiBoView.GetPublishData();
            MicroBlog microBlog = microBlogManager.SelectDefault();
            ResultMessage<bool, string> resultMessage;
            if (microBlog == null)
            {
                resultMessage = new ResultMessage<bool, string>(false, "请先设置微博帐号");
            }
            else
            {
                // An account that already has a stored key publishes directly; only an account
                // without a key signs in first.
                resultMessage = string.IsNullOrEmpty(microBlog.AccessKey) ? SignIn(microBlog) : new ResultMessage<bool, string>(true, string.Empty);
                if (resultMessage.Result)
                {
                    // The content is passed on exactly as read from the view, with no emptiness
                    // check in this method.
                    XElement resp = Call("publish", "accesskey", microBlog.AccessKey, "accesssecret", microBlog.AccessSecret, "content", content);
                    // There are three outcomes. A null reply means Call failed, either on the
                    // network or while parsing. A returncode of "0" means success, and any other
                    // value appends the service's returndesc to the failure text. A missing
                    // returncode element casts to null, which is not "0", so it counts as a
                    // failure.
                    resultMessage = resp == null ? new ResultMessage<bool, string>(false, "网络异常，请稍后重试")
                        : (string)resp.Element("returncode") == "0" ? new ResultMessage<bool, string>(true, "微博发布成功")
                        : new ResultMessage<bool, string>(false, "微博发布失败，" + (string)resp.Element("returndesc"));
                }
            }
            Log.Info(TAG + " | PublishWeiBo | " + resultMessage.Result + " " + resultMessage.Message);
            weiBoView.ShowPublishResult(resultMessage);
        }
        #endregion

        #region 微博服务
        /// <summary>
        /// 向微博服务校验帐号，成功时把授权写入microBlog
        /// </summary>
        private ResultMessage<bool, string> SignIn(MicroBlog microBlog)
        {
            // The password is sent as stored; on success the reply carries accesskey and
            // accesssecret elements.
            XElement resp = Call("login", "account", microBlog.Account, "pwd", microBlog.Pwd);
            if (resp == null)
            {
                return new ResultMessage<bool, string>(false, "网络异常，请稍后重试");
            }
            // A missing returncode element casts to null and fails this test; the message returned
            // is then the service's returndesc, which may itself be null.
            if ((string)resp.Element("returncode") != "0")
            {
                return new ResultMessage<bool, string>(false, (string)resp.Element("returndesc"));
            }
            // This changes the caller's object but persists nothing; each caller decides whether
            // to save it.
            microBlog.AccessKey = (string)resp.Element("accesskey");
            microBlog.AccessSecret = (string)resp.Element("accesssecret");
            return new ResultMessage<bool, string>(true, "保存成功");
        }

        /// <summary>
        /// 以表单POST到微博服务，返回应答；网络失败时为null
        /// </summary>
        private XElement Call(string action, params string[] args)
        {
            try
            {
                // args is read as name/value pairs: ("account","a","pwd","p") gives account=a and
                // pwd=p. With an odd count, the loop bound i + 1 < args.Length drops the last
                // unpaired name.
                NameValueCollection values = new NameValueCollection();
                for (int i = 0; i + 1 < args.Length; i += 2)
                {
                    values.Add(args[i], args[i + 1]);
                }
                using (WebClient client = new WebClient())
                {
                    // The URL is Const.WeiBoUrl followed directly by the action name, such as
                    // "login". The reply bytes are decoded as UTF-8 and parsed as XML, so a
                    // malformed reply lands in the same catch as a network error.
                    return XElement.Parse(Encoding.UTF8.GetString(client.UploadValues(Const.WeiBoUrl + action, values)));
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged with the action name and swallowed; callers see only
                // null and report a generic network message.
                Log.Error(TAG + " | " + action + " | " + ex.Message);
                return null;
            }
        }
        #endregion
    }
}
