/*
 * Tests the settings, micro-blog and photo controllers against a real SQLite store in a fresh
 * temporary folder, with each view, service and main controller replaced by a generated Recorder
 * proxy. The test class constructor points the static SqliteHelper.DbPath at a new file before any
 * controller is built, and Dispose releases pooled connections before deleting the folder. Each
 * test drives a controller method, sets the values the proxy should return through Returns, and
 * then reads the recorded calls by method name to check what the controller pushed back to the
 * view or service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.IController;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.Service.Interface;
using Com.Milefen.ViewHandle;
using Main.ImplController;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Main.Tests
{
    /// <summary>
    /// 视图的替身（FakeView，各自记录）：记下每次调用，返回Returns中按方法名给定的值
    /// </summary>
    public class Recorder<T> : FakeView where T : class
    {
        /// <summary>
        /// Canned answers keyed by interface method name; a name with no entry makes Answer return
        /// null, so tests only set the calls whose result matters.
        /// </summary>
        public readonly Dictionary<string, object> Returns = new Dictionary<string, object>();

        /// <summary>
        /// DispatchProxy needs a parameterless constructor, so the call list and the answer lookup
        /// are set up here rather than passed in.
        /// </summary>
        public Recorder()
        {
            Calls = new List<KeyValuePair<string, object[]>>();
            Answer = (name, args) => { object value; return Returns.TryGetValue(name, out value) ? value : null; };
        }

        /// <summary>
        /// DispatchProxy builds a class that derives from Recorder&lt;T&gt; and implements T, so
        /// the returned T can be cast back to the recorder that holds the calls and answers.
        /// </summary>
        public static Recorder<T> Create()
        {
            return (Recorder<T>)(object)DispatchProxy.Create<T, Recorder<T>>();
        }

        /// <summary>
        /// The proxy instance already implements T, so this cast is how a test hands the recorder
        /// to a controller as the real interface type.
        /// </summary>
        public T Object
        {
            get { return (T)(object)this; }
        }

        /// <summary>
        /// Locks Calls while copying because some controller work, such as the folder reload and
        /// the media service start-up, can still add calls while the test reads them; the list
        /// returned is a snapshot of argument arrays in call order.
        /// </summary>
        public List<object[]> Of(string name)
        {
            lock (Calls)
            {
                return Calls.Where(c => c.Key == name).Select(c => c.Value).ToList();
            }
        }

        /// <summary>
        /// Gives the first argument of the most recent call to name; Enumerable.Last throws if the
        /// method was never called, which fails the test.
        /// </summary>
        public object Last(string name)
        {
            return Of(name).Last()[0];
        }
    }

    /// <summary>
    /// 设置、微博和图片控制器：真实的存储（临时目录）、替身服务器，视图为替身
    /// </summary>
    [Collection("DataStore")]
    public class SetControllerTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance, so every test starts on an empty database and its own
        /// picture folders.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "setctl-" + Guid.NewGuid().ToString("N"));
        private readonly Recorder<ISetView> setView = Recorder<ISetView>.Create();
        private readonly Recorder<IEngineView> engineView = Recorder<IEngineView>.Create();
        private readonly Recorder<IPhotoView> photoView = Recorder<IPhotoView>.Create();
        private readonly Recorder<IMusicView> musicView = Recorder<IMusicView>.Create();
        private readonly Recorder<IMediaService> musicService = Recorder<IMediaService>.Create();
        private readonly Recorder<IMediaService> videoService = Recorder<IMediaService>.Create();
        private readonly Recorder<IBrowserService> browserService = Recorder<IBrowserService>.Create();
        private readonly Recorder<IWeiBoView> weiBoView = Recorder<IWeiBoView>.Create();
        private readonly Recorder<IMainController> mainController = Recorder<IMainController>.Create();
        private readonly SetController setController;
        private readonly PhotoController photoController;

        public SetControllerTests()
        {
            Directory.CreateDirectory(dir);
            // Set before the controllers are built so every manager they create opens this test
            // database.
            SqliteHelper.DbPath = Path.Combine(dir, "test.db");
            photoController = new PhotoController(photoView.Object);
            setController = new SetController(setView.Object, engineView.Object, photoController, musicView.Object,
                musicService.Object, videoService.Object, browserService.Object);
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep the database file open, which would make the
            // recursive delete fail.
            SqliteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The views receive a ResultMessage&lt;bool, string&gt; as a plain object argument; this
        /// cast gives access to its Result flag and Message.
        /// </summary>
        private static ResultMessage<bool, string> Result(object resultMessage)
        {
            return (ResultMessage<bool, string>)resultMessage;
        }

        [Fact]
        public void VoiceTab_SaveThenShow_MergesThePageListAndSwitchesWake()
        {
            // Three entries: tip off, speaker key "7", wake on; the assertions below show the key
            // reaches SetSpeakUserName and wake on starts listening once.
            setView.Returns["GetVoiceSetPageInfo"] = new List<string> { "false", "7", "true" };
            setController.SaveVoiceSetInfo(true);
            Assert.True(Result(setView.Of("SetVoiceSetUIAfterSave")[0][0]).Result);
            Assert.Equal("7", setView.Last("SetSpeakUserName"));
            Assert.Single(engineView.Of("StartWakeListen"));

            // 没有选中发音人时列表只有两项：发音人不变，第二项是唤醒
            setView.Returns["GetVoiceSetPageInfo"] = new List<string> { "true", "false" };
            // With the two-entry list the stored speaker stays "7", and wake off is passed to the
            // engine as SetWakeState(false).
            setController.SaveVoiceSetInfo(false);
            setController.ShowVoiceSet();
            EngineConfig shown = (EngineConfig)setView.Last("SetVoiceSetPageUI");
            Assert.True(shown.IsTip && !shown.IsWake && shown.PronunciationPerson == "7");
            Assert.False((bool)engineView.Last("SetWakeState"));

            // 设置页给出的是显示名，保存的是键
            setController.SaveVoiceSet("佳佳", false);
            // The display name maps to key "9", which is both stored and sent to SetSpeakUserName.
            Assert.Equal("9", ((EngineConfig)setController.SelectEntity(TableType.engineConfig)).PronunciationPerson);
            Assert.Equal("9", setView.Last("SetSpeakUserName"));
        }

        [Fact]
        public void LocalTab_Save_StoresAndReloadsChangedFolders_BlankNameRefused()
        {
            // The folder must exist because the controller is expected to reload the photo view
            // from it.
            string pictures = Directory.CreateDirectory(Path.Combine(dir, "pics")).FullName;
            // Order is nickname, music folder, video folder, picture folder; the picture folder is
            // stored in PushDateFlag.
            setView.Returns["GetLocalSetPageData"] = new List<string> { "小明", "/music", "", pictures };
            setController.SaveLocalSet(false);
            Assert.True(Result(setView.Last("SetSaveLocalSetUI")).Result);
            UserInfo user = (UserInfo)setController.SelectEntity(TableType.userInfo);
            Assert.Equal(new[] { "小明", "/music", "", pictures }, new[] { user.UserName, user.MusicPath, user.VideoPath, user.PushDateFlag });
            Assert.Equal("/music", musicView.Last("ReLoadMusicList"));
            Assert.Equal(pictures, photoView.Last("ReLoadPhotosBySetChange"));
            // The music service is started off the calling thread, so the test waits up to five
            // seconds for its single Init call; the empty video folder must leave the video
            // service untouched.
            SpinWait.SpinUntil(() => musicService.Of("Init").Count == 1, 5000);
            Assert.Equal("/music", musicService.Last("Init"));
            Assert.Empty(videoService.Of("Init"));

            // A nickname of a single space counts as blank, so the whole save is refused.
            setView.Returns["GetLocalSetPageData"] = new List<string> { " ", "/other", "", "" };
            // Set to true first so the false read afterwards proves the refused save cleared it.
            setController.SetSaveResultFlag(true);
            setController.SaveLocalSet(false);
            Assert.Equal("昵称不能为空", Result(setView.Last("SetSaveLocalSetUI")).Message);
            Assert.False(setController.GetSaveResultFlag());
            Assert.Equal("/music", ((UserInfo)setController.SelectEntity(TableType.userInfo)).MusicPath);
            // An empty name is ignored and the stored nickname stays.
            setController.SaveNameSet("");
            Assert.Equal("小明", ((UserInfo)setController.SelectEntity(TableType.userInfo)).UserName);
        }

        [Fact]
        public void StartTab_PartialSave_KeepsOtherFieldsAndReRegistersHotKeys()
        {
            // Only two fields are set; the trace below shows the rest keep their stored defaults
            // (message key "F3", default wake word).
            setView.Returns["GetStartSetPageInfo"] = new EngineConfig { StartRec = "F2", IsWakeNewMode = true };
            setController.SaveStartSetInfo(false);
            Assert.True(Result(setView.Last("SetStartSetUIAfterSave")).Result);
            // Read as previous record and message keys followed by the new pair: defaults F5 and
            // F3, then F2 and F3. The second save below gives F2, F3, Ctrl+F1, F3.
            Assert.Equal(new List<string> { "F5", "F3", "F2", "F3" }, setView.Last("SetStartSetHotKey"));
            setController.ShowStartSet();
            EngineConfig shown = (EngineConfig)setView.Last("SetStartSetPageUI");
            Assert.True(shown.IsWakeNewMode && shown.StartRec == "F2" && shown.StartSMS == "F3" && shown.StartWake == "你好，小睿");

            // 设置页：热键、唤醒词、唤醒开关
            setController.SaveWakeUpByHotKey("Ctrl+F1");
            Assert.Equal(new List<string> { "F2", "F3", "Ctrl+F1", "F3" }, setView.Last("SetStartSetHotKey"));
            // An empty wake word is refused, a non-empty one stored.
            Assert.False(setController.SaveWakeUpName("").Result);
            Assert.True(setController.SaveWakeUpName("芝麻开门").Result);
            setController.SaveWakeUpByIsWake(true);
            EngineConfig stored = (EngineConfig)setController.SelectEntity(TableType.engineConfig);
            Assert.True(stored.StartRec == "Ctrl+F1" && stored.StartWake == "芝麻开门" && stored.IsWake);
            // Turning wake on starts wake listening exactly once.
            Assert.Single(engineView.Of("StartWakeListen"));
        }

        [Fact]
        public void HotKeyTaken_KeepsTheOldKeysAndSaysSo_NewVoiceGoesToTheEngine()
        {
            // A non-null return from SetStartSetHotKey is taken as failure and becomes the save
            // message.
            setView.Returns["SetStartSetHotKey"] = "热键被占用";
            setView.Returns["GetStartSetPageInfo"] = new EngineConfig { StartRec = "F2" };
            setController.SaveStartSetInfo(false);
            Assert.Equal("热键被占用", Result(setView.Last("SetStartSetUIAfterSave")).Message);
            Assert.False(setController.SaveWakeUpByHotKey("Ctrl+F1").Result);
            // The failed registration leaves the stored record key at its default "F5", so neither
            // save took effect.
            Assert.Equal("F5", ((EngineConfig)setController.SelectEntity(TableType.engineConfig)).StartRec);

            // Passing true also sends the new speaker to the engine through SetSpeaker.
            setController.SaveVoiceSet("佳佳", true);
            Assert.Single(engineView.Of("SetSpeaker"));
        }

        [Fact]
        public void SystemAndReminderSettings_MergeWhatEachSaveCarries()
        {
            // 开机启动已开（只写数据库：测试不动本机的计划任务）；-1不改它
            UserInfo user = new UserInfoManager().Select();
            // Written straight to the database so the startup state is set without calling the
            // controller's start-up handling.
            user.StartModel = 1;
            new UserInfoManager().Update(user);
            setController.SaveSystemSet(1, -1);
            setView.Returns["GetSystemSetPageInfo"] = new UserInfo { CloseMode = 2 };
            // The page object only carries CloseMode; the shown result keeps StartModel at 1, so
            // the save merges instead of replacing.
            setController.SaveSystemSetInfo(true);
            Assert.True(Result(setView.Last("SetSystemSetUIAfterSave")).Result);
            setController.ShowSystemSet();
            UserInfo shown = (UserInfo)setView.Last("SetSystemSetPageUI");
            Assert.Equal(new[] { 2, 1 }, new[] { shown.CloseMode, shown.StartModel });

            // Two saves each carrying one field; reading back gives isBroadcast false and
            // broadcastTimes "2".
            setController.SaveReminderConfig(new ReminderConfig { isBroadcast = false });
            setController.SaveReminderConfig(new ReminderConfig { broadcastTimes = "2" });
            ReminderConfig config = setController.GetReminderConfig();
            Assert.False(config.isBroadcast);
            Assert.Equal("2", config.broadcastTimes);

            // An empty path is refused, while an application folder is stored in AppPath.
            Assert.False(setController.SaveResourceSet("", ResourceType.Video).Result);
            Assert.True(setController.SaveResourceSet("/apps", ResourceType.Application).Result);
            Assert.Equal("/apps", ((UserInfo)setController.SelectEntity(TableType.userInfo)).AppPath);
        }

        [Fact]
        public void AppAndUpdateTabs_StoreTheChoiceByEnglishName()
        {
            List<AppModel> browsers = new List<AppModel> { new AppModel { ExeENName = "firefox", ExeCHName = "火狐" } };
            // The choice is given by its Chinese name and looked up in the list, and the stored
            // record is found again by its English name "firefox".
            setController.SaveAppBrowserInfo(browsers, "火狐");
            Assert.Equal("firefox", setController.SearchAppBrowserInfo().ExeENName);

            // On a fresh database the update setting reads "1".
            Assert.Equal("1", setController.GetUpdate());
        }

        [Fact]
        public void MicroBlogTab_PasswordWithoutAccount_IsRefused()
        {
            // A password with an empty account fails before anything is stored.
            setController.SaveWeibo(new MicroBlog { Account = "", Pwd = "x" }, false);
            Assert.False(Result(setView.Last("SetWeiboUIAfterSave")).Result);
        }

        [Fact]
        public void WeiBo_AccountCheckedByTheServer_ThenPublishes()
        {
            // These steps talk to the shared server fixture, so it must be running.
            Assert.NotNull(StandInFixture.Server);
            WeiBoController weiBoController = new WeiBoController(weiBoView.Object, engineView.Object, mainController.Object);

            // A wrong password gives the error message and leaves the controller on the
            // login-failed page, so ShowPublish sends the SetWeibo chat type as the third
            // argument.
            weiBoController.SaveWeiBoAccount("voiceuser", "wrong");
            Assert.Equal("账号或密码错误", Result(weiBoView.Last("SetWeiboUIAfterSave")).Message);
            Assert.Equal(PageType.LoginFailPage, weiBoController.GetStayPage());
            weiBoController.ShowPublish();
            Assert.Equal(ChatShowType.SetWeibo, engineView.Of("ChatMessage").Last()[2]);

            // Logging in as "VoiceUser" stores the default account in lower case as "voiceuser",
            // after which ShowPublish offers the publish page.
            weiBoController.SaveWeiBoAccount("VoiceUser", "123456");
            Assert.True(Result(weiBoView.Last("SetWeiboUIAfterSave")).Result);
            Assert.Equal("voiceuser", new MicroBlogManager().SelectDefault().Account);
            weiBoController.ShowPublish();
            Assert.Equal(ChatShowType.PublishWeibo, engineView.Of("ChatMessage").Last()[2]);
            weiBoController.AutoStartSms();
            Assert.Single(mainController.Of("AutoStartSms"));

            // A Guid suffix makes the text differ on each run.
            string content = "测试微博" + Guid.NewGuid().ToString("N");
            weiBoView.Returns["GetPublishData"] = content;
            weiBoController.PublishWeiBo();
            Assert.True(Result(weiBoView.Last("ShowPublishResult")).Result);
            // Blank content, here a single space, is refused.
            weiBoView.Returns["GetPublishData"] = " ";
            weiBoController.PublishWeiBo();
            Assert.False(Result(weiBoView.Last("ShowPublishResult")).Result);
        }

        [Fact]
        public void Photo_CommandLoadsByKeyword_AndAFileAddedReloadsOnce()
        {
            string pictures = Directory.CreateDirectory(Path.Combine(dir, "photos")).FullName;
            // The picture folder is kept in PushDateFlag, which the photo controller reads to find
            // and watch the folder.
            new UserInfoManager().Update(new UserInfo { UserName = "u", MusicPath = "", VideoPath = "", AppPath = "", PushDateFlag = pictures });
            photoView.Returns["GetSubFolderName"] = "旅游";
            photoController.LoadPhotos("旅游");
            Assert.Equal("旅游", photoView.Last("LoadPhotos"));

            File.WriteAllBytes(Path.Combine(pictures, "new.jpg"), new byte[] { 1, 2, 3 });
            Assert.True(SpinWait.SpinUntil(() => photoView.Of("ReLoadPhotosByFolderChange").Count > 0, 5000));
            // The extra pause gives any second reload time to arrive, so the exact call sequence
            // below proves the new file caused one reload.
            Thread.Sleep(300);
            // A file change marks the folder as changed, asks the view for the current sub-folder
            // name, then reloads with that name.
            Assert.Equal(new[] { "LoadPhotos", "SetFolderChangedState", "GetSubFolderName", "ReLoadPhotosByFolderChange" }, photoView.Calls.Select(c => c.Key));
            Assert.True((bool)photoView.Last("SetFolderChangedState"));
            Assert.Equal("旅游", photoView.Last("ReLoadPhotosByFolderChange"));
        }
    }
}
