/*
 * Declares what the settings window needs from its controller. This covers showing each tab and
 * saving its values, and keeping the default browser and antivirus choices. It also covers saving
 * single options such as the user name, wake-up word, hot key, voice, resource folders, close and
 * start behaviour, and reminders. Some save methods return a ResultMessage<bool, string> instead
 * of void, pairing a result flag with a message.
 */
using System.Collections.Generic;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.IController
{
    /// <summary>
    /// 设置控制器接口
    /// </summary>
    public interface ISetController
    {
        #region 页签显示与保存
        /// <summary>
        /// Picks a tab by SetPageTabType. An alias such as UserSet reaches the same tab as LocalSet
        /// because both share the value 0.
        /// </summary>
        void ShowSetPage(SetPageTabType setPageTabType);
        void ShowVoiceSet();
        void SaveVoiceSetInfo(bool isClose);
        void ShowLocalSetPage();
        void SaveLocalSet(bool isClose);
        void ShowWeiboPage();
        void SaveWeibo(MicroBlog microBlog, bool isClose);
        void RemoveAccountInfo();
        void SaveOnlineUpdate(bool isClose);
        string GetUpdate();
        void ShowStartSet();
        void SaveStartSetInfo(bool isClose);
        void ShowSystemSet();
        void SaveSystemSetInfo(bool isClose);
        void SetSaveResultFlag(bool flag);
        bool GetSaveResultFlag();
        #endregion

        #region 应用设置
        List<AppModel> GetAppBrowserList();
        void SaveAppIeBrowserInfo(List<AppModel> browserList);
        void SaveAppBrowserInfo(List<AppModel> browserList, string browserName);
        AppModel SearchAppBrowserInfo();
        void DeletesAppBrowserInfo();
        List<AppModel> GetAppAntivirusList();
        void SaveAppAntivirusInfo(List<AppModel> antivirusList, string antivirusName);
        AppModel SearchAppAntivirusInfo();
        void DeletesAppAntivirusInfo();
        #endregion

        #region 设置页（SetPage）
        void SaveNameSet(string userName);
        void SaveWakeUpByIsWake(bool isWakeUp);
        ResultMessage<bool, string> SaveWakeUpByHotKey(string hotKey);
        ResultMessage<bool, string> SaveWakeUpName(string wakeUpName);
        void SaveVoiceSet(string voiceName, bool isTip);
        ResultMessage<bool, string> SaveResourceSet(string path, ResourceType type);
        void SaveSystemSet(int closeMode, int startModel);
        void SaveReminderConfig(ReminderConfig reminderConfig);
        ReminderConfig GetReminderConfig();
        /// <summary>
        /// Returns object, so the caller casts it to the type that matches the requested TableType
        /// (userInfo, engineConfig or msgInfo).
        /// </summary>
        object SelectEntity(TableType tableType);
        #endregion
    }
}
