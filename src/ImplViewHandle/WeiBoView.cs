/*
 * Connects the weibo controller to the WeiBoPage UI as a lazily created singleton. Init queues
 * fetching of the page and main view on the dispatcher, so the UI methods work only after that has
 * run. SetWeiBoController must be called before any method that forwards to the controller. UI
 * reads and writes go through Const.Patcher: Invoke blocks the caller until the work is done,
 * while BeginInvoke returns at once. PublishWeiBo runs the controller on a background thread. The
 * outcome comes back through ShowPublishResult, which closes the publish box and speaks the result
 * message.
 */
using System;
using Com.Milefen.ViewHandle;
using Com.Milefen.Common;
using Com.Milefen.IController;
using Main.View.Weibo;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using System.Windows;
using Com.Milefen.Common.Model;
using System.Timers;
using Com.Milefen.Main.ImplViewHandle;
namespace Main.ImplViewHandle
{
    public class WeiBoView : IWeiBoView
    {

        private static readonly string TAG = "WeiBoView";

        private IWeiBoController WeiBoController;

        /// <summary>
        /// This is fetched once, when the singleton is constructed.
        /// </summary>
        private EngineView engineView = EngineView.GetInstance();

        private MainView mainView;
        private WeiBoPage weiboPage;

        private static WeiBoView instance;
        private static object _lock = new object();

        private PageType stayPage;

        /// <summary>
        /// Starts as ADD and is replaced by each call to SetWeiBoTypeUI.
        /// </summary>
        public WeiBoType weiBoType = WeiBoType.ADD;

