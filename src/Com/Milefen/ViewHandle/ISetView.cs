/*
 * Contract for the settings window in two parts. The first part holds calls the window makes: show
 * a tab or page, save one tab or all tabs, and remove the Weibo binding. The second part holds
 * callbacks the controller makes back. Most pages use a trio of callbacks: a Set…PageUI method
 * fills the page from a model, a Get… method reads the entered values back, and an after-save
 * method receives the save ResultMessage together with whether the window should close. The Weibo
 * page has no reader, and the update page only returns a string.
 */
using System.Collections.Generic;
using Com.Milefen.Common;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.ViewHandle
{
    /// <summary>
    /// 设置视图接口（SetView 实现）
    /// </summary>
    public interface ISetView
    {
        #region 设置窗口调用
        void Speack();
        void SavaSetInfo(SetPageTabType saveFlag, bool IsClose);
        void SaveAllSetInfo(bool isClose);
        void ShowSetPage(SetPageTabType setPageTabType);
        void ShowVoiceSet();
        void showAppInfo();
        void ShowWeiboPage();
        void ShowUpdatePage();
        void ShowStartSet();
        void ShowSystemSet();
        void RemoveSinaWeiBo();
        #endregion

        #region 控制器回调
        void ShowSetPageUI(SetPageTabType setPageTabType);
        void ShowSetPutPage();
        void CloseSetWindow();
        void HiddenSaveResultTimer(ResultMessage<bool, string> resultMessage);
        string GetSpeakUserName();
        void SetSpeakUserName(string speakUserName);
        void SetVoiceSetPageUI(EngineConfig engineConfig);
        List<string> GetVoiceSetPageInfo();
        void SetVoiceSetUIAfterSave(ResultMessage<bool, string> resultMessage, bool isClose);
        void SetLocalSetPageUI(UserInfo userInfo);
        List<string> GetLocalSetPageData();
        void SetSaveLocalSetUI(ResultMessage<bool, string> resultMessage, bool IsClose);
        void SetWeiboPageUI(MicroBlog microBlogInfo);
        void SetWeiboUIAfterSave(ResultMessage<bool, string> resultMessage, bool IsClose);
        string GetOnlineUpdateInfo();
        void SetStartSetPageUI(EngineConfig engineConfig);
        EngineConfig GetStartSetPageInfo();
        void SetStartSetUIAfterSave(ResultMessage<bool, string> resultMessage, bool isClose);
        string SetStartSetHotKey(List<string> keyIDs);
        void SetSystemSetPageUI(UserInfo userInfo);
        UserInfo GetSystemSetPageInfo();
        void SetSystemSetUIAfterSave(ResultMessage<bool, string> resultMessage, bool isClose);
        #endregion
    }
}
