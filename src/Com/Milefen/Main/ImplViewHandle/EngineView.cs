/*
 * Connects the speech engine controller to the WPF windows as a single shared instance. Most
 * public methods pass straight through to EngineController. The engine's start, end, stop, error
 * and result callbacks come back here and drive the main view handle between idle, recording and
 * recognizing screens. The controllers must be set through SetEngineController and
 * SetAPPController before any forwarding method runs, because those methods use them without a
 * null check. Work on window objects is queued through Const.Patcher.BeginInvoke, so the view
 * references fetched in InitView are only set once that queued delegate has run. Static fields
 * hold stock and traffic data shared beyond the instance, and the class also handles guide steps,
 * wake listening, speaker choice, update checks, air-quality text and application exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.IController;
using Com.Milefen.IEngineHelper;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.ViewHandle;
using Main;
using Main.ImplViewHandle;
using Main.View.Guide;
using System.Windows;
using System.Windows.Forms;
using Main.View.PM2;
using Main.View.Html;
using System.Management;
using System.Threading;
using Com.Milefen.AutoUpdater;
using System.Diagnostics;
namespace Com.Milefen.Main.ImplViewHandle
{
    public partial class EngineView:IEngineView
    {
        #region 定义字段
        /// <summary>
        /// Tag put at the front of log lines written by this class, such as the EmptyPreChat error
        /// entry.
        /// </summary>
        private static string TAG = "EngineView";
        /// <summary>
        /// Set only by SetEngineController; every forwarding method uses it directly, so calling
        /// one before it is set throws NullReferenceException.
        /// </summary>
        private IEngineController EngineController { get; set; }
        private SetView setView { get; set; }
        /// <summary>
        /// Set only by SetAPPController and used only by OpenUrl.
        /// </summary>
        private IAppController AppController { get; set; }
        /// <summary>
        /// Assigned inside the delegate queued by InitView, not in the constructor, so it stays
        /// null until Const.Patcher runs that delegate.
        /// </summary>
        private IMainView mainView { get; set; }
        private Thread recThread;
        private bool IsWakeOn = true;
        public bool IsRegisterHotKey;
        public bool IsStartRecTTSCallBack;
        private Random rand = new Random();
        private EngineConfigManager engineConfigManager = new EngineConfigManager();
        public static StopType stopType = StopType.OPERATOR;
        /// <summary>
        /// Recording phase flag: RecordInit sets ST_START_STARTING and StopRecognize puts it back
        /// to ST_START_RECORDING, its starting value.
        /// </summary>
        public ClientRecordType clientRecordType = ClientRecordType.ST_START_RECORDING;
        /// <summary>
        /// Focus of the latest result handed to RecResultCallBackByView.
        /// </summary>
        private Focus currentFocus;
        private Focus oldFocus;
        private MainView mainWindow { get; set; }
        private HtmlPage htmlPage { get; set; }
        private PMPage pmPage { get; set; }
        private Thread ttsvolUpdateThread;
        private bool ttsstartBreath;

        private int trafficNum = 1;

        /// <summary>
        /// 前一个聊天框插入图片的ame名称,用于清除动画
        /// </summary>
        private string preContentName = string.Empty;

        private string StockSpeckTip = string.Empty;

        /// <summary>
        /// Static, so one value is shared by all code in the process; GetStockSpeckInFo returns it
        /// as it stands.
        /// </summary>
        public static string StockSpeckInFo = string.Empty;
        /// <summary>
        /// GetTrafficInFo returns this same list object, so items a caller adds or removes are seen
        /// by every other reader.
        /// </summary>
        public static List<AppModel> TrafficInFo = new List<AppModel>();
        public static bool StockImgChange = false;

        #endregion

        #region 初始化资源
        /// <summary>
        /// 初始化所有资源
        /// </summary>
        public void InitView()
        {             
            // The view handles are fetched in a queued delegate, so InitView returns before they
            // are assigned; code that uses mainView, mainWindow, htmlPage or pmPage before the
            // delegate runs sees null.
            Const.Patcher.BeginInvoke(new Action(delegate()
            {
                mainView = MainViewHandle.GetInstance();
                mainWindow = MainView.GetInstance();
                htmlPage = HtmlPage.GetInstance();
                pmPage = PMPage.GetInstance();
            }), null);
            
        }

        /// <summary>
        /// 设置显示引擎管理器
        /// </summary>
        /// <param name="engineController">显示引擎管理器</param>
        public void SetEngineController(IEngineController engineController)
        {
            EngineController = engineController;  
        }

        /// <summary>
        /// 设置应用管理器
        /// </summary>
        /// <param name="appController"></param>
        public void SetAPPController(IAppController appController)
        {
            this.AppController = appController;
        }

       
        /// <summary>
        /// Private so that instances come only from GetInstance; each construction queues the view
        /// lookups in InitView once.
        /// </summary>
        private EngineView()
        {
            InitView();
        }
        private static object _lock = new object();
        #region 单例模式
        private static EngineView instance = null;
        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner test under _lock stops two threads that both saw null from each building an
        /// EngineView.
        /// </summary>
        public static EngineView GetInstance()
        {
            if (instance == null)
                lock (_lock)
                    if (instance == null)
                        instance = new EngineView();

            return instance;
        }
        #endregion
        #endregion

        #region 初始化业务资源
        /// <summary>
        /// 初始化业务资源
        /// </summary>
        /// <param name="isRegisterHotKey"></param>
        public void InitResource(bool isRegisterHotKey)
        {
            //是否启动注册热键
            IsRegisterHotKey = isRegisterHotKey;
            // IsRegisterHotKey is assigned before EngineInit runs, so it already holds the new
            // value during that call.
            EngineInit();   
        }
        #endregion
             
        #region 开始识别在显示引擎管理器中调用
        /// <summary>
        /// 开始识别方法
        /// </summary>
        public void StartRecognize()
        { 
            // Recognition is always started in the SeceneType.MSPSITE_CONTACT scene; callers
            // cannot pick another.
            EngineController.StartRecognize(SeceneType.MSPSITE_CONTACT);
        }
        #endregion

        #region 录音初始化
        /// <summary>
        /// 录音初始化
        /// </summary>
        public void RecordInit()
        {
            clientRecordType = ClientRecordType.ST_START_STARTING;
        }
        #endregion

        #region 停止识别方法
        /// <summary>
        /// 停止识别方法
        /// </summary>
        public void StopRecognize()
        {
            // The flag is reset before the controller call, so it is back to ST_START_RECORDING
            // even if StopRecognize throws.
            clientRecordType = ClientRecordType.ST_START_RECORDING;
            EngineController.StopRecognize();
        }
        #endregion

        #region Sms短信识别方法
        /// <summary>
        /// Sms短信识别方法
        /// </summary>
        public void StartSMS()
        {
            EngineController.StartSMS();
        }
        #endregion

        #region 结束识别
        /// <summary>
        /// 结束识别（停止识别过后，显示界面调用此方法）
        /// </summary>
        public void EndRecognize()
        {
            EngineController.EndRecognize();
        }
        #endregion

        #region TTS朗读方法
        /// <summary>
        /// TTS朗读方法
        /// </summary>
        public void Speak(string message)
        {
            EngineController.Speak(message);
        }
        #endregion
        
        #region 识别结果回调，在显示引擎中调用
        /// <summary>
        /// 识别结果回调，在显示引擎中调用
        /// </summary>
        public void RecCallBack(ResultMessage<bool,object> result, Focus focus)
        {
            EngineController.RecCallBack(result, focus);
        }
        #endregion

        #region 识别结束回调，在显示引擎管理器中调用
        /// <summary>
        /// 识别结束回调，在显示引擎管理器中调用
        /// </summary>
        public void EndRecCallBack()
        {
            // When recording ends the screen moves to the recognizing view, not idle; idle comes
            // later from the stop and error callbacks.
            ShowRecognizingView();
        }

        /// <summary>
        /// 识别开始回调，在显示引擎管理器中调用，
        /// </summary>
        public void StartRecCallBack()
        {
            // Switches to the recording view and hides every top page except chat before any guide
            // handling.
            ShowRecordingView();
            mainView.HideAllTopPageExceptChat();
            if (CommonUtils.isFristOpen)//首次打开并处于引导的1或4步骤
            {
                // Guide steps only advance from 0 to 1 and from 3 to 4; any other step count is
                // left alone, and the queued delegate then sets no new guide image.
                if (CommonUtils.stepCount == 0)
                {
                    CommonUtils.stepCount = 1;
                }
                else if (CommonUtils.stepCount == 3)
                {
                    CommonUtils.stepCount = 4;
                }
                // The delegate reads stepCount when it runs, not when it is queued, so a change
                // made in between decides which image is shown.
                Const.Patcher.BeginInvoke(new Action(delegate()
                {
                    GuidTipPage guide = GuidTipPage.GetInstance();
                    //点击屏幕
                        mainWindow.imgClickHand.Visibility = Visibility.Hidden;
                    // Step 1 shows guide image 1.png and step 4 shows 3.png; the click-hand image
                    // above is hidden in either case.
                    if (CommonUtils.stepCount == 1)
                    {
                        guide.guideImg.Source = new BitmapImage(new Uri(@"../../Skin/defaultSkin/Guide/1.png", UriKind.RelativeOrAbsolute));
                    }
                    //发送短信
                    else if (CommonUtils.stepCount == 4)
                    {

                        guide.guideImg.Source = new BitmapImage(new Uri(@"../../Skin/defaultSkin/Guide/3.png", UriKind.RelativeOrAbsolute));
                    }
                }));

            }
            // Set before TTSSpeakMicCallBack is called; nothing in this class sets it back to
            // false.
            IsStartRecTTSCallBack = true;
            TTSSpeakMicCallBack();
        }
        #endregion

        #region 识别出错回调,修改UI界面
        /// <summary>
        /// 识别出错回调,修改UI界面
        /// </summary>
        public void RecErrorInitState()
        {
            // Errors return the screen to idle, the same way StopRecognizeCallBack and
            // RecErrorResultCallBack do.
            ShowIdleView();
        }
        /// <summary>
        /// Sms短信
        /// </summary>
        public void StartSmsCallBack()
        {
            mainView.StartSmsView();
        }
        public void OpenIVWCallBack()
        {
            this.mainView.OpenIVWCallBack();
        }
        #endregion

        #region 停止识别回调
        /// <summary>
        /// 停止识别回调
        /// </summary>
        public void StopRecognizeCallBack()
        {
            ShowIdleView();
        }
        #endregion

        #region  音量变化回调
        /// <summary>
        /// 音量变化回调
        /// </summary>
        /// <param name="volCount">音量数值</param>
        public void VolUpdate(int volCount)
        {

        }
        #endregion

        #region 识别出错，返回或其他结果回调，调用引擎管理器方法，引擎管理器调用引擎处理方法(暂未用到)
        /// <summary>
        /// 识别出错，返回或其他结果回调，调用引擎管理器方法，
        /// 引擎管理器调用引擎处理方法，在点击退出或无法识别时调用此方法
        /// </summary>
        public void RecErrorResultCallBack()
        {
            ShowIdleView();
        }
        #endregion

        #region 引擎发送识别数据前的方法
        /// <summary>
        /// 引擎发送识别数据前的方法
        /// </summary>
        /// <param name="result">message:文本信息如果为空则码域无法识别,
        /// optionOne 不为空 为引导 状态
        /// </param>
        public void RecResultCallBackByView(ResultMessage<bool,object> result, Focus focus)
        {
            // Stores the focus before passing the result to the view, so currentFocus always names
            // the focus of the most recent result.
            currentFocus = focus;
            mainView.ShowRecResultPre(result, focus);
        }
        #endregion

        #region 获得发送短信是否结束
        /// <summary>
        /// 获得发送短信是否结束
        /// </summary>
        /// <returns>获得发送短信是否结束</returns>
        public bool GetSmsOver()
        {
            // The SMS-finished flag is held by the controller; this class keeps no copy of it.
            return EngineController.GetSmsOver();
        }
        #endregion

        #region 设置发送短信是否结束
        /// <summary>
        /// 设置发送短信是否结束
        /// </summary>
        /// <param name="isOver">是否结束</param>
        public void SetSmsOver(bool isOver)
        {
            EngineController.SetSmsOver(isOver);
        }

        /// <summary>
        /// 微博框关闭后听写不再写入微博框
        /// </summary>
        public void StopWeiBoSms()
        {
            EngineController.StopWeiBoSms();
        }
        #endregion

        #region 显示UI部分
        /// <summary>
        /// 显示闲置界面
        /// </summary>
        private void ShowIdleView()
        {
            mainView.ShowIdleView();
        }

        /// <summary>
        /// 显示录音界面
        /// </summary>
        private void ShowRecordingView()
        {
            mainView.ShowRecordingView();
        }

        /// <summary>
        /// 显示识别界面
        /// </summary>
        private void ShowRecognizingView()
        {           
            mainView.ShowRecognizingView();
        }

        public void TTSSpeakMicCallBack()
        {
        }

        #endregion

        #region 停止聊天声音方法
        public void StopChatPlay()
        {
            EngineController.StopChatPlay();
        }
        #endregion
        
        #region 清空之前的聊天文件
        /// <summary>
        /// 清除之前聊天内容的图片，因为为动态图片会CPU
        /// </summary>
        public void EmptyPreChat()
        {
            //解决动态图片占用CPU过高问题，清空动态图片
            try
            {
                // Looks up the previous chat picture by its stored name; if nothing has that name
                // the result is null and this block is skipped.
                Image image=mainWindow.FindName(preContentName) as Image;
                if (null!=image)
                {
                    // Clears the picture's whole Grid and then removes the second child of the
                    // enclosing StackPanel; if a parent has another type the cast gives null, and
                    // the NullReferenceException, like an out-of-range RemoveAt(1), lands in the
                    // catch below.
                    Grid toopGrid = image.Parent as Grid;
                    toopGrid.Children.Clear();
                    StackPanel parentTopGrid = toopGrid.Parent as StackPanel;
                    parentTopGrid.Children.RemoveAt(1);
                }
                // The matching rectangle is named "rec" plus the same name, e.g. "recabc" for
                // picture "abc"; only the second child of its Grid is removed.
                Rectangle rectangle = mainWindow.FindName("rec" + preContentName) as Rectangle;
                if (null != rectangle)
                {
                    Grid toopGrid = rectangle.Parent as Grid;
                    toopGrid.Children.RemoveAt(1);
                    StackPanel parentTopGrid = toopGrid.Parent as StackPanel;
                }
                // These refresh calls sit inside the try, so an exception in the removals above
                // skips them.
                ChangePlayImage();
                ChangeWeatherVoiceImg();
                ChangeStockImg();
            }
            catch (Exception exception)
            {
                // Failures are only logged; any removals already made stay in place.
                Log.Error(string.Format("{0} | EmptyPreChat | 错误信息 {1}", TAG, exception.Message));
            }
        }
        #endregion

        #region 获取播音音色
        /// <summary>
        /// 获取播音音色
        /// </summary>
        /// <returns></returns>
        private string GetSpeakerName()
        {
            // Order of choice: the name held by setView, then PronunciationPerson from the saved
            // engine config, then the first key of Const.DicTextToSpeech; a fallback is written
            // back to setView so later calls find it there.
            string speakerName = setView.GetSpeakUserName();            
            if (string.IsNullOrEmpty(speakerName))
            {
                EngineConfig engineConfig = new EngineConfig();
                 engineConfig=engineConfigManager.Select();
                if (null!=engineConfig && !string.IsNullOrEmpty(engineConfig.PronunciationPerson))
                {
                    setView.SetSpeakUserName(engineConfig.PronunciationPerson);
                    speakerName = engineConfig.PronunciationPerson;
                }
                else
                {
                    // Keys.First() throws InvalidOperationException when DicTextToSpeech is empty.
                    setView.SetSpeakUserName(Const.DicTextToSpeech.Keys.First());
                    speakerName = Const.DicTextToSpeech.Keys.First().ToString();
                }
                
            }
            // Numeric codes become voice names, e.g. "7" becomes "nannan"; any other value is
            // returned unchanged.
            switch (speakerName)
            {
                case "3": speakerName = "xiaoyan"; break;
                case "4": speakerName = "xiaofeng"; break;
                case "7": speakerName = "nannan"; break;
                case "9": speakerName = "jiajia"; break;
                default: break;
            }
            return speakerName;
        }
        #endregion

        #region 初始化压力测试map
        /// <summary>
        /// 初始化压力测试map
        /// </summary>
        public void InitPressureTestState(string filePath)
        {
            EngineController.InitPressureTestState(filePath);
        }
        #endregion
       
        #region  初始化云命令
        /// <summary>
        /// 初始化云命令
        /// </summary>
        public void InitState()
        {
            EngineController.InitState();
        }
        #endregion

        #region 初始化古诗词
        /// <summary>
        /// 初始化古诗词
        /// </summary>
        public void InitPoemState()
        {
            EngineController.InitPoemState();
        }
        #endregion

        #region 得到古诗词图片的地址
        /// <summary>
        /// 得到古诗词图片的地址
        /// </summary>
        /// <returns></returns>
        public string GetPoemPic()
        {
            return EngineController.GetPoemPic();
        }
        #endregion

        #region 所有图片的名称
        /// <summary>
        /// 根据关键字得到所有匹配的图片名称
        /// </summary>
        /// <returns></returns>
        public List<string> GetPoemAllKeyWord()
        {
            return EngineController.GetPoemAllKeyWord();
        }
        #endregion
        
        #region 聊天框内容显示
        /// <summary>
        /// 聊天框内容显示
        /// </summary>
        /// <param name="message">消息主体</param>
        public void ChatMessage(string message, ChatType chatType, ChatShowType chatShowType, bool isSaveChatMessage,bool isplay)
        {
            mainView.ChatMessage(message, chatType, chatShowType, isSaveChatMessage,isplay);
        }
        #endregion

        #region 显示股票区间
        /// <summary>
        /// 显示股票区间
        /// </summary>
        /// <param name="StockInFo"></param>
        public void ShowChatViewStock(StockInFo StockInFo)
        {
            Const.Patcher.BeginInvoke(new Action(delegate ()
            {
                DeleteStockImg();
                SetChatViewStock(StockInFo);
            }), null);

        }
        /// <summary>
        /// 删除图片框中的图片
        /// </summary>
        public void DeleteStockImg()
        {
            //此方法不再修改区间图片
        }

        /// <summary>
        /// 在显示框上显示股票区间
        /// </summary>
        /// <param name="StockInFo">股票信息</param>
        public void SetChatViewStock(StockInFo StockInFo)
        {
            //此方法不再修改区间图片
        }

        /// <summary>
        /// 设置股票的播报信息
        /// </summary>
        public void SpeakStockInFo()
        {
        }

        /// <summary>
        /// 获得股票的播报信息
        /// </summary>
        /// <returns></returns>
        public string GetStockSpeckInFo()
        {
            return EngineView.StockSpeckInFo;
        }

        /// <summary>
        /// 切换股票图片
        /// </summary>
        public void ChangeStockImg()
        {                
        }
        #endregion

        #region 显示路况城市
        /// <summary>
        /// 显示路况城市
        /// </summary>
        /// <param name="xmlMTrafficModel">显示路况信息</param>
        public void ShowChatViewTraffic(XMLTrafficModel xmlMTrafficModel)
        {
                SetChatViewTraffic(xmlMTrafficModel);
        }

        /// <summary>
        /// 添加路况城市内容到屏幕
        /// </summary>
        /// <param name="xmlMTrafficModel">路况信息</param>
        public void SetChatViewTraffic(XMLTrafficModel xmlMTrafficModel)
        {
        }

        /// <summary>
        /// 获取话题要显示和播放得信息
        /// </summary>
        /// <returns></returns>
        public List<AppModel> GetTrafficInFo()
        {
            return EngineView.TrafficInFo;
        }
        #endregion

        #region 打开URL方法
        /// <summary>
        /// 根据URL，打开默认浏览器，并且在其中打开URL
        /// </summary>
        /// <param name="url"></param>
        public void OpenUrl(string url)
        {
            // Opening is left entirely to AppController; this class does no checks on the url.
            AppController.OpenUrl(url);
        }
        #endregion

        #region 启动图片识别界面
        /// <summary>
        /// 启动图片识别界面
        /// </summary>
        private void ShowImgRecognition()
        {
            
            Const.Patcher.BeginInvoke(new Action(delegate()
            {
            }), null);
           
        }
        #endregion

        #region 隐藏图片识别界面
        /// <summary>
        /// 隐藏图片识别界面
        /// </summary>
        public void HiddenImgRecognition()
        {
            mainView.HiddenImgRecognition();
        }

        #endregion

        #region 得到当前识别状态
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public SpeechState GetSpeechState()
        {
            return EngineController.GetSpeechState();
        }
        #endregion

        #region 监听唤醒
        /// <summary>
        /// 设置是否监听唤醒
        /// </summary>
        /// <param name="flage">true 监听唤醒,false</param>
        public void SetWakeState(bool wakeOn)
        {
            // The state is read once here, and both branches below decide on that snapshot.
            SpeechState speechState = GetSpeechState();
            Log.Info("MainWindow  | SetWakeState |  flage=" + wakeOn+" current state="+speechState);
            // Wake listening starts only when the engine is idle and waking is on in the
            // settings, never over recording, recognizing or speech. It stops only when the
            // engine is currently waking. Every other combination does nothing, so repeated
            // calls with the same flag never restart or double-stop listening.
            EngineConfig engineConfig = engineConfigManager.Select();
            if (wakeOn == true && speechState == SpeechState.SPEECH_STATE_IDEL
                && engineConfig != null && engineConfig.IsWake)
            {
                EngineController.StartWakeListen();
            }
            else if (wakeOn == false && speechState == SpeechState.SPEECH_STATE_START_WAKE)
            {
                mainView.StopWakeView();
                EngineController.StopWakeListen();
            }
        }
        /// <summary>
        /// 保持唤醒状态
        /// </summary>
        public void StartWakeListen()
        {
            EngineController.StartWakeListen();
        }

        /// <summary>
        /// 设置保存发音人后，把新的发音人即时交给引擎
        /// </summary>
        public void SetSpeaker()
        {
            // The speaker goes through GetSpeakerName first, so the controller receives the mapped
            // voice name rather than a numeric code such as "3".
            EngineController.SetSpeaker(GetSpeakerName());
        }
        #endregion

        #region 界面跳转引擎接口
        /// <summary>
        /// 显示设置界面
        /// </summary>
        public void ShowSetPage()
        {
        }

        /// <summary>
        /// 显示聊天界面
        /// </summary>
        public void ShowChatPage()
        {
        }
        #endregion

        #region 设置界面调用
        /// <summary>
        /// 如果在唤醒状态下设置界面麦克占用产生的ERROR
        /// </summary>
        public void ShowImgBreath()
        {
            mainView.StartWakeView();
        }

        /// <summary>
        /// 早唤醒状态下设置界面麦克风占用产生的ERROR
        /// </summary>
        public void HideImgBreath()
        {
            mainView.StopWakeView();
        }

        /// <summary>
        /// 切换唤醒状态
        /// </summary>
        /// <param name="awakeState">true:直接开启false：直接关闭</param>
        public void ChangeAwakeState(bool awakeState)
        {
            // Queued through Const.Patcher; true starts the wake view and false stops it, with no
            // call to the engine itself.
            Const.Patcher.BeginInvoke(new Action(delegate()
            {
                if (awakeState)
                {
                    ShowImgBreath();
                }
                else
                {
                    HideImgBreath();
                }
            }), null);
        }
        #endregion

        #region 播放提示信息APP名称等
        /// <summary>
        /// 播放提示信息APP名称等
        /// </summary>
        /// <param name="message">消息内容</param>
        public void PlayTip(string message, ChatType chatType, bool isPlay, ChatShowType chatShowType, bool isSaveChatMessage, bool isShowArea)
        {
            EngineController.PlayTip(message, chatType, isPlay, chatShowType, isSaveChatMessage, isShowArea);
        }

        /// <summary>
        /// 播放提示信息APP名称等
        /// </summary>
        /// <param name="message">消息内容</param>
        public void PlayTip(string message, ChatType chatType, bool isPlay,TipInfoType tipInfoType,ChatShowType chatShowType, bool isSaveChatMessage, bool isShowArea,params object[] paramArgs)
        {
            EngineController.PlayTip(message, chatType, isPlay,tipInfoType,chatShowType, isSaveChatMessage, isShowArea,paramArgs);
        }
        #endregion

        #region 唤醒窗口
        public void HiddenAllWindow()
        {
        }
        public void ShowAllWindow()
        {

        }
        /// <summary>
        /// 释放引擎资源
        /// </summary>
        public void DestroyEngine()
        {
            EngineController.DestroyEngine();
        }
        /// <summary>
        /// 退出
        /// </summary>
        public void ExitApplication()
        {
            // Every process named VoiceAssistant or VoiceAssistant.vshost is ended with Kill,
            // which skips its normal shutdown; if this process has one of those names it ends here
            // as well, before Shutdown is reached.
            Process[] processes = Process.GetProcessesByName("VoiceAssistant");
            foreach (Process process in processes)
            {
                process.Kill();
            }
            processes = Process.GetProcessesByName("VoiceAssistant.vshost");
            foreach (Process process in processes)
            {
                process.Kill();
            }
            System.Windows.Application.Current.Shutdown();
        }
        #endregion

        #region 隐藏对话框的播放声音图片的方法
        public void HiddenDialogWindow()
        {
            // Hiding the dialog's play-sound picture is done through the view's TTSCallBack.
            mainView.TTSCallBack();
        }
        #endregion

        #region 改变聊天框播放图片状态
        /// <summary>
        /// 改变聊天框播放图片状态
        /// </summary>
        public void ChangePlayImage()
        {
        }
        #endregion

        #region 获取引擎参数
        /// <summary>
        /// 获取引擎参数
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetParamByKey()
        {
            Dictionary<string, string> paramsList = new Dictionary<string, string>();
            // Returns the controller's dictionary as it is; the empty dictionary created above is
            // replaced and not used.
            paramsList = EngineController.GetParamByKey();
            return paramsList;
        }
        #endregion

        #region 激活窗口
        /// <summary>
        /// 激活窗口
        /// </summary>
        public void ActivateMainWindow()
        {
            // Queued through Const.Patcher; the window is shown and its "min" text set to the
            // hide-window label only when it is not already visible, while TopMostAllWindow runs
            // every time.
            Const.Patcher.BeginInvoke(new Action(delegate()
            {
                if (MainView.GetInstance().Visibility != Visibility.Visible)
                {
                    MainView.GetInstance().Show();
                    MainView.GetInstance().min.Text = "隐藏窗口";
                }
                mainView.TopMostAllWindow();
            }), null);
        }
        #endregion

        #region 改变天气播报图片
        /// <summary>
        /// 改变天气播报图片
        /// </summary>
        public void ChangeWeatherVoiceImg()
        {
        }
        #endregion

        #region 清空屏幕信息根据音色对应不同屏幕背景
        /// <summary>
        /// 清空屏幕信息
        /// </summary>
        public void ClearScreen()
        {
            EngineController.ClearScreen();
        }

        /// <summary>
        /// 清空屏幕信息根据音色对应不同屏幕背景
        /// </summary>
        public void ClearScreenUI()
        {
        }

        private void RemoveWeatherVoiceBroadCast()
        {
        }
        #endregion

        #region 检查更新
        public void CheckUpdater()
        {
            // The check runs only when no automatic update is active; otherwise this method does
            // nothing.
            if (!Updater.Instance.IsActiveAutoUpdate())
            {
                // tempIndexFlag is reset to 0 before each manual check.
                Updater.tempIndexFlag = 0;
                //检查第三方应用号
                string updateStatus = Updater.Instance.CheckUpdateStatus(Const.AppID, Const.GetResourceListRemoteUrl, Const.GetDownResourceRemoteUrl, false, Const.ReminderUpdatePath);
                // Only the status meaning "no update" is handled here; any other status returns
                // without further action in this method.
                if (updateStatus == "不更新")
                {
                    Const.Patcher.BeginInvoke(new Action(delegate ()
                    {
                        // If a window titled "version update" is already open, it is sent
                        // WM_SYSCOMMAND with SC_CLOSE, the standard Win32 close command, and
                        // brought to the front. Otherwise an alert saying the version is already
                        // current is shown centred and closes when its confirm button is clicked.
                        IntPtr MessHwnd = WinApiWrapper.FindWindow(null, "版本更新");
                        if (MessHwnd != IntPtr.Zero)
                        {
                            const uint WM_SYSCOMMAND = 0x0112;
                            const int SC_CLOSE = 0xF060;
                            WinApiWrapper.SendMessage(MessHwnd, WM_SYSCOMMAND, SC_CLOSE, 0);
                            WinApiWrapper.SetForegroundWindow(MessHwnd);
                        }
                        else
                        {
                            AlertMessageBox box = new AlertMessageBox("版本更新", "", "目前已经是最新版本", "", "确定", null);
                            box.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            box.btnYes.Click += (s, e) => { box.Close(); };
                            box.Show();
                        }
                    }), null);
                }
            }
        }
        #endregion

        #region 显示HTML方法
        /// <summary>
        /// 显示Html方法
        /// </summary>
        /// <param name="url">加载的url</param>
        /// <param name="title">显示title</param>
        public void ShowHtml(string url, string title,string style)
        {
            htmlPage.ShowHTML(url, title, style);
        }
        #endregion

        #region 获取是否正在搜索
        /// <summary>
        /// 获取是否正在搜索
        /// </summary>
        /// <returns>返回是否正在搜索</returns>
        public bool GetSearchText()
        {
            return EngineController.GetSearchText();
        }
        #endregion

        #region 设置是否正在搜索
        /// <summary>
        /// 设置是否正在搜索
        /// </summary>
        /// <param name="flag">是否再搜索状态true正在搜索</param>
        public void SetSearchText(bool flag)
        {
            EngineController.SetSearchText(flag);
        }
        #endregion

        #region 显示PM2.5
        /// <summary>
        /// 显示PM2.5
        /// </summary>
        /// <param name="city">城市</param>
        /// <param name="quality">天气</param>
        /// <param name="strAqi">质量</param>
        public void ShowPM25(string city, string quality, string strAqi)
        {
            // The text meaning "unknown" stays when no band matches, which is the case for an AQI
            // of zero or below.
            string pm25Say="未知";
            // int.Parse throws on null, non-numeric or out-of-range text, and nothing in this
            // method catches it.
            int aqi= int.Parse(strAqi);
            // The bands do not overlap, so at most one branch sets the text. Upper bounds 50, 100,
            // 150, 200, 300 and 500 are inclusive: "120" falls in 100 to 150 and gets the
            // light-pollution text, "50" gets the best band and "501" the last one.
            if(0<aqi&&aqi<=50)
            {
                pm25Say = "今天空气太好啦，出去呼吸呼吸新鲜空气吧，亲近大自然~";
            }
            if(50<aqi&&aqi<=100)
            {
                pm25Say = "今天空气不错哦，出去活动下吧，松松筋骨伸伸懒腰~";
            }
            if(100<aqi&&aqi<=150)
            {
                pm25Say = "今天空气轻度污染，老弱病人群尽量少出门，或戴口罩。";
            }
            if(150<aqi&&aqi<=200)
            {
                pm25Say = "今天空气不太好，呼吸都有点难受，外出记得戴口罩哦，减少高强度户外活动。";
            }
            if(200<aqi&&aqi<=300)
            {
                pm25Say = "空气太差啦！应减少户外活动，外出最好戴专业口罩。家里放台空气净化器吧~";
            }
            if(300<aqi&&aqi<=500)
            {
                pm25Say = "空气严重污染！应避免外出，关好门窗。家里放台空气净化器吧~";
            }
            if(aqi>500)
            {
                pm25Say = "空气污染爆表啦！抱着氧气瓶在家念经，祈祷污染快点过去…";
            }
            // The original string, not the parsed number, is passed to the page together with the
            // chosen text.
            pmPage.ShowPM25(city, quality, strAqi, pm25Say);
        }             
        #endregion

        #region 显示PM25方法修改 由JSON方式改成XML方式交互
        public void GetPMFrist()
        {
            EngineController.GetPMFrist();
        }
        #endregion
    }
}