        public System.Timers.Timer publishPondTime = new System.Timers.Timer();
        /// <summary>
        /// 构造方法
        /// </summary>
        private WeiBoView()
        {

        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        public static WeiBoView GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    // The second null test under the lock keeps two threads that both saw null
                    // from building two instances.
                    if (instance == null)
                    {
                        instance = new WeiBoView();
                    }
                }
            }
            return instance;
        }


        /// <summary>
        /// 初始化界面方法
        /// </summary>
        public void Init()
        {
            // weiboPage stays null until this queued delegate runs. Calls such as GetIsWeiBo that
            // read it directly fail if they come earlier.
            Const.Patcher.BeginInvoke((Action)(delegate
            {
                this.mainView = MainView.GetInstance();
                this.weiboPage = WeiBoPage.GetInstance();
            }));
        }

        /// <summary>
        /// 初始化微博控制器
        /// </summary>
        /// <param name="weiBoController"></param>
        public void SetWeiBoController(IWeiBoController weiBoController)
        {
            this.WeiBoController = weiBoController;
        }

        /// <summary>
        /// 保存APP_KEY和APP_SECRET
        /// </summary>
        /// <param name="list"></param>
        /// <param name="weiBoType"></param>
        public void SaveWeiBoKey(List<string> list, WeiBoType weiBoType)
        {
            WeiBoController.SaveWeiBoKey(list, weiBoType);
        }


        /// <summary>
        /// 保存账号
        /// </summary>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        public void SaveWeiBoAccount(string account, string pwd)
        {
            WeiBoController.SaveWeiBoAccount(account, pwd);
        }


        public PageType GetStayPage()
        {
            return stayPage;
        }



        /// <summary>
        /// 根据微博类型改变界面
        /// </summary>
        /// <param name="weiBoType"></param>
        public void SetWeiBoTypeUI(WeiBoType weiBoType)
        {
            this.weiBoType = weiBoType;
        }

        /// <summary>
        /// 根据校验结果提示
        /// </summary>
        /// <param name="resultMessage"></param>
        public void SetWeiboUIAfterSave(ResultMessage<bool, string> resultMessage)
        {
            Const.Patcher.BeginInvoke((Action)(delegate
            {

                // On success a check-success chat line is shown. On failure the message text is
                // shown on the page. Either way, a page timer is started with a 2000 ms interval.
                if (resultMessage.Result)
                {
                    engineView.ChatMessage(String.Empty, ChatType.WEIBO, ChatShowType.CHECK_SUCCESS, true, false);
                    weiboPage.hiddenSaveSuccessTimer.Interval = 2000;
                    weiboPage.hiddenSaveSuccessTimer.Start();
                }
                else
                {
                    weiboPage.loginSinaSaveResult.Text = resultMessage.Message;
                    weiboPage.loginSinaSaveResult.Visibility = Visibility.Visible;
                    weiboPage.hiddenSaveFailTimer.Interval = 2000;
                    weiboPage.hiddenSaveFailTimer.Start();
                }
            }));
        }


        /// <summary>
        /// 微博登录
        /// </summary>
        public void Login()
        {
            WeiBoController.SendManager();
        }

        /// <summary>
        /// 显示微博编辑界面
        /// </summary>
        public void ShowPublish()
        {
            engineView.SetSmsOver(true);
            WeiBoController.ShowPublish();
        }

        /// <summary>
        /// 添加发布微博内容
        /// </summary>
        /// <param name="content"></param>
        public void AddPublishContent(string content)
        {
            Const.Patcher.BeginInvoke((Action)(delegate
            {
                // Both tests reduce to the trimmed content being non-empty. Blank content keeps
                // the existing text, but the box still gets focus. Null content throws on the
                // dispatcher.
                if (!string.IsNullOrEmpty(content.Trim()) || content.Trim() != "")
                {
                    weiboPage.weiboContent.Text = content;
                }
                weiboPage.weiboContent.Focus();
                // The caret is moved to the end so that later appended text follows what the user
                // sees.
                weiboPage.weiboContent.CaretIndex = weiboPage.weiboContent.Text.Length;
            }));
        }

        /// <summary>
        /// 追加发布微博内容
        /// </summary>
        public void AppendPublishContent(string content, bool isPartialRlt)
        {
            Const.Patcher.BeginInvoke((Action)(delegate
            {
                weiboPage.weiboContent.Text = weiboPage.weiboContent.Text + content;
                weiboPage.weiboContent.Focus();
                weiboPage.weiboContent.CaretIndex = weiboPage.weiboContent.Text.Length;
                // Only a final, non-partial recognition result restarts speech input through the
                // controller's AutoStartSms. Partial results are only appended.
                if (!isPartialRlt)
                {
                    WeiBoController.AutoStartSms();
                }
            }));
        }     


        
        
        /// <summary>
        /// 发送微博
        /// </summary>
        public void PublishWeiBo()
        {
            // The controller publishes off the UI thread. Marking the thread as background means
            // it does not keep the process alive at exit.
            Thread publishThread = new Thread(
                    new ThreadStart(
                        delegate()
                        {
                            WeiBoController.PublishWeiBo();
                        }
                    )
                );
            publishThread.IsBackground = true;
            publishThread.Start();
        }

        /// <summary>
        /// 获取发布的内容
        /// </summary>
        public string GetPublishData()
        {
            string weiboContent = string.Empty;
            // Invoke blocks until the dispatcher has read the text, so weiboContent is filled
            // before it is returned.
            Const.Patcher.Invoke((Action)(delegate
            {
                weiboContent = weiboPage.weiboContent.Text;
            }));
            return weiboContent;
        }
        
       
       
        

        /// <summary>
        /// 展示微博发布结果
        /// </summary>
        /// <param name="resultMessage"></param>
        public void ShowPublishResult(ResultMessage<bool, string> resultMessage)
        {
            // CancelPublish is called inside this Invoke and calls Invoke again. That is legal
            // because Dispatcher.Invoke runs directly when it is already on the dispatcher thread.
            // The cancel chat line is therefore added before the success or fail line.
            Const.Patcher.Invoke((Action)(delegate
            {
                CancelPublish();
                if (resultMessage.Result)
                {
                    engineView.ChatMessage(String.Empty, ChatType.WEIBO, ChatShowType.WEIBO_PUBLISH_SUCCESS, true, false);
                }
                else
                {
                    engineView.ChatMessage(String.Empty, ChatType.WEIBO, ChatShowType.WEIBO_PUBLISH_FAIL, true, false);
                }
                Dialog(resultMessage.Message);

            }));
        }



        /// <summary>
        /// 待发送框倒计时
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void PublishShowList(object source, ElapsedEventArgs e)
        {
           // The signature matches a System.Timers.Timer Elapsed handler, which runs on a pool
           // thread. Invoke is needed to touch the page.
           Const.Patcher.Invoke((Action)(delegate
           {
               weiboPage.publishWeiBo.Visibility = Visibility.Collapsed;
           }));
        }


        /// <summary>
        /// 取消发送
        /// </summary>
        public void CancelPublish()
        {
            // 发布框的每个结局（发布按钮或语音发送后的结果、语音取消）都经过这里
            engineView.StopWeiBoSms();
            Const.Patcher.Invoke((Action)(delegate
            {
                engineView.ChatMessage(String.Empty, ChatType.WEIBO, ChatShowType.WEIBO_PUBLISH_CANCEL, true, false);
            }));
        }

        /// <summary>
        /// 错误提示
        /// </summary>
        public void ErrorPrompt(string errorStr)
        {
             // Posted without waiting, so a caller on any thread returns before the tip is shown.
             Const.Patcher.BeginInvoke((Action)delegate
            {
                Dialog(errorStr);
            });
        }


        /// <summary>
        /// 对话
        /// </summary>
        /// <param name="content"></param>
        public void Dialog(string content)
        {
            // Shown callers reach this on the dispatcher thread, from ShowPublishResult and
            // ErrorPrompt.
            engineView.PlayTip(content, ChatType.IKNOW, true, ChatShowType.COMMON_DIALOG, true, true);
        }


        public bool GetIsWeiBo()
        {
            // Reports true only when both the publish box and the content box are visible. It
            // reads the controls directly, so it must run on the UI thread.
            if (weiboPage.publishWeiBo.Visibility != Visibility.Visible || weiboPage.weiboContent.Visibility != Visibility.Visible)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 是否发送微博
        /// </summary>
        /// <returns></returns>
        public bool IsPublishWeiBo()
        {
            // True while the publish box is showing and none of the cancel, fail or success flags
            // are visible, meaning a publish is still pending.
            if (weiboPage.publishWeiBo.Visibility == Visibility.Visible && weiboPage.publishWeiBoCancelFlag.Visibility != Visibility.Visible && weiboPage.publishWeiBoFailFlag.Visibility != Visibility.Visible && weiboPage.publishWeiBoSuccessFlag.Visibility != Visibility.Visible)
            {
                return true;
            }
            return false;
        }
    }
}
