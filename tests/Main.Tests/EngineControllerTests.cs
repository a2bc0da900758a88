/*
 * Drives EngineController end to end with a scripted speech engine, a real SQLite database in a
 * temporary directory, and view interfaces faked by FakeView. FakeView is a DispatchProxy that
 * logs every call into one shared list. Each test feeds text through Say, then inspects the log:
 * which view methods ran, in what order and with which arguments, and the speech state the
 * controller ends in. The answer delegate built in the constructor does the views' part. It routes
 * RecResultCallBackByView back into the controller and returns values looked up in the answers
 * dictionary, either fixed or computed from the call's arguments. Tests change answers, stored
 * config rows or static CommonUtils fields to steer the controller down a chosen branch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.IController;
using Com.Milefen.IEngineHelper;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.Service.Interface;
using Com.Milefen.ViewHandle;
using Main.ImplController;
using Microsoft.Data.Sqlite;
using SpeechEngine;
using Xunit;

namespace Main.Tests
{
    /// <summary>
    /// 假视图：任何接口的调用都记下来（方法名和参数），返回值由Answer给出
    /// </summary>
    public class FakeView : DispatchProxy
    {
        /// <summary>
        /// One list is shared by all proxies of a test, so calls to different interfaces land in a
        /// single ordered log.
        /// </summary>
        public List<KeyValuePair<string, object[]>> Calls;
        /// <summary>
        /// Given the method name and arguments, it returns the value for the proxied call; a null
        /// result means no answer.
        /// </summary>
        public Func<string, object[], object> Answer;

        /// <summary>
        /// DispatchProxy.Create builds the instance itself, so the fields are filled in afterwards
        /// by casting the proxy to FakeView.
        /// </summary>
        public static T Create<T>(List<KeyValuePair<string, object[]>> calls, Func<string, object[], object> answer = null)
        {
            T proxy = Create<T, FakeView>();
            FakeView fake = (FakeView)(object)proxy;
            fake.Calls = calls;
            fake.Answer = answer;
            return proxy;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            // The lock guards the list because, as the dictation test shows, calls can arrive from
            // several threads at once.
            lock (Calls)
            {
                Calls.Add(new KeyValuePair<string, object[]>(method.Name, args));
            }
            // Answer runs after the lock is released; for RecResultCallBackByView it calls back
            // into the controller, which records further calls.
            object result = Answer == null ? null : Answer(method.Name, args);
            // A null result cannot be unboxed into a value-type return such as bool or an enum, so
            // the type's default is built instead: a bool method with no answer returns false.
            // Void is excluded because System.Void counts as a value type but cannot be created.
            if (result == null && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
            {
                result = Activator.CreateInstance(method.ReturnType);
            }
            return result;
        }
    }

    /// <summary>
    /// 引擎控制器：语音引擎替身、临时目录中的真实数据库，视图为记录调用的假实现
    /// </summary>
    [Collection("DataStore")]
    public class EngineControllerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
        private readonly List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();
        private readonly EngineController controller;
        private readonly MainController mainController;
        /// <summary>
        /// Return values are kept by method name; a value of type Func&lt;object[], object&gt; is
        /// called with the call's arguments instead of being returned as is.
        /// </summary>
        private readonly Dictionary<string, object> answers = new Dictionary<string, object>();
        /// <summary>
        /// Delay starts at zero; the broadcast test raises it to 60000 so a spoken reminder is
        /// still in PlayText when the state is read.
        /// </summary>
        private readonly Engine engine = new Engine { Delay = 0 };

        public EngineControllerTests()
        {
            // The path is set before the controller is built, as in the data store tests.
            SqliteHelper.DbPath = Path.Combine(dir, "test.db");
            // pm25City is static and shared across tests, so it is reset to keep a city stored by
            // an earlier test from leaking in.
            CommonUtils.pm25City = string.Empty;
            Func<string, object[], object> answer = (name, args) =>
            {
                // 与EngineView一样：识别结果经显示动画后交回控制器执行
                if (name == "RecResultCallBackByView")
                {
                    // The lambda reads the controller field at call time; the callback only comes
                    // during recognition, after construction has assigned it.
                    controller.RecCallBack((ResultMessage<bool, object>)args[0], (Focus)args[1]);
                }
                object value;
                // An unknown name leaves value null, so the proxy returns null or the value-type
                // default.
                answers.TryGetValue(name, out value);
                // 按参数作答
                Func<object[], object> byArgs = value as Func<object[], object>;
                return byArgs != null ? byArgs(args) : value;
            };
            // Two separate IMediaService fakes are passed, but both log into the same list, so the
            // log does not tell them apart.
            controller = new EngineController(engine, FakeView.Create<IEngineView>(calls, answer), FakeView.Create<IMainView>(calls, answer),
                FakeView.Create<IMediaService>(calls, answer), FakeView.Create<IMediaService>(calls, answer), FakeView.Create<IMusicView>(calls, answer),
                FakeView.Create<IPhotoController>(calls, answer), FakeView.Create<IWeiBoView>(calls, answer), FakeView.Create<IRemindView>(calls, answer),
                FakeView.Create<ISystemView>(calls, answer), FakeView.Create<IAppView>(calls, answer));
            // MainController gets its own IMainView proxy but shares the controller and the call
            // log.
            mainController = new MainController(FakeView.Create<IMainView>(calls, answer), controller);
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            // The directory exists only if the database was opened during the test.
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// 与WM_COPYDATA和输入框一样：交文字，再按麦克风
        /// </summary>
        private void Say(string text)
        {
            // Clearing the log first makes Call, Names and Replies see only this utterance's
            // calls.
            calls.Clear();
            controller.InitPressureTestState(text);
            // SetSmsOver(true) matches the state after a dictation has ended (the WeiBo test reads
            // false while dictating and true after), so the text is not appended as dictation.
            controller.SetSmsOver(true);
            controller.InitState();
            // The tests assert right after this returns, so with Delay at zero they rely on the
            // whole round, callbacks and reply included, finishing inside this call.
            controller.StartRecognize(SeceneType.MSPSITE_CONTACT);
        }

        private object[] Call(string name)
        {
            // Returns the arguments of the latest call with that name; it throws if the method was
            // never called, which fails the test.
            return calls.Last(c => c.Key == name).Value;
        }

        private List<string> Names()
        {
            return calls.Select(c => c.Key).ToList();
        }

        private List<string> Replies()
        {
            // A reply is a ChatMessage whose second argument is ChatType.Pc; the user's own text
            // goes in as ChatType.Txt.
            return calls.Where(c => c.Key == "ChatMessage" && (ChatType)c.Value[1] == ChatType.Pc).Select(c => (string)c.Value[0]).ToList();
        }

        #region 识别的状态规则
        [Fact]
        public void Command_CallsBackInOrderAndEndsIdle()
        {
            Say("你好");
            List<string> names = Names();
            Assert.True(names.IndexOf("StartRecCallBack") < names.IndexOf("EndRecCallBack"));
            Assert.True(names.IndexOf("EndRecCallBack") < names.IndexOf("RecResultCallBackByView"));
            Assert.Equal(Focus.Default, Call("RecResultCallBackByView")[1]);
            // The user's text is echoed first, as a Txt message in the default view.
            Assert.Equal(new object[] { "你好", ChatType.Txt, ChatShowType.DefaultView, true, false }, calls.First(c => c.Key == "ChatMessage").Value);
            Assert.Equal(new[] { "你好，有什么可以帮你的吗？" }, Replies());
            Assert.Equal(SpeechState.Idle, controller.GetSpeechState());
        }

        [Fact]
        public void NoText_GivesNoSpeechTipAndIdle()
        {
            calls.Clear();
            controller.StartRecognize(SeceneType.MSPSITE_CONTACT);
            // With no text handed in, recognition stays in Recording until EndRecognize.
            Assert.Equal(SpeechState.Recording, controller.GetSpeechState());
            Assert.Equal(new[] { "StartRecCallBack" }, Names());

            controller.EndRecognize();
            Assert.Equal("EndRecCallBack", Names()[1]);
            // Ending with no text takes the error path: a no-speech tip is spoken,
            // RecErrorInitState closes the round, and the result callback is never made.
            Assert.Equal(new[] { SpeechTip.tip_no_speech_input }, Replies());
            Assert.Equal("RecErrorInitState", Names().Last());
            Assert.DoesNotContain("RecResultCallBackByView", Names());
            Assert.Equal(SpeechState.Idle, controller.GetSpeechState());
        }

        [Fact]
        public void Stop_CancelsTheTextAndCallsBack()
        {
            calls.Clear();
            controller.StartRecognize(SeceneType.MSPSITE_CONTACT);
            controller.StopRecognize();
            // Stop ends in Idle, with StopRecognizeCallBack as the last view call.
            Assert.Equal("StopRecognizeCallBack", Names().Last());
            Assert.Equal(SpeechState.Idle, controller.GetSpeechState());
            // 已不在录音时结束识别也让麦克风可点
            controller.EndRecognize();
            Assert.Equal("RecErrorResultCallBack", Names().Last());
        }
        #endregion

        [Fact]
        public void FirstRunGuide_SongHandedToPlayerMovesStep1To2_AnyResultStep4To5()
        {
            // isFristOpen and stepCount are static, so the finally block resets them and later
            // tests see the guide switched off.
            CommonUtils.isFristOpen = true;
            try
            {
                CommonUtils.stepCount = 1;
                Say("你好");
                // An ordinary command at step 1 does not advance the guide.
                Assert.Equal(1, CommonUtils.stepCount);
                // 没有找到歌曲：不打开音乐窗口，留在第1步
                Say("播放稻香");
                Assert.Equal(1, CommonUtils.stepCount);
                // Once GetMediaInfo answers with a song, the song is handed to the player and step
                // 1 becomes step 2.
                answers["GetMediaInfo"] = new SongInfo { Title = "稻香" };
                Say("播放稻香");
                Assert.Equal(2, CommonUtils.stepCount);
                CommonUtils.stepCount = 4;
                Say("你好");
                // At step 4 any recognized result advances the guide to step 5.
                Assert.Equal(5, CommonUtils.stepCount);
            }
            finally
            {
                CommonUtils.isFristOpen = false;
                CommonUtils.stepCount = 0;
            }
        }

        [Fact]
        public void WakeOn_EachCommandEndsBackInWakeListening_DictationStopsIt()
        {
            // Wake listening is read from the stored EngineConfig, so the row is updated before
            // StartWakeListen.
            EngineConfig config = new EngineConfigManager().Select();
            config.IsWake = true;
            new EngineConfigManager().Update(config);
            controller.StartWakeListen();
            // 点击麦克风：EngineView.SetWakeState(false)在唤醒中停止唤醒监听
            controller.StopWakeListen();
            Say("你好");
            // After the answer, the controller returns to wake listening, as the engine flag, the
            // Wake state and ChangeAwakeState(true) show.
            Assert.True(engine.IsWakeListening);
            Assert.Equal(SpeechState.Wake, controller.GetSpeechState());
            Assert.Equal(new object[] { true }, Call("ChangeAwakeState"));
            // 不播报的命令：没有微博帐号时的“发微博”（打开帐号面板）、微博框打开时的“取消”
            Say("发微博");
            Assert.Equal(SpeechState.Wake, controller.GetSpeechState());
            Say("取消");
            Assert.Contains("CancelPublish", Names());
            Assert.Equal(SpeechState.Wake, controller.GetSpeechState());
            Assert.True(engine.IsWakeListening);
            // 微博框的听写：录音时不监听唤醒词
            controller.StartWeiBoSms();
            Assert.Equal(SpeechState.Recording, controller.GetSpeechState());
            Assert.False(engine.IsWakeListening);
            // The dictation is stopped so the test does not end with the engine recording.
            controller.StopRecognize();
        }

        [Fact]
        public void WakeOn_DictationLinesEndedByTheEngineAllReachTheBox()
        {
            EngineConfig config = new EngineConfigManager().Select();
            config.IsWake = true;
            new EngineConfigManager().Update(config);
            // With Delay at 1, the engine finishing each line overlaps the next StartWeiBoSms,
            // which is started from the thread pool.
            engine.Delay = 1;
            int lines = 0;
            // 与WeiBoView一样：写入一行后在界面线程开始下一行的听写，同时引擎线程回到唤醒
            answers["AppendPublishContent"] = (Func<object[], object>)(args =>
            {
                int line = Interlocked.Increment(ref lines);
                if (line < 30)
                {
                    engine.SetAudioText("第" + line + "行");
                    Task.Run(() => controller.StartWeiBoSms());
                }
                return null;
            });
            engine.SetAudioText("第0行");
            controller.StartWeiBoSms();
            // Waits up to ten seconds for all thirty lines and the return to Wake; the asserts
            // then show whether any line was lost or wake listening was left off.
            SpinWait.SpinUntil(() => lines == 30 && controller.GetSpeechState() == SpeechState.Wake, 10000);
            Assert.Equal(30, lines);
            Assert.True(engine.IsWakeListening);
        }

        #region 提示
        [Fact]
        public void PlayTip_ShowsSpeaksAndSavesWhenAsked()
        {
            calls.Clear();
            // A VOICE_ANSWER tip is recorded as a Pc chat message, and with these flags the dialog
            // window is not hidden.
            controller.PlayTip("图片已打开", ChatType.VOICE_ANSWER, false, ChatShowType.MINI, true, true);
            Assert.Equal(new object[] { "图片已打开", ChatType.Pc, ChatShowType.MINI, true, false }, Call("ChatMessage"));
            Assert.DoesNotContain("HiddenDialogWindow", Names());

            calls.Clear();
            // A CT_TEXT tip with ONLY_RESULT adds nothing to the chat; the only view call is
            // HiddenDialogWindow.
            controller.PlayTip("请说微博内容", ChatType.CT_TEXT, true, ChatShowType.ONLY_RESULT, false, false);
            Assert.Equal(new[] { "HiddenDialogWindow" }, Names());

            // 提醒按设置的次数播报
            new RemindConfigManager().Update(new ReminderConfig { isBroadcast = true, broadcastTimes = "2" });
            calls.Clear();
            controller.PlayTip("开会", ChatType.Reminder, true, TipInfoType.HideIntellect_RemindText, ChatShowType.WithBenBen, true, true);
            Assert.Equal(2, Names().Count(n => n == "HiddenDialogWindow"));
            Assert.Equal(ChatType.Pc, Call("ChatMessage")[1]);
        }

        [Fact]
        public void BroadcastOff_ShowsTheAnswerWithoutSpeaking_RemindersStillSpoken()
        {
            EngineConfig config = new EngineConfigManager().Select();
            config.IsTip = false;
            new EngineConfigManager().Update(config);
            // The long delay would keep any speech in progress, so Idle right after the first tip
            // shows it was shown and not spoken.
            engine.Delay = 60000;
            calls.Clear();
            controller.PlayTip("你好", ChatType.Pc, true, ChatShowType.DefaultView, false, true);
            Assert.Equal(new[] { "ChatMessage", "HiddenDialogWindow" }, Names());
            Assert.Equal(SpeechState.Idle, controller.GetSpeechState());
            // 提醒按语音提醒设置播报
            controller.PlayTip("开会", ChatType.Reminder, true, TipInfoType.HideIntellect_RemindText, ChatShowType.WithBenBen, true, true);
            // The reminder is spoken even with IsTip off; the long delay holds PlayText, and
            // StopChatPlay ends it so no playback outlives the test.
            Assert.Equal(SpeechState.PlayText, controller.GetSpeechState());
            controller.StopChatPlay();
        }
        #endregion

        #region 每个命令到它的视图
        [Fact]
        public void Weather_GivesTheCityForecastAndKeepsIt()
        {
            Say("北京明天天气怎么样");
            // The city and the date word are parsed from the sentence: 明天 becomes today plus one
            // day, formatted as yyyy-MM-dd.
            XMLWeatherModel model = (XMLWeatherModel)Call("SetWeatherPageNew")[0];
            Assert.Equal("北京", model.City);
            Assert.Equal(DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), model.Date);
            Assert.Equal(new[] { "晴", "-5", "3" }, new[] { model.ForecastList[0].Image, model.ForecastList[0].LowestTemperature, model.ForecastList[0].HighestTemperature });
            Assert.Equal(Focus.Weather, Call("RecResultCallBackByView")[1]);
            // The controller keeps the last weather model and PM data for MainController, and
            // returns the same instance.
            Assert.Same(model, mainController.GetXMLWeatherModel());
            Assert.Equal(new[] { "北京", "中度污染", "156" }, mainController.GetPmParams());
            Assert.Contains("ShowPMByWeather", Names());
            // 数据文件列出而没有数据的地名；别的话不当作城市，用默认城市
            Say("纽约天气");
            Assert.Equal(new[] { "暂时没有纽约的天气" }, Replies());
            Say("你知道明天天气吗");
            // A sentence that names no known city falls back to the default city, which the assert
            // shows to be 北京.
            Assert.Equal("北京", ((XMLWeatherModel)Call("SetWeatherPageNew")[0]).City);
        }

        [Fact]
        public void AirQuality_ShowsPm25AndKeepsIt()
        {
            Say("上海空气质量怎么样");
            // ShowPM25 gets the city, the level and the value as separate arguments, and
            // MainController keeps the same three.
            Assert.Equal(new object[] { "上海", "良", "78" }, Call("ShowPM25"));
            Assert.Equal(new[] { "上海", "良", "78" }, mainController.GetPmParams());
        }

        [Fact]
        public void Stock_ShowsTheComputedQuote()
        {
            // The asserted quote is self-consistent: change 34.85 − 35.60 = −0.75, and range −0.75
            // / 35.60 ≈ −0.0211, shown as −2.11 percent to two places.
            Say("招商银行的股价");
            StockInFo stock = (StockInFo)Call("ShowStock")[0];
            Assert.Equal(new[] { "招商银行", "34.85", "-0.75", "-2.11", "35.60" },
                new[] { stock.StockName, stock.StockNowPrice, stock.StockChangeValue, stock.StockChangeRange, stock.StockYesterdayPrice });
        }

        [Fact]
        public void Media_PlaysTheNamedSongOrVideoAndControlsIt()
        {
            SongInfo song = new SongInfo { Title = "稻香" };
            answers["GetMediaInfo"] = song;
            // PlaySong returns a flag and a text; with false the text is not spoken, as the empty
            // Replies check below shows, while the true answer for Next is spoken.
            answers["PlaySong"] = new ResultMessage<bool, string>(false, "正在为您播放稻香");
            Say("播放稻香");
            // The first lookup carries the title parsed from 播放稻香, and the latest one asks for
            // MediaType.Music.
            Assert.Equal("稻香", ((SongInfo)calls.First(c => c.Key == "GetMediaInfo").Value[0]).Title);
            Assert.Equal(MediaType.Music, Call("GetMediaInfo")[1]);
            Assert.Same(song, Call("PlaySong")[0]);
            Assert.Equal(new[] { song }, (List<SongInfo>)Call("ShowMusicControlList")[0]);
            Assert.Empty(Replies());

            answers["Next"] = new ResultMessage<bool, string>(true, "下一首");
            Say("下一首");
            Assert.Equal(new[] { "下一首" }, Replies());

            // 播放视频 switches the lookup to MediaType.Video.
            Say("播放视频功夫");
            Assert.Equal(new object[] { "功夫", MediaType.Video }, new[] { ((SongInfo)Call("GetMediaInfo")[0]).Title, Call("GetMediaInfo")[1] });

            // A null answer means the song is not found: nothing is played or listed, and the
            // reply names the missing title.
            answers["GetMediaInfo"] = null;
            Say("播放小城故事");
            Assert.DoesNotContain("PlaySong", Names());
            Assert.DoesNotContain("ShowMusicControlList", Names());
            Assert.Equal(new[] { "没有找到小城故事" }, Replies());
        }

        [Fact]
        public void Media_SingerAloneIsSearchedAsArtistAndNoNamePlaysAtRandom()
        {
            SongInfo song = new SongInfo { Title = "童话", Artist = "光良" };
            // This answers only when asked by Artist. The first query carries the singer in Title,
            // so a match means the controller asked again with the name as Artist.
            answers["GetMediaInfo"] = (Func<object[], object>)(args => ((SongInfo)args[0]).Artist == "光良" ? song : null);
            answers["PlaySong"] = new ResultMessage<bool, string>(false, "");
            Say("播放光良的歌");
            Assert.Equal("光良", ((SongInfo)calls.First(c => c.Key == "GetMediaInfo").Value[0]).Title);
            Assert.Same(song, Call("PlaySong")[0]);
            Assert.Equal(new[] { song }, (List<SongInfo>)Call("ShowMusicControlList")[0]);

            // 打开音乐：列表中随机一首，放在列表首位播放
            List<SongInfo> songs = Enumerable.Range(0, 20).Select(i => new SongInfo { Title = "歌" + i }).ToList();
            answers["RandomShowSongList"] = songs;
            HashSet<SongInfo> played = new HashSet<SongInfo>();
            // The same list object is reused and the chosen song is moved to index 0 before
            // playing, so collecting songs[0] over ten rounds shows that the pick varies. With
            // twenty songs, ten identical random picks have a chance of 1 in 20^9.
            for (int i = 0; i < 10; i++)
            {
                Say("打开音乐");
                Assert.Same(songs, Call("ShowMusicControlList")[0]);
                Assert.Same(songs[0], Call("PlaySong")[0]);
                played.Add(songs[0]);
            }
            Assert.True(played.Count > 1);
        }

        [Fact]
        public void RingTonePhotosAndSystem_ReachTheirViews()
        {
            // Each command is checked only by the view method it reaches; 看旅游的照片 passes the album
            // word 旅游 to LoadPhotos.
            Say("把这首歌设置为彩铃");
            Assert.Contains("PlayCurrentDiyRingByVoice", Names());
            Say("看旅游的照片");
            Assert.Equal(new object[] { "旅游" }, Call("LoadPhotos"));
            Say("关机");
            Assert.Contains("ShutDown", Names());
            Say("注销");
            Assert.Contains("LogOff", Names());
            Say("重启电脑");
            Assert.Contains("Reboot", Names());
        }

        [Fact]
        public void CancelShutDown_CancelsTheCountdown()
        {
            // 取消关机 must be matched as a cancel rather than as 关机: the countdown is cancelled and
            // ShutDown is never called.
            Say("取消关机");
            Assert.Contains("SystemCmdOperateCancle", Names());
            Assert.DoesNotContain("ShutDown", Names());
            Assert.Equal(new[] { "好的，已取消" }, Replies());
        }

        [Fact]
        public void Poem_AnswersTheNextLineThenTheWholePoem_ThenCannotMatch()
        {
            // 对诗 switches to poem mode, where each following line is matched against the known
            // poems.
            Say("对诗");
            Say("床前明月光");
            // A matching first line is answered with the next line, shown as SuccessPoetry.
            Assert.Equal(new object[] { "疑是地上霜", ChatType.Pc, ChatShowType.SuccessPoetry, true, true }, Call("ChatMessage"));
            Say("举头望明月");
            // Once the lines given cover the poem, the whole text with title and author is shown
            // as WholePoetry.
            Assert.Equal(new object[] { "《静夜思》李白：床前明月光，疑是地上霜，举头望明月，低头思故乡。", ChatShowType.WholePoetry }, new[] { Call("ChatMessage")[0], Call("ChatMessage")[2] });
            Say("天上掉馅饼");
            // A line that matches no poem is answered with FailPoetry.
            Assert.Equal(ChatShowType.FailPoetry, Call("ChatMessage")[2]);
        }

        [Fact]
        public void WeiBo_DictationGoesIntoTheBoxThenPublishes()
        {
            Say("发微博");
            Assert.Contains("ShowPublish", Names());

            // 发布框打开后（MainViewHandle.ShowWeiBoPublish）开始听写，文字交来后按麦克风结束
            calls.Clear();
            mainController.AutoStartSms();
            // AutoStartSms starts dictation, and SmsOver stays false until the dictated text is
            // ended.
            Assert.Equal(new[] { "StartSmsCallBack", "StartRecCallBack" }, Names());
            Assert.False(controller.GetSmsOver());
            controller.InitPressureTestState("今天天气真好");
            controller.EndRecognize();
            // The dictated line is appended to the box instead of being run as a command, and the
            // round ends with RecErrorResultCallBack.
            Assert.Equal(new object[] { "今天天气真好", false }, Call("AppendPublishContent"));
            Assert.Equal("RecErrorResultCallBack", Names().Last());
            Assert.True(controller.GetSmsOver());

            mainController.AutoStartSms();
            // Dictating 发送 publishes instead of appending, so only the first line was ever
            // appended.
            controller.InitPressureTestState("发送");
            controller.EndRecognize();
            Assert.Contains("PublishWeiBo", Names());
            Assert.Single(calls, c => c.Key == "AppendPublishContent");
        }

        [Fact]
        public void Reminder_CreatesOrShowsADay()
        {
            // 明天 gives tomorrow's date and 下午三点半 gives 15:30; DateTime joins the two with a space,
            // and the second argument true means create.
            Say("明天下午三点半提醒我开会");
            XMLReminderModel model = (XMLReminderModel)Call("ReminderOperate")[0];
            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            Assert.Equal(new[] { "开会", tomorrow + " 15:30", tomorrow, "15:30" }, new[] { model.Content, model.DateTime, model.Date, model.Time });
            Assert.Equal(true, Call("ReminderOperate")[1]);

            // 查看 asks to show that day's reminders, and the second argument false means show
            // rather than create.
            Say("查看明天的提醒");
            Assert.Equal(tomorrow, ((XMLReminderModel)Call("ReminderOperate")[0]).Date);
            Assert.Equal(false, Call("ReminderOperate")[1]);
        }

        [Fact]
        public void App_FoundIsDownloadedFromTheList()
        {
            AppStoreInfo app = new AppStoreInfo { name = "QQ", appState = AppState.UnInStall };
            answers["GetCurrentApp"] = app;
            Say("打开QQ");
            // GetCurrentApp is asked with the name that follows 打开, and the app it returns, not
            // installed, goes to OpenAppList.
            Assert.Equal(new object[] { "QQ" }, Call("GetCurrentApp"));
            Assert.Same(app, Call("OpenAppList")[0]);
        }

        [Fact]
        public void WebSearchAndLink_OpenThePage()
        {
            Say("搜索天安门");
            object[] html = Call("ShowHtml");
            // The search word is URL-escaped into the first ShowHtml argument and passed unescaped
            // as the second.
            Assert.Contains(Uri.EscapeDataString("天安门"), (string)html[0]);
            Assert.Equal("天安门", html[1]);
            Say("打开www.example.com");
            Assert.Equal(new object[] { "http://www.example.com" }, Call("OpenUrl"));
        }

        [Fact]
        public void MessagesAndHelp_ShowTheirPanels()
        {
            // The weather question first stores Weather and PM25 messages, which 我的消息 then lists;
            // the test sorts the types, so only the set is checked.
            Say("北京天气");
            Say("我的消息");
            List<MessageInfo> messages = (List<MessageInfo>)Call("LoadMessageUI")[0];
            Assert.Equal(new[] { "Weather", "PM25" }, messages.Select(m => m.Type).OrderByDescending(t => t));
            Say("帮助");
            Assert.Equal(WindowType.HelperTip, Call("ShowWindow")[0]);
        }
        #endregion
    }
}
