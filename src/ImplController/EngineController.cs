/*
 * Runs voice interactions as a state machine guarded by stateLock. speechState moves among Idle,
 * Wake, Recording, Recognizing and PlayText, and speakId lets a newer speech leave an older
 * speech's completion without effect. Recording starts in StartRecognize or StartSMS and ends in
 * End, reached either from the user or from the engine's speech-ended callback. Dictation goes to
 * the Weibo box or the input box; other text is understood by the engine. RecCallBack dispatches
 * the SemanticResult by service name to handlers for weather, stock, media, Weibo, reminders,
 * system commands and apps. Replies pass through PlayTip to the chat area and Speak, and Rewake
 * resumes wake listening once idle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.IController;
using Com.Milefen.IEngineHelper;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.Service.Interface;
using Com.Milefen.ViewHandle;
using SpeechEngine;

namespace Main.ImplController
{
    /// <summary>
    /// 引擎控制器：驱动语音引擎（识别、合成、唤醒、语义），把结果经IEngineView/IMainView交给显示它的视图。
    /// 每次StartRecognize、EndRecognize、StopRecognize、StartSMS都以一个回调结束，让麦克风重新可点。
    /// </summary>
    public class EngineController : IEngineController
    {
        #region 定义字段
        private static readonly string TAG = "EngineController";
        /// <summary>
        /// Used for sessions, understanding, speech and wake listening. Its Params dictionary
        /// carries voice_name.
        /// </summary>
        private readonly Engine engine;
        private readonly IEngineView engineView;
        private readonly IMainView mainView;
        /// <summary>
        /// Both media fields share IMediaService. Media picks musicService for the "music" service
        /// and videoService otherwise.
        /// </summary>
        private readonly IMediaService musicService;
        private readonly IMediaService videoService;
        private readonly IMusicView musicView;
        private readonly IPhotoController photoController;
        private readonly IWeiBoView weiBoView;
        private readonly IRemindView remindView;
        private readonly ISystemView systemView;
        private readonly IAppView appView;

        /// <summary>
        /// Guards speechState and speakId, and smsOver where recording starts and ends. StartWake
        /// and StopWake run inside it in Rewake and BeginRecording, so checking the state and
        /// switching the engine happen as one step.
        /// </summary>
        private readonly object stateLock = new object();
        /// <summary>
        /// End treats only Recording as a live session, Rewake starts wake only from Idle, and a
        /// speech completion resets only PlayText.
        /// </summary>
        private SpeechState speechState = SpeechState.Idle;
        /// <summary>听写是否结束（false表示正在听写）</summary>
        private bool smsOver = true;
        /// <summary>听写的文字是否写入微博框</summary>
        private bool isWeiBoSms;
        /// <summary>
        /// Only stored and returned here, through SetSearchText and GetSearchText.
        /// </summary>
        private bool isSearchText;
        /// <summary>是否在对诗</summary>
        private bool isPoem;
        /// <summary>
        /// The last weather result, set by Weather or lazily by GetXMLWeatherModel. It stays null
        /// until one of them gets a forecast.
        /// </summary>
        private XMLWeatherModel xmlWeatherModel;
        /// <summary>播报的序号：被新的播报或停止取代的播报不再回调</summary>
        private int speakId;
        #endregion

        #region 构造
        /// <summary>
        /// 构造函数：由启动程序创建，传入语音引擎替身和命令所到的视图、服务
        /// （EngineView、MainViewHandle、MediaMusicService、MediaVideoService、MusicViewHandle、
        /// PhotoController、WeiBoView、RemindViewHandle、SystemViewHandle、AppViewHandle）
        /// </summary>
        public EngineController(Engine engine, IEngineView engineView, IMainView mainView,
            IMediaService musicService, IMediaService videoService, IMusicView musicView,
            IPhotoController photoController, IWeiBoView weiBoView, IRemindView remindView,
            ISystemView systemView, IAppView appView)
        {
            // Stores the references only; no engine work happens until InitEngine.
            this.engine = engine;
            this.engineView = engineView;
            this.mainView = mainView;
            this.musicService = musicService;
            this.videoService = videoService;
            this.musicView = musicView;
            this.photoController = photoController;
            this.weiBoView = weiBoView;
            this.remindView = remindView;
            this.systemView = systemView;
            this.appView = appView;
        }
        #endregion

        #region 识别
        /// <summary>
        /// 启动引擎：设定发音人（EngineView.EngineInit在后台线程调用）
        /// </summary>
        public void InitEngine(string speakerName)
        {
            // Setting voice_name before anything is spoken makes the first speech use this
            // speaker.
            engine.Params["voice_name"] = speakerName;
            Log.Info(TAG + " | InitEngine | " + speakerName);
            EngineConfig engineConfig = new EngineConfigManager().Select();
            // Settings are read fresh here. Wake listening starts only when a config exists and
            // IsWake is on.
            if (engineConfig != null && engineConfig.IsWake)
            {
                StartWakeListen();
            }
        }

        /// <summary>
        /// 换发音人（设置保存后），下一次播报起生效
        /// </summary>
        public void SetSpeaker(string speakerName)
        {
            engine.Params["voice_name"] = speakerName;
        }

        /// <summary>
        /// 开始识别：录音中，有交来的文字时随后自动结束
        /// </summary>
        public void StartRecognize(SeceneType seceneType)
        {
            Log.Info(TAG + " | StartRecognize | " + seceneType);
            // Cuts off any speech before recording starts. That speech's completion will later
            // find the state changed and return without effect.
            StopChatPlay();
            // Switches the state to Recording, stopping wake listening first if it was on.
            BeginRecording(false);
            engineView.StartRecCallBack();
            // OnSpeechEnded is the engine's callback for when it judges the speaker finished. It
            // and a manual EndRecognize both call End, and the state check there lets only the
            // first one through.
            engine.SessionBegin(OnSpeechEnded);
        }

        /// <summary>
        /// 结束录音并识别：先EndRecCallBack，再RecResultCallBackByView或RecErrorInitState；
        /// 已不在录音（引擎已判定说完）时只让麦克风可点
        /// </summary>
        public void EndRecognize()
        {
            // A false result means another caller already left Recording, so no second SessionEnd
            // is made.
            if (!End())
            {
                engineView.RecErrorResultCallBack();
            }
        }

        /// <summary>
        /// 引擎检测到说完话（交来的文字）：结束录音
        /// </summary>
        private void OnSpeechEnded()
        {
            // The result is ignored: if EndRecognize got there first, nothing more is needed.
            End();
        }

        /// <summary>
        /// 结束录音并交出结果，不在录音时返回false
        /// </summary>
        private bool End()
        {
            bool isDictation;
            // The state check and the switch to Recognizing happen under one lock, so two callers
            // cannot both pass it.
            lock (stateLock)
            {
                if (speechState != SpeechState.Recording)
                {
                    return false;
                }
                speechState = SpeechState.Recognizing;
                // Dictation mode is captured before smsOver is reset, because smsOver is its only
                // record. For example, StartSMS left it false, so isDictation becomes true.
                isDictation = !smsOver;
                smsOver = true;
            }
            // The view is told recording has ended before the engine is asked for the text.
            engineView.EndRecCallBack();
            string text = engine.SessionEnd();
            Log.Info(TAG + " | EndRecognize | text=" + text);
            // Dictation text skips understanding here; EndDictation handles empty text itself.
            if (isDictation)
            {
                EndDictation(text);
            }
            else if (string.IsNullOrEmpty(text))
            {
                // Empty text returns the state to Idle, speaks the no-input tip without saving it
                // to chat, and resets the view. Wake resumes when that tip's completion runs.
                SetState(SpeechState.Idle);
                PlayTip(SpeechTip.tip_no_speech_input, ChatType.Pc, true, ChatShowType.DefaultView, false, true);
                engineView.RecErrorInitState();
            }
            else
            {
                // Understanding runs while the state is still Recognizing. Idle is set only once a
                // result exists, and the view receives it with the focus derived from its service.
                SemanticResult result = engine.Understand(text);
                SetState(SpeechState.Idle);
                engineView.RecResultCallBackByView(new ResultMessage<bool, object>(true, result), GetFocus(result));
            }
            return true;
        }

        /// <summary>
        /// 取消识别
        /// </summary>
        public void StopRecognize()
        {
            // The engine session is cancelled before the lock is taken, then Idle is forced
            // whatever the previous state was. A later End from the engine callback then finds no
            // Recording and does nothing.
            engine.SessionCancel();
            lock (stateLock)
            {
                smsOver = true;
                speechState = SpeechState.Idle;
            }
            engineView.StopRecognizeCallBack();
            // Rewake runs after the view callback and acts only if the state is still Idle and
            // wake is enabled.
            Rewake();
        }

        /// <summary>
        /// 开始听写：文字写入微博框或主窗口输入框
        /// </summary>
        public void StartSMS()
        {
            // Same order as StartRecognize, but with dictation mode on, so End routes the text to
            // EndDictation. Both StartSmsCallBack and StartRecCallBack fire.
            StopChatPlay();
            BeginRecording(true);
            engineView.StartSmsCallBack();
            engineView.StartRecCallBack();
            engine.SessionBegin(OnSpeechEnded);
        }

        /// <summary>
        /// 改为录音：与点击麦克风、听写热键一样先停止唤醒监听（录音时不监听唤醒词）；
        /// 检查唤醒、停止唤醒和改为录音在同一个锁内，与Rewake互斥
        /// </summary>
        private void BeginRecording(bool isDictation)
        {
            bool isWake;
            lock (stateLock)
            {
                isWake = speechState == SpeechState.Wake;
                if (isWake)
                {
                    // Stopping wake inside the lock keeps Rewake from restarting it between the
                    // check and the switch to Recording.
                    engine.StopWake();
                }
                if (isDictation)
                {
                    // Plain recognition leaves smsOver untouched, so End treats it as dictation
                    // only if smsOver was already false.
                    smsOver = false;
                }
                speechState = SpeechState.Recording;
            }
            if (isWake)
            {
                // The view update runs outside the lock.
                engineView.ChangeAwakeState(false);
            }
        }

        /// <summary>
        /// 为微博框开始听写（微博发布面板打开时）
        /// </summary>
        public void StartWeiBoSms()
        {
            // Set before StartSMS so the dictated text lands in EndDictation's Weibo branch.
            isWeiBoSms = true;
            StartSMS();
        }

        /// <summary>
        /// 微博框关闭（发布或取消）后听写不再写入微博框
        /// </summary>
        public void StopWeiBoSms()
        {
            isWeiBoSms = false;
        }

        public bool GetSmsOver()
        {
            return smsOver;
        }

        public void SetSmsOver(bool isOver)
        {
            // Setting this to false makes the next End treat its session as dictation.
            smsOver = isOver;
        }

        public SpeechState GetSpeechState()
        {
            lock (stateLock)
            {
                return speechState;
            }
        }

        /// <summary>
        /// 每次识别前重置：停止正在播放的语音
        /// </summary>
        public void InitState()
        {
            // Only stops speech; speechState changes only if it was PlayText.
            StopChatPlay();
        }

        /// <summary>
        /// 交来的文字（WM_COPYDATA或输入框）作为下一次识别的语音
        /// </summary>
        public void InitPressureTestState(string path)
        {
            engine.SetAudioText(path);
        }

        /// <summary>
        /// 听写结束：微博框打开时写入（“发送”“取消”为命令），否则写入输入框
        /// </summary>
        private void EndDictation(string text)
        {
            // Idle is set first so the Rewake at the end can start wake listening.
            SetState(SpeechState.Idle);
            if (!string.IsNullOrEmpty(text))
            {
                if (isWeiBoSms)
                {
                    // Text for the Weibo box is still understood, so a Weibo command other than
                    // OPEN acts on the panel instead of being typed into it: SEND publishes and
                    // any other operation cancels. An OPEN command, or text for any other service,
                    // is appended as plain text.
                    SemanticResult result = engine.Understand(text);
                    if (result.Service == "weibo" && result.Operation != "OPEN")
                    {
                        WeiBo(result);
                    }
                    else
                    {
                        weiBoView.AppendPublishContent(text, false);
                    }
                }
                else
                {
                    // Outside Weibo-box mode, the text goes to the main input list.
                    mainView.BindListBox(text);
                }
            }
            // Serves as the signal that re-enables the microphone, even after successful
            // dictation.
            engineView.RecErrorResultCallBack();
            Rewake();
        }

        private void SetState(SpeechState state)
        {
            lock (stateLock)
            {
                speechState = state;
            }
        }

        /// <summary>
        /// 命令对应的焦点（决定麦克风皮肤）
        /// </summary>
        private static Focus GetFocus(SemanticResult result)
        {
            // Unlisted services get Focus.Default. For video, PLAY maps to F_Video and every other
            // operation to F_VideoPlay; for example, PAUSE gives F_VideoPlay.
            switch (result.Service)
            {
                case "weather": return Focus.Weather;
                case "pm25": return Focus.PM2_5;
                case "stock": return Focus.F_Stock;
                case "music":
                case "ringtone": return Focus.F_Music;
                case "video": return result.Operation == "PLAY" ? Focus.F_Video : Focus.F_VideoPlay;
                case "app": return Focus.App;
                case "websearch": return Focus.Search;
                default: return Focus.Default;
            }
        }
        #endregion

        #region 识别结果
        /// <summary>
        /// 执行识别出的命令（视图在后台线程调用）
        /// </summary>
        public void RecCallBack(ResultMessage<bool, object> result, Focus focus)
        {
            // A null result, or a message that is not a SemanticResult, is treated as no speech.
            // The tip is spoken and this method returns before Rewake; the tip's completion
            // rewakes instead.
            SemanticResult sr = result == null ? null : result.Message as SemanticResult;
            if (sr == null)
            {
                PlayTip(SpeechTip.tip_no_speech_input, ChatType.Pc, true, ChatShowType.DefaultView, false, true);
                return;
            }
            Log.Info(TAG + " | RecCallBack | " + sr.Service + " " + sr.Operation);
            // The recognized sentence is echoed as the user's text, saved but not spoken.
            engineView.ChatMessage(sr.Text, ChatType.Txt, ChatShowType.DefaultView, true, false);
            // 首次引导：第4步的命令结果进入第5步（关闭音乐窗口时显示开始体验）；第1步到第2步在Play中交出歌曲时
            if (CommonUtils.isFristOpen && CommonUtils.stepCount == 4)
            {
                CommonUtils.stepCount++;
            }
            // Any command outside weibo ends Weibo-box mode, so later dictation goes to the input
            // box.
            if (sr.Service != "weibo")
            {
                isWeiBoSms = false;
            }
            // 对诗中说了别的命令（不是没听懂的句子）时结束对诗
            if (sr.Service != "poem" && sr.Operation != "UNKNOWN")
            {
                InitPoemState();
            }
            // An exception from any handler is logged and answered with a network-error reply.
            // Rewake still runs afterwards.
            try
            {
                Act(sr);
            }
            catch (Exception e)
            {
                Log.Error(TAG + " | RecCallBack | " + e.Message);
                Reply("网络异常，请稍后重试");
            }
            // 不播报也不录音的命令（如没有帐号时的发微博）也回到唤醒监听
            Rewake();
        }

        private void Act(SemanticResult sr)
        {
            // The name slot is used only by the app branch; music and video read it again in
            // Media.
            string name = sr.Slot("name");
            switch (sr.Service)
            {
                case "weather":
                    Weather(sr);
                    break;
                case "pm25":
                    // With no air data, the reply names the city slot and nothing is kept or
                    // shown.
                    if (sr.Air == null)
                    {
                        Reply("暂时没有" + sr.Slot("city") + "的空气质量");
                        break;
                    }
                    // KeepAir runs before display so GetPmParams later returns this city.
                    KeepAir(sr.Air);
                    engineView.ShowPM25(sr.Air.City, sr.Air.Quality, sr.Air.Aqi.ToString());
                    Reply(string.Format("{0}空气质量{1}，指数{2}", sr.Air.City, sr.Air.Quality, sr.Air.Aqi));
                    break;
                case "stock":
                    // A missing quote arrives as null and is answered inside Stock.
                    Stock(sr.Stock);
                    break;
                case "music":
                case "video":
                    Media(sr);
                    break;
                case "ringtone":
                    musicView.PlayCurrentDiyRingByVoice();
                    break;
                case "photo":
                    photoController.LoadPhotos(sr.Slot("keyword"));
                    break;
                case "weibo":
                    WeiBo(sr);
                    break;
                case "reminder":
                    Reminder(sr);
                    break;
                case "system":
                    if (sr.Operation == "CANCEL")
                    {
                        // 与倒计时的取消按钮一样
                        systemView.SystemCmdOperateCancle();
                        Reply("好的，已取消");
                        break;
                    }
                    // CANCEL was handled above. Any operation other than LOGOFF and REBOOT,
                    // including an unknown one, leads to ShutDown.
                    if (sr.Operation == "LOGOFF") systemView.LogOff();
                    else if (sr.Operation == "REBOOT") systemView.Reboot();
                    else systemView.ShutDown();
                    Reply("好的，10秒后执行，可以点击取消");
                    break;
                case "app":
                    OpenApp(name);
                    break;
                case "website":
                    engineView.OpenUrl(sr.Slot("url"));
                    Reply("正在为您打开" + sr.Slot("url"));
                    break;
                case "websearch":
                    // Search results open in an HTML panel titled by the keyword, with style
                    // "Default".
                    engineView.ShowHtml(sr.Slot("url"), sr.Slot("keyword"), "Default");
                    Reply("正在为您搜索" + sr.Slot("keyword"));
                    break;
                case "message":
                    // Messages are read from storage on each request, and the reply states the
                    // count; an empty list gets a no-messages reply instead.
                    List<MessageInfo> messages = new MessageInfoManager().SelectList();
                    mainView.LoadMessageUI(messages);
                    Reply(messages.Count > 0 ? string.Format("您有{0}条消息", messages.Count) : "暂时没有消息");
                    break;
                case "help":
                    mainView.ShowWindow(WindowType.HelperTip);
                    Reply(sr.Answer);
                    break;
                case "poem":
                    // Poem mode stays on until an understood command for another service calls
                    // InitPoemState. The operation picks the chat style: NEXT shows success, WHOLE
                    // shows the whole poem, and anything else uses the default view.
                    isPoem = true;
                    PlayTip(sr.Answer, ChatType.Pc, true, sr.Operation == "NEXT" ? ChatShowType.SuccessPoetry
                        : sr.Operation == "WHOLE" ? ChatShowType.WholePoetry : ChatShowType.DefaultView, true, true);
                    break;
                default:
                    // In poem mode, an UNKNOWN result is answered as a failed line instead of with
                    // the engine's answer. Outside poem mode, sr.Answer is spoken.
                    if (isPoem && sr.Operation == "UNKNOWN")
                    {
                        PlayTip("这句我对不上来，换一句吧", ChatType.Pc, true, ChatShowType.FailPoetry, true, true);
                        break;
                    }
                    Reply(sr.Answer);
                    break;
            }
        }

        /// <summary>
        /// 天气：生成XMLWeatherModel交给天气界面（它显示并播报），保留给消息详情
        /// </summary>
        private void Weather(SemanticResult sr)
        {
            // With no forecast, the method replies and leaves the stored model unchanged.
            if (sr.Forecast == null)
            {
                Reply("暂时没有" + sr.Slot("city") + "的天气");
                return;
            }
            XMLWeatherModel model = ToWeatherModel(sr);
            // Stored before display so GetXMLWeatherModel returns this city later.
            xmlWeatherModel = model;
            // A weather result that carries air data also updates the PM2.5 fields and saves a
            // PM2.5 message.
            if (sr.Air != null)
            {
                KeepAir(sr.Air);
                mainView.ShowPMByWeather();
            }
            // The first forecast entry is taken as today. An empty list throws here, after the
            // model was stored; RecCallBack catches the exception and replies with its
            // network-error text.
            WeatherDay today = sr.Forecast[0];
            // Saved text example: city C, condition S, low 3, high 9 and wind W give
            // "C今天S，3°~9°，W".
            SaveMessage("Weather", string.Format("{0}今天{1}，{2}°~{3}°，{4}", model.City, today.Condition, today.Low, today.High, today.Wind));
            mainView.SetWeatherPageNew(model);
        }

        private static XMLWeatherModel ToWeatherModel(SemanticResult sr)
        {
            XMLWeatherModel model = new XMLWeatherModel();
            model.City = sr.Slot("city");
            model.Date = sr.Slot("date");
            // The tip names the forecast length; for example, three entries give "近3天".
            model.Tip = string.Format("只能查询{0}近{1}天的天气", model.City, sr.Forecast.Count);
            // Condition fills both the image key and the description of each day.
            model.ForecastList = sr.Forecast.Select(d => new WeatherInfo
            {
                Date = d.Date.ToString("yyyy-MM-dd"),
                Image = d.Condition,
                Description = d.Condition,
                LowestTemperature = d.Low.ToString(),
                HighestTemperature = d.High.ToString(),
                Wind = d.Wind
            }).ToList();
            return model;
        }

        /// <summary>
        /// 股票：换算成StockInFo交给股票界面（它显示并播报）
        /// </summary>
        private void Stock(StockQuote quote)
        {
            if (quote == null)
            {
                Reply("没有找到这只股票");
                return;
            }
            // Invariant culture keeps "." as the decimal separator whatever the system locale. The
            // "0.00" format pads to two places: 3.1 gives "3.10" and -0.5 gives "-0.50".
            CultureInfo c = CultureInfo.InvariantCulture;
            mainView.ShowStock(new StockInFo
            {
                StockName = quote.Name,
                StockType = quote.Code,
                StockNowPrice = quote.Now.ToString("0.00", c),
                StockChangeValue = quote.Change.ToString("0.00", c),
                StockChangeRange = quote.ChangeRange.ToString("0.00", c),
                StockTodayPrice = quote.Open.ToString("0.00", c),
                StockYesterdayPrice = quote.PreClose.ToString("0.00", c),
                StockMaxPrice = quote.High.ToString("0.00", c),
                StockMinPrice = quote.Low.ToString("0.00", c),
                StockDay = "今天"
            });
        }

        /// <summary>
        /// 音乐、视频：播放指定或随机的歌曲/视频，上一首、下一首、暂停、继续、播放模式
        /// </summary>
        private void Media(SemanticResult sr)
        {
            // Any service other than music uses the video service; Act routes only music and video
            // here.
            bool isMusic = sr.Service == "music";
            IMediaService service = isMusic ? musicService : videoService;
            ResultMessage<bool, string> result;
            switch (sr.Operation)
            {
                case "NEXT": result = service.Next(); break;
                case "PREVIOUS": result = service.Previous(); break;
                case "PAUSE": result = service.Pause(); break;
                case "RESUME": result = service.PlayGoOn(); break;
                case "STOP": result = service.Stop(); break;
                case "RANDOM": result = service.Disorder(); break;
                case "REPEAT": result = service.Repeat(); break;
                case "ORDER": result = service.Order(); break;
                case "SINGLECIRCLE": result = service.SingleCircle(); break;
                // Any operation not listed, PLAY included, goes to Play with the name slot.
                default: result = Play(service, isMusic, sr.Slot("name")); break;
            }
            // 播放歌曲时Result为false：音乐界面自己播报
            if (result != null && result.Result)
            {
                // A null result (Play has already replied about a missing item) or a false one
                // skips this reply.
                Reply(result.Message);
            }
        }

        private ResultMessage<bool, string> Play(IMediaService service, bool isMusic, string name)
        {
            SongInfo song;
            // With no name, a random item is picked: music draws from RandomShowSongList on the
            // saved music path, video from the service's base list.
            if (name == null)
            {
                List<SongInfo> songs = isMusic
                    ? mainView.RandomShowSongList(new UserInfoManager().Select().MusicPath)
                    : service.GetBaseSongList();
                // 随机取一首；音乐把它移到列表首位，PlaySong从列表的第一首数起
                song = songs == null || songs.Count == 0 ? null : songs[new Random().Next(songs.Count)];
                if (isMusic)
                {
                    if (song != null)
                    {
                        // Moving the chosen song to index 0 keeps the rest in order. Picking index
                        // 2 of [a, b, c, d] gives [c, a, b, d].
                        songs.Remove(song);
                        songs.Insert(0, song);
                    }
                    // Called even when no song was picked, with the list as it came back, which
                    // may be empty or null.
                    mainView.ShowMusicControlList(songs);
                }
            }
            else
            {
                // A named item is looked up by title first.
                song = service.GetMediaInfo(new SongInfo { Title = name }, isMusic ? MediaType.Music : MediaType.Video);
                // 歌名找不到时按歌手找（播放光良的歌）；找到的歌作为播放列表，上一首、下一首在其中
                if (isMusic && song == null)
                {
                    song = service.GetMediaInfo(new SongInfo { Artist = name }, MediaType.Music);
                }
                if (isMusic && song != null)
                {
                    mainView.ShowMusicControlList(new List<SongInfo> { song });
                }
            }
            if (song == null)
            {
                // Without a name, the reply asks for a media folder to be set; with one, it quotes
                // the name.
                Reply(name == null ? (isMusic ? "没有找到歌曲，请先设置音乐目录" : "没有找到视频，请先设置视频目录") : "没有找到" + name);
                // Returning null makes Media skip its own reply, so only this message is spoken.
                return null;
            }
            // 首次引导：第1步把歌曲交给音乐播放器时进入第2步（音乐窗口显示时倒计时；没有打开音乐窗口的结果留在第1步）
            if (isMusic && CommonUtils.isFristOpen && CommonUtils.stepCount == 1)
            {
                CommonUtils.stepCount++;
            }
            // PlaySong's ResultMessage goes back to Media, which speaks its Message only when
            // Result is true.
            return service.PlaySong(song);
        }

        /// <summary>
        /// 微博：打开发布框（随后听写写入），发送，取消
        /// </summary>
        private void WeiBo(SemanticResult sr)
        {
            if (sr.Operation == "OPEN")
            {
                // OPEN always shows the panel and turns on Weibo-box mode, even when it is already
                // open.
                isWeiBoSms = true;
                weiBoView.ShowPublish();
                return;
            }
            // Without Weibo-box mode, SEND or CANCEL is refused with a prompt to open the panel
            // first.
            if (!isWeiBoSms)
            {
                Reply("请先说“发微博”");
                return;
            }
            // The mode is cleared before acting, so after a send or cancel, later dictation goes
            // to the input box. Any operation other than SEND cancels.
            isWeiBoSms = false;
            if (sr.Operation == "SEND")
            {
                weiBoView.PublishWeiBo();
            }
            else
            {
                weiBoView.CancelPublish();
            }
        }

        /// <summary>
        /// 提醒：创建（提醒视图播报结果）或显示某天的提醒
        /// </summary>
        private void Reminder(SemanticResult sr)
        {
            // The slots are copied as given, including nulls.
            XMLReminderModel model = new XMLReminderModel
            {
                Content = sr.Slot("content"),
                DateTime = sr.Slot("datetime"),
                Date = sr.Slot("date"),
                Time = sr.Slot("time")
            };
            // VIEW shows that date's reminders and replies. Without a datetime slot, nothing is
            // created and the engine's answer is spoken. Otherwise the remind view creates the
            // reminder and reports the result itself.
            if (sr.Operation == "VIEW")
            {
                remindView.ReminderOperate(model, false);
                Reply(model.Date + "的提醒");
            }
            else if (model.DateTime == null)
            {
                Reply(sr.Answer);
            }
            else
            {
                remindView.ReminderOperate(model, true);
            }
        }

        /// <summary>
        /// 打开应用：已安装的直接运行，否则在应用列表中下载
        /// </summary>
        private void OpenApp(string name)
        {
            AppStoreInfo app = appView.GetCurrentApp(name);
            if (app == null)
            {
                Reply("没有找到应用" + name);
            }
            else if (app.appState == AppState.InStall && File.Exists(app.executePath))
            {
                Process.Start(app.executePath);
                Reply("正在为您打开" + name);
            }
            else
            {
                appView.OpenAppList(app);
                Reply("正在为您下载" + name);
            }
        }

        private void KeepAir(AirQuality air)
        {
            // City, quality and index go to static CommonUtils fields that GetPmParams reads. Each
            // call also saves a message.
            CommonUtils.pm25City = air.City;
            CommonUtils.pm25Quality = air.Quality;
            CommonUtils.pm25Aqi = air.Aqi.ToString();
            SaveMessage("PM25", string.Format("{0}空气质量{1}，指数{2}", air.City, air.Quality, air.Aqi));
        }

        private static void SaveMessage(string type, string content)
        {
            // Each call inserts a new message, so repeated queries give repeated messages. Time is
            // local time to the minute.
            new MessageInfoManager().Insert(new MessageInfo
            {
                Type = type,
                Content = content,
                Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm")
            });
        }

        /// <summary>
        /// 回答：显示在聊天区、播报并保存
        /// </summary>
        private void Reply(string message)
        {
            PlayTip(message, ChatType.Pc, true, ChatShowType.DefaultView, true, true);
        }
        #endregion

        #region 合成与提示
        /// <summary>
        /// 播报：状态PlayText，播完回到Idle（设置打开唤醒时回到唤醒监听）并通知视图隐藏对话；
        /// 设置关闭语音播报时不发声，立即算作播完
        /// </summary>
        public void Speak(string message)
        {
            Speak(message, false);
        }

        /// <summary>
        /// isRemind：提醒按它自己的语音提醒设置播报，不看语音播报（IsTip）
        /// </summary>
        private void Speak(string message, bool isRemind)
        {
            // Empty text returns without touching the state, so no completion runs and nothing
            // rewakes from here.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            int id;
            lock (stateLock)
            {
                // Every speech takes the next id, and its completion acts only if that id is still
                // the latest and the state is still PlayText. If speech 1 is followed by speech 2,
                // speakId is 2, so speech 1's completion returns without changing state.
                speechState = SpeechState.PlayText;
                id = ++speakId;
            }
            Action done = () =>
            {
                lock (stateLock)
                {
                    if (id != speakId || speechState != SpeechState.PlayText)
                    {
                        return;
                    }
                    speechState = SpeechState.Idle;
                }
                // Rewake and hiding the dialog run outside the lock.
                Rewake();
                engineView.HiddenDialogWindow();
            };
            // Settings are read for each speech. With IsTip off and no reminder, done runs at
            // once, so the state returns to Idle immediately and wake may resume.
            if (isRemind || new EngineConfigManager().Select().IsTip)
            {
                engine.Speak(message, done);
            }
            else
            {
                done();
            }
        }

        public void StopChatPlay()
        {
            // Stops engine speech, then drops PlayText to Idle while leaving other states alone. A
            // completion from the stopped speech finds the state changed and returns. No Rewake
            // happens here.
            engine.StopSpeak();
            lock (stateLock)
            {
                if (speechState == SpeechState.PlayText)
                {
                    speechState = SpeechState.Idle;
                }
            }
        }

        /// <summary>
        /// 提示：要求显示时显示在聊天区（调用方的类型换成聊天区显示的Txt、Pc、PcTip、PcNews），
        /// 要求保存时由聊天区保存，要求播报时播报
        /// </summary>
        public void PlayTip(string message, ChatType chatType, bool isPlay, ChatShowType chatShowType, bool isSaveChatMessage, bool isShowArea)
        {
            PlayTip(message, chatType, isPlay, chatShowType, isSaveChatMessage, isShowArea, false);
        }

        private void PlayTip(string message, ChatType chatType, bool isPlay, ChatShowType chatShowType, bool isSaveChatMessage, bool isShowArea, bool isRemind)
        {
            // Empty messages are dropped entirely, neither shown nor spoken.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            if (isShowArea)
            {
                // Txt, PcTip and PcNews pass through unchanged; any other chat type is shown as
                // Pc.
                ChatType shown = chatType == ChatType.Txt || chatType == ChatType.PcTip || chatType == ChatType.PcNews ? chatType : ChatType.Pc;
                engineView.ChatMessage(message, shown, chatShowType, isSaveChatMessage, isPlay);
            }
            if (isPlay)
            {
                Speak(message, isRemind);
            }
        }

        /// <summary>
        /// 提示：paramArgs为消息的格式参数；提醒不看语音播报设置，按设置的播报次数重复播报
        /// </summary>
        public void PlayTip(string message, ChatType chatType, bool isPlay, TipInfoType tipInfoType, ChatShowType chatShowType, bool isSaveChatMessage, bool isShowArea, params object[] paramArgs)
        {
            // Formatting happens only when arguments are given, so a message containing braces
            // passes unchanged without them. For example, "Remind at {0}" with 9 gives "Remind at
            // 9".
            if (paramArgs != null && paramArgs.Length > 0 && message != null)
            {
                message = string.Format(message, paramArgs);
            }
            // Only the two HideIntellect remind tip types count as reminders.
            bool isRemind = tipInfoType == TipInfoType.HideIntellect_RemindText || tipInfoType == TipInfoType.HideIntellect_RemindsText;
            PlayTip(message, chatType, isPlay, chatShowType, isSaveChatMessage, isShowArea, isRemind);
            // A broadcastTimes of "2" speaks the reminder a second time. That second Speak takes a
            // new id, so the first speech's completion has no effect. Any other value, or a
            // missing config, means it is spoken once.
            if (isPlay && isRemind)
            {
                ReminderConfig config = new RemindConfigManager().Select();
                if (config != null && config.broadcastTimes == "2")
                {
                    Speak(message, true);
                }
            }
        }
        #endregion

        #region 唤醒
        /// <summary>
        /// 命令结束：空闲且设置中打开了唤醒时回到唤醒监听（开始识别时已停止；还在播报时由播完回到）；
        /// 检查空闲和改为唤醒在同一个锁内，与开始录音互斥
        /// </summary>
        private void Rewake()
        {
            // The config is read on every call. With wake off, nothing changes and the state stays
            // Idle.
            if (!new EngineConfigManager().Select().IsWake)
            {
                return;
            }
            lock (stateLock)
            {
                // Any state but Idle means recording, speech or wake is still active, so returning
                // to wake is left to that path.
                if (speechState != SpeechState.Idle)
                {
                    return;
                }
                engine.StartWake();
                speechState = SpeechState.Wake;
            }
            engineView.ChangeAwakeState(true);
        }

        public void StartWakeListen()
        {
            // Unlike Rewake, this does not check the state: it starts wake and sets Wake whatever
            // the current state.
            engine.StartWake();
            SetState(SpeechState.Wake);
            engineView.ChangeAwakeState(true);
        }

        public void StopWakeListen()
        {
            // Stops the engine's wake listening unconditionally, but changes the state only if it
            // was Wake, so a recording or speech in progress keeps its state.
            engine.StopWake();
            lock (stateLock)
            {
                if (speechState == SpeechState.Wake)
                {
                    speechState = SpeechState.Idle;
                }
            }
            engineView.ChangeAwakeState(false);
        }
        #endregion

        #region 其他
        public Dictionary<string, string> GetParamByKey()
        {
            // Returns a copy, so changes made by the caller do not reach engine.Params.
            return new Dictionary<string, string>(engine.Params);
        }

        public void ClearScreen()
        {
            engineView.ClearScreenUI();
        }

        public bool GetSearchText()
        {
            return isSearchText;
        }

        public void SetSearchText(bool flag)
        {
            isSearchText = flag;
        }

        public void DestroyEngine()
        {
            // Cancels the session, then stops speech and wake, then forces Idle. Any pending
            // speech completion then finds no PlayText and returns.
            engine.SessionCancel();
            engine.StopSpeak();
            engine.StopWake();
            SetState(SpeechState.Idle);
        }

        /// <summary>
        /// 查询默认城市的PM2.5并显示
        /// </summary>
        public void GetPMFrist()
        {
            // A fixed air-quality query for the default city. When the result has no air data,
            // nothing is shown or stored.
            SemanticResult sr = engine.Understand("空气质量");
            if (sr.Air != null)
            {
                KeepAir(sr.Air);
                engineView.ShowPM25(sr.Air.City, sr.Air.Quality, sr.Air.Aqi.ToString());
            }
        }

        /// <summary>
        /// 结束对诗
        /// </summary>
        public void InitPoemState()
        {
            isPoem = false;
        }

        /// <summary>
        /// 古诗词图片：引擎的对诗结果不带图片，数据文件也没有，所以没有图片（EngineView的同名方法也没有调用者）
        /// </summary>
        public string GetPoemPic()
        {
            return string.Empty;
        }

        /// <summary>
        /// 与关键字匹配的诗词图片名称：同上，没有图片，所以为空
        /// </summary>
        public List<string> GetPoemAllKeyWord()
        {
            return new List<string>();
        }

        /// <summary>
        /// 最近一次天气回答的数据；还没有时查询默认城市今天的天气
        /// </summary>
        public XMLWeatherModel GetXMLWeatherModel()
        {
            if (xmlWeatherModel == null)
            {
                // Queried only while nothing is stored. A result without a forecast leaves the
                // field null, so the next call queries again. Unlike Weather, this path saves no
                // message and shows nothing.
                SemanticResult sr = engine.Understand("今天天气");
                if (sr.Forecast != null)
                {
                    xmlWeatherModel = ToWeatherModel(sr);
                }
            }
            return xmlWeatherModel;
        }

        /// <summary>
        /// 最近一次空气质量：城市、等级、指数
        /// </summary>
        public List<string> GetPmParams()
        {
            if (string.IsNullOrEmpty(CommonUtils.pm25City))
            {
                // 重新启动后内存中没有：与天气一样重新查询
                SemanticResult sr = engine.Understand("空气质量");
                // Unlike GetPMFrist, this fresh result is not kept, so every call while pm25City
                // is empty queries again. The method returns null when the result has no air data.
                if (sr.Air == null)
                {
                    return null;
                }
                return new List<string> { sr.Air.City, sr.Air.Quality, sr.Air.Aqi.ToString() };
            }
            // Same order as the fresh path: city, quality, index.
            return new List<string> { CommonUtils.pm25City, CommonUtils.pm25Quality, CommonUtils.pm25Aqi };
        }
        #endregion
    }
}
