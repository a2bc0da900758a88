/*
 * Backs the settings window and the inline settings page. Show methods read the stored UserInfo,
 * EngineConfig or other records and hand them to setView. Save methods read the page data, merge
 * it into a freshly selected record and write it back. They then apply side effects (wake
 * listening, speaker, hot keys, media rescans, photo reload, scheduled task) and report a
 * ResultMessage to setView. Failures in the window saves pass through Failed, which clears
 * saveResultFlag. The inline-page methods mostly return their ResultMessage instead and leave the
 * flag alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.IController;
using Com.Milefen.IEngineHelper;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.Service.Interface;
using Com.Milefen.ViewHandle;

namespace Main.ImplController
{
    /// <summary>
    /// 设置控制器：各设置页的显示（读取保存的设置交给SetView）和保存（读取页面数据，并入保存的设置后写入，
    /// 再把结果交给SetView），以及设置页（SetPage）的即时保存
    /// </summary>
    public class SetController : ISetController
    {
        private static readonly string TAG = "SetController";
        /// <summary>
        /// This is the key under which AppSetManager stores the chosen browser's English name. The
        /// antivirus and online-update keys below work the same way in that store.
        /// </summary>
        internal const string BrowserKey = "Browser";
        private const string AntivirusKey = "Antivirus";
        private const string OnlineUpdateKey = "OnlineUpdate";

        private readonly ISetView setView;
        private readonly IEngineView engineView;
        private readonly IPhotoController photoController;
        private readonly IMusicView musicView;
        private readonly IMediaService musicService;
        private readonly IMediaService videoService;
        private readonly IBrowserService browserService;

        private readonly UserInfoManager userInfoManager = new UserInfoManager();
        private readonly EngineConfigManager engineConfigManager = new EngineConfigManager();
        private readonly MicroBlogManager microBlogManager = new MicroBlogManager();
        private readonly RemindConfigManager remindConfigManager = new RemindConfigManager();
        private readonly MessageInfoManager messageInfoManager = new MessageInfoManager();
        private readonly AppSetManager appSetManager = new AppSetManager();

        /// <summary>
        /// 本次保存是否全部成功（确定时据此关闭设置窗口）
        /// </summary>
        private bool saveResultFlag = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="setView">设置视图</param>
        /// <param name="engineView">引擎视图（唤醒监听）</param>
        /// <param name="photoController">图片控制器（图片目录改变后重新加载）</param>
        /// <param name="musicView">音乐视图（音乐目录改变后重新加载列表）</param>
        /// <param name="musicService">音乐服务</param>
        /// <param name="videoService">视频服务</param>
        /// <param name="browserService">浏览器服务（浏览器、杀毒软件列表）</param>
        public SetController(ISetView setView, IEngineView engineView, IPhotoController photoController, IMusicView musicView,
            IMediaService musicService, IMediaService videoService, IBrowserService browserService)
        {
            this.setView = setView;
            this.engineView = engineView;
            this.photoController = photoController;
            this.musicView = musicView;
            this.musicService = musicService;
            this.videoService = videoService;
            this.browserService = browserService;
        }

        #region 设置窗口
        /// <summary>
        /// 显示设置窗口和页签
        /// </summary>
        public void ShowSetPage(SetPageTabType setPageTabType)
        {
            setView.ShowSetPutPage();
            setView.ShowSetPageUI(setPageTabType);
        }

        public void SetSaveResultFlag(bool flag)
        {
            // This is the only place the flag goes back to true, so once a page fails it stays
            // false until the caller resets it before the next round of saves.
            saveResultFlag = flag;
        }

        public bool GetSaveResultFlag()
        {
            return saveResultFlag;
        }

        private ResultMessage<bool, string> Saved()
        {
            return new ResultMessage<bool, string>(true, "保存成功");
        }

        /// <summary>
        /// 保存失败：记录并让本次保存结果为失败
        /// </summary>
        private ResultMessage<bool, string> Failed(string method, string message)
        {
            // Every caught failure in the window saves goes through here, so the message is
            // logged, the round is marked failed, and the same text is returned for the user.
            Log.Error(TAG + " | " + method + " | " + message);
            saveResultFlag = false;
            return new ResultMessage<bool, string>(false, message);
        }
        #endregion

        #region 语音设置
        public void ShowVoiceSet()
        {
            setView.SetVoiceSetPageUI(engineConfigManager.Select());
        }

        /// <summary>
        /// 保存语音页：[是否提示, 发音人(未选中时没有), 是否唤醒]
        /// </summary>
        public void SaveVoiceSetInfo(bool isClose)
        {
            ResultMessage<bool, string> resultMessage;
            try
            {
                // With three entries, such as ["true", p, "false"], the middle one is the speaker.
                // With two, ["true", "false"], the speaker stays as stored, because the wake flag
                // is always read from the last entry.
                List<string> info = setView.GetVoiceSetPageInfo();
                EngineConfig engineConfig = engineConfigManager.Select();
                // The old wake flag is captured before the overwrite so that ChangeWake runs only
                // when the saved value actually flips.
                bool isWake = engineConfig.IsWake;
                engineConfig.IsTip = info[0] == "true";
                if (info.Count > 2)
                {
                    engineConfig.PronunciationPerson = info[1];
                }
                engineConfig.IsWake = info[info.Count - 1] == "true";
                // The config is written before the speaker and wake calls, so an exception in
                // those calls still reports failure even though the new values are already stored.
                engineConfigManager.Update(engineConfig);
                setView.SetSpeakUserName(engineConfig.PronunciationPerson);
                engineView.SetSpeaker();
                if (isWake != engineConfig.IsWake)
                {
                    ChangeWake(engineConfig.IsWake);
                }
                resultMessage = Saved();
            }
            catch (Exception ex)
            {
                // An empty page list throws on the first index and also ends up here.
                resultMessage = Failed("SaveVoiceSetInfo", "保存失败，" + ex.Message);
            }
            setView.SetVoiceSetUIAfterSave(resultMessage, isClose);
        }
        #endregion

        #region 本地设置
        public void ShowLocalSetPage()
        {
            setView.ShowSetPageUI(SetPageTabType.LocalSet);
        }

        /// <summary>
        /// 保存本地页：[昵称, 音乐目录, 视频目录, 图片目录]，目录改变时重新加载
        /// </summary>
        public void SaveLocalSet(bool isClose)
        {
            ResultMessage<bool, string> resultMessage;
            try
            {
                List<string> data = setView.GetLocalSetPageData();
                resultMessage = CheckName(data[0]);
                if (resultMessage.Result)
                {
                    // The previous paths are kept so that only folders that actually changed
                    // trigger reloads and rescans.
                    UserInfo userInfo = userInfoManager.Select();
                    string musicPath = userInfo.MusicPath;
                    string videoPath = userInfo.VideoPath;
                    string picturePath = userInfo.PushDateFlag;
                    // The nickname is stored as entered, without the trimming that SaveNameSet
                    // applies.
                    userInfo.UserName = data[0];
                    userInfo.MusicPath = data[1];
                    userInfo.VideoPath = data[2];
                    userInfo.PushDateFlag = data[3];
                    userInfoManager.Update(userInfo);
                    // A cleared music folder is saved but does not reload the list. The media
                    // service below is still reinitialised with the empty path, because that call
                    // only checks for a change.
                    if (userInfo.MusicPath != musicPath && userInfo.MusicPath != string.Empty)
                    {
                        musicView.ReLoadMusicList(userInfo.MusicPath);
                    }
                    // Only a service whose folder changed is passed and the other is null.
                    // InitMedia returns at once when both are null.
                    InitMedia(userInfo.MusicPath != musicPath ? musicService : null, userInfo.VideoPath != videoPath ? videoService : null, userInfo);
                    // Clearing the picture folder leaves the photo page and its folder watcher as
                    // they were.
                    if (userInfo.PushDateFlag != picturePath && userInfo.PushDateFlag != string.Empty)
                    {
                        photoController.ReLoadPhotosBySetChange(userInfo.PushDateFlag);
                    }
                }
                else
                {
                    // Validation failures bypass Failed, so they mark the round failed without
                    // logging.
                    saveResultFlag = false;
                }
            }
            catch (Exception ex)
            {
                resultMessage = Failed("SaveLocalSet", "保存失败，" + ex.Message);
            }
            setView.SetSaveLocalSetUI(resultMessage, isClose);
        }

        /// <summary>
        /// 昵称不能为空，不能超过25个字
        /// </summary>
        private ResultMessage<bool, string> CheckName(string userName)
        {
            // Rejects null, empty and whitespace-only names. The length check then counts the
            // untrimmed string in UTF-16 units, so 24 letters with two surrounding spaces (26) are
            // refused.
            if (string.IsNullOrEmpty(userName) || userName.Trim() == string.Empty)
            {
                return new ResultMessage<bool, string>(false, "昵称不能为空");
            }
            if (userName.Length > 25)
            {
                return new ResultMessage<bool, string>(false, "昵称不能超过25个字");
            }
            return Saved();
        }

        /// <summary>
        /// 媒体服务按新目录重建列表（后台线程扫描）
        /// </summary>
        private void InitMedia(IMediaService music, IMediaService video, UserInfo userInfo)
        {
            if (music == null && video == null)
            {
                return;
            }
            // The scan runs on a thread-pool thread, so the save reports success before the scan
            // finishes and scan errors are only logged. Both scans share one try block, so a music
            // failure skips the video scan.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    if (music != null)
                    {
                        music.Init(userInfo.MusicPath, true);
                    }
                    if (video != null)
                    {
                        video.Init(userInfo.VideoPath, true);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(TAG + " | InitMedia | " + ex.Message);
                }
            });
        }
        #endregion

        #region 微博设置
        public void ShowWeiboPage()
        {
            // An empty account is substituted so the page receives a non-null record when no
            // default account exists.
            setView.SetWeiboPageUI(microBlogManager.SelectDefault() ?? new MicroBlog { Account = string.Empty, Pwd = string.Empty });
        }

        /// <summary>
        /// 保存微博帐号为默认帐号；帐号和密码都空时没有要保存的
        /// </summary>
        public void SaveWeibo(MicroBlog microBlog, bool isClose)
        {
            ResultMessage<bool, string> resultMessage = Saved();
            try
            {
                // There are three cases. A non-empty account is saved even with an empty password.
                // An empty account with a password is refused. Both empty is reported as saved
                // with nothing written.
                if (!string.IsNullOrEmpty(microBlog.Account))
                {
                    microBlogManager.Save(microBlog);
                }
                else if (!string.IsNullOrEmpty(microBlog.Pwd))
                {
                    resultMessage = Failed("SaveWeibo", "请输入微博帐号");
                }
            }
            catch (Exception ex)
            {
                resultMessage = Failed("SaveWeibo", "保存失败，" + ex.Message);
            }
            setView.SetWeiboUIAfterSave(resultMessage, isClose);
        }

        public void RemoveAccountInfo()
        {
            microBlogManager.RemoveDefault();
        }
        #endregion

        #region 软件升级
        public void SaveOnlineUpdate(bool isClose)
        {
            // Writes the page value as given, with no error handling, and reports success through
            // the local-page callback.
            appSetManager.Update(OnlineUpdateKey, setView.GetOnlineUpdateInfo());
            setView.SetSaveLocalSetUI(Saved(), isClose);
        }

        /// <summary>
        /// 是否在线更新："1"是（默认），"0"否
        /// </summary>
        public string GetUpdate()
        {
            // A missing key reads as "1", so online update stays on until the user turns it off.
            return appSetManager.Select(OnlineUpdateKey) ?? "1";
        }
        #endregion

        #region 默认程序
        public List<AppModel> GetAppBrowserList()
        {
            return browserService.GetBrowserList();
        }

        public void SaveAppIeBrowserInfo(List<AppModel> browserList)
        {
            // Uses the same name lookup as SaveAppBrowserInfo, with a fixed executable name.
            SaveAppBrowserInfo(browserList, "iexplore");
        }

        public void SaveAppBrowserInfo(List<AppModel> browserList, string browserName)
        {
            appSetManager.Update(BrowserKey, GetENName(browserList, browserName));
        }

        public AppModel SearchAppBrowserInfo()
        {
            return SearchApp(BrowserKey);
        }

        public void DeletesAppBrowserInfo()
        {
            appSetManager.Delete(BrowserKey);
        }

        public List<AppModel> GetAppAntivirusList()
        {
            return browserService.GetAntivirusList();
        }

        public void SaveAppAntivirusInfo(List<AppModel> antivirusList, string antivirusName)
        {
            appSetManager.Update(AntivirusKey, GetENName(antivirusList, antivirusName));
        }

        public AppModel SearchAppAntivirusInfo()
        {
            return SearchApp(AntivirusKey);
        }

        public void DeletesAppAntivirusInfo()
        {
            appSetManager.Delete(AntivirusKey);
        }

        /// <summary>
        /// 按英文名或中文名在列表中找到程序，保存它的英文名
        /// </summary>
        private string GetENName(List<AppModel> appList, string name)
        {
            // Matches either name. For example, an entry with ExeENName "a" and ExeCHName "b"
            // turns "b" into "a". A name found in neither field, or a null list, stores the given
            // name unchanged.
            AppModel app = (appList ?? new List<AppModel>()).FirstOrDefault(m => m.ExeENName == name || m.ExeCHName == name);
            return app == null ? name : app.ExeENName;
        }

        private AppModel SearchApp(string key)
        {
            string enName = appSetManager.Select(key);
            // The returned model carries only the English name, and every other field keeps its
            // default.
            return enName == null ? null : new AppModel { ExeENName = enName };
        }
        #endregion

        #region 启动设置
        public void ShowStartSet()
        {
            setView.SetStartSetPageUI(engineConfigManager.Select());
        }

        /// <summary>
        /// 保存启动页：页面只给出有值的唤醒词、热键和唤醒方式，并入保存的引擎配置；热键改变时重新注册，
        /// 注册不上时保留原来的热键并告知原因
        /// </summary>
        public void SaveStartSetInfo(bool isClose)
        {
            ResultMessage<bool, string> resultMessage;
            try
            {
                EngineConfig pageConfig = setView.GetStartSetPageInfo();
                EngineConfig engineConfig = engineConfigManager.Select();
                // The current hot keys are captured before the merge so that RegisterHotKey can
                // compare against them and fall back to them.
                List<string> keys = new List<string> { engineConfig.StartRec, engineConfig.StartSMS };
                // A null from the page keeps the stored value, while the wake-mode flag is always
                // taken from the page.
                engineConfig.StartWake = pageConfig.StartWake ?? engineConfig.StartWake;
                engineConfig.StartRec = pageConfig.StartRec ?? engineConfig.StartRec;
                engineConfig.StartSMS = pageConfig.StartSMS ?? engineConfig.StartSMS;
                engineConfig.IsWakeNewMode = pageConfig.IsWakeNewMode;
                string failure = RegisterHotKey(keys, engineConfig);
                // The config is written even when hot-key registration fails, so a new wake word
                // and mode are kept while the hot keys revert.
                engineConfigManager.Update(engineConfig);
                resultMessage = failure == null ? Saved() : Failed("SaveStartSetInfo", failure);
            }
            catch (Exception ex)
            {
                resultMessage = Failed("SaveStartSetInfo", "保存失败，" + ex.Message);
            }
            setView.SetStartSetUIAfterSave(resultMessage, isClose);
        }

        /// <summary>
        /// 热键改变时注册新热键：[原识别键, 原听写键, 新识别键, 新听写键]；注册不上时配置改回原来的热键，返回原因
        /// </summary>
        private string RegisterHotKey(List<string> oldKeys, EngineConfig engineConfig)
        {
            string failure = null;
            // For example, stored recognition key A, dictation key B and new recognition key C
            // send [A, B, C, B]. The view returns null on success or the reason text, and on
            // failure StartRec is set back to A. Unchanged keys skip the view entirely.
            if (oldKeys[0] != engineConfig.StartRec || oldKeys[1] != engineConfig.StartSMS)
            {
                failure = setView.SetStartSetHotKey(new List<string> { oldKeys[0], oldKeys[1], engineConfig.StartRec, engineConfig.StartSMS });
            }
            if (failure != null)
            {
                engineConfig.StartRec = oldKeys[0];
                engineConfig.StartSMS = oldKeys[1];
            }
            return failure;
        }
        #endregion

        #region 系统设置
        public void ShowSystemSet()
        {
            setView.SetSystemSetPageUI(userInfoManager.Select());
        }

        public void SaveSystemSetInfo(bool isClose)
        {
            ResultMessage<bool, string> resultMessage;
            try
            {
                UserInfo userInfo = userInfoManager.Select();
                // Only CloseMode is taken from the page object, and the rest of the stored user
                // info is kept.
                userInfo.CloseMode = setView.GetSystemSetPageInfo().CloseMode;
                userInfoManager.Update(userInfo);
                resultMessage = Saved();
            }
            catch (Exception ex)
            {
                resultMessage = Failed("SaveSystemSetInfo", "保存失败，" + ex.Message);
            }
            setView.SetSystemSetUIAfterSave(resultMessage, isClose);
        }

        /// <summary>
        /// 保存关闭方式和开机启动（startModel为-1时不变）。程序要求管理员权限，登录时Windows不运行Run项中这样的程序，
        /// 所以开机启动建立以最高权限在登录时运行的计划任务，开机不启动删除它
        /// </summary>
        public void SaveSystemSet(int closeMode, int startModel)
        {
            UserInfo userInfo = userInfoManager.Select();
            userInfo.CloseMode = closeMode;
            // With startModel -1 the close mode is still saved, but the stored start mode and the
            // scheduled task are left untouched.
            if (startModel != -1)
            {
                userInfo.StartModel = startModel;
            }
            userInfoManager.Update(userInfo);
            if (startModel == -1)
            {
                return;
            }
            try
            {
                // Start model 1 creates a logon task at the highest run level, with /F replacing
                // any existing task of that name. Its command is the current executable path
                // wrapped in escaped quotes so that paths with spaces work. Any other value
                // deletes the task.
                string args = startModel == 1
                    ? "/Create /SC ONLOGON /RL HIGHEST /TN " + Const.AppID + " /TR \"\\\"" + Process.GetCurrentProcess().MainModule.FileName + "\\\"\" /F"
                    : "/Delete /TN " + Const.AppID + " /F";
                // schtasks runs without a window and is not waited on. Only an exception from
                // starting it or reading the module path is logged, and nothing is reported to the
                // view.
                Process.Start(new ProcessStartInfo("schtasks.exe", args) { CreateNoWindow = true, UseShellExecute = false });
            }
            catch (Exception ex)
            {
                Log.Error(TAG + " | SaveSystemSet | " + ex.Message);
            }
        }
        #endregion

        #region 设置页（SetPage）
        public void SaveNameSet(string userName)
        {
            // An invalid name is only logged: nothing is saved and the caller gets no result.
            ResultMessage<bool, string> resultMessage = CheckName(userName);
            if (!resultMessage.Result)
            {
                Log.Info(TAG + " | SaveNameSet | " + resultMessage.Message);
                return;
            }
            UserInfo userInfo = userInfoManager.Select();
            userInfo.UserName = userName.Trim();
            userInfoManager.Update(userInfo);
        }

        public void SaveWakeUpByIsWake(bool isWakeUp)
        {
            EngineConfig engineConfig = engineConfigManager.Select();
            engineConfig.IsWake = isWakeUp;
            engineConfigManager.Update(engineConfig);
            // ChangeWake is called even when the value did not change.
            ChangeWake(isWakeUp);
        }

        /// <summary>
        /// 唤醒开关改变：打开时引擎空闲则开始唤醒监听，关闭时停止
        /// </summary>
        private void ChangeWake(bool isWake)
        {
            // Turning wake on while the engine is not idle only saves the setting, and listening
            // is not started here.
            if (!isWake)
            {
                engineView.SetWakeState(false);
            }
            else if (engineView.GetSpeechState() == SpeechState.Idle)
            {
                engineView.StartWakeListen();
            }
        }

        /// <summary>
        /// 保存识别热键：注册不上时保留原来的热键，返回原因
        /// </summary>
        public ResultMessage<bool, string> SaveWakeUpByHotKey(string hotKey)
        {
            EngineConfig engineConfig = engineConfigManager.Select();
            // Only the recognition key changes, so the second old key equals the new dictation key
            // and the comparison rests on StartRec alone. Errors come back as the result instead
            // of going through Failed, so saveResultFlag is untouched.
            List<string> keys = new List<string> { engineConfig.StartRec, engineConfig.StartSMS };
            engineConfig.StartRec = hotKey;
            string failure = RegisterHotKey(keys, engineConfig);
            engineConfigManager.Update(engineConfig);
            return failure == null ? Saved() : new ResultMessage<bool, string>(false, failure);
        }

        public ResultMessage<bool, string> SaveWakeUpName(string wakeUpName)
        {
            // Null and empty are refused, but a whitespace-only wake word is accepted.
            if (string.IsNullOrEmpty(wakeUpName))
            {
                return new ResultMessage<bool, string>(false, "唤醒词不能为空");
            }
            EngineConfig engineConfig = engineConfigManager.Select();
            engineConfig.StartWake = wakeUpName;
            engineConfigManager.Update(engineConfig);
            return Saved();
        }

        /// <summary>
        /// 保存语音播报：页面给出发音人的显示名，保存的是它在Const.DicTextToSpeech中的键
        /// </summary>
        public void SaveVoiceSet(string voiceName, bool isTip)
        {
            EngineConfig engineConfig = engineConfigManager.Select();
            engineConfig.IsTip = isTip;
            // Looks up the key by display name. With no match, FirstOrDefault yields a default
            // pair whose Key is null, so the speaker stays as stored while IsTip is still saved.
            string key = Const.DicTextToSpeech.FirstOrDefault(item => item.Value == voiceName).Key;
            if (key != null)
            {
                engineConfig.PronunciationPerson = key;
            }
            engineConfigManager.Update(engineConfig);
            setView.SetSpeakUserName(engineConfig.PronunciationPerson);
            engineView.SetSpeaker();
        }

        /// <summary>
        /// 保存音乐、视频或应用目录（音乐列表已由设置页重新加载），媒体服务按新目录重建
        /// </summary>
        public ResultMessage<bool, string> SaveResourceSet(string path, ResourceType type)
        {
            if (string.IsNullOrEmpty(path))
            {
                return new ResultMessage<bool, string>(false, "请选择文件路径");
            }
            UserInfo userInfo = userInfoManager.Select();
            // An unmatched type assigns nothing, but the record is still written back.
            switch (type)
            {
                case ResourceType.Music:
                    userInfo.MusicPath = path;
                    break;
                case ResourceType.Video:
                    userInfo.VideoPath = path;
                    break;
                case ResourceType.App:
                    userInfo.AppPath = path;
                    break;
            }
            userInfoManager.Update(userInfo);
            // An App path passes null for both services, so no rescan starts.
            InitMedia(type == ResourceType.Music ? musicService : null, type == ResourceType.Video ? videoService : null, userInfo);
            return Saved();
        }

        /// <summary>
        /// 提醒设置只带一项：带播报次数时只改次数，否则只改是否播报
        /// </summary>
        public void SaveReminderConfig(ReminderConfig reminderConfig)
        {
            ReminderConfig config = remindConfigManager.Select();
            // A non-null broadcastTimes means the caller is changing the count. For example, 3
            // sets only the count and leaves isBroadcast as stored.
            if (reminderConfig.broadcastTimes != null)
            {
                config.broadcastTimes = reminderConfig.broadcastTimes;
            }
            else
            {
                config.isBroadcast = reminderConfig.isBroadcast;
            }
            remindConfigManager.Update(config);
        }

        public ReminderConfig GetReminderConfig()
        {
            return remindConfigManager.Select();
        }

        public object SelectEntity(TableType tableType)
        {
            // Each case returns a different type, so callers cast the result. Any other table type
            // gives null.
            switch (tableType)
            {
                case TableType.userInfo:
                    return userInfoManager.Select();
                case TableType.engineConfig:
                    return engineConfigManager.Select();
                case TableType.msgInfo:
                    return messageInfoManager.SelectList();
            }
            return null;
        }
        #endregion
    }
}
