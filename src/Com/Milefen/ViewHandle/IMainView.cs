/*
 * Contract for the main window, grouped into three regions. The first covers microphone and engine
 * state views (idle, recording, recognizing, dictation, wake). The second covers showing, hiding
 * and topmost control of windows by WindowType. The third covers content: chat messages, input
 * text, saved messages, weather, PM2.5, stock and music lists. RandomShowSongList is the only
 * member that returns data.
 */
using System.Collections.Generic;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.ViewHandle
{
    /// <summary>
    /// 主界面视图接口（MainViewHandle 实现）
    /// </summary>
    public interface IMainView
    {
        #region 麦克风与引擎状态
        void ShowIdleView();
        void ShowRecordingView();
        void ShowRecognizingView();
        void HiddenImgRecognition();
        void ShowRecResultPre(ResultMessage<bool, object> result, Focus focus);
        void StartSmsView();
        void StartWakeView();
        void StopWakeView();
        void OpenIVWCallBack();
        void TTSCallBack();
        #endregion

        #region 窗口
        void ActivateMainWindow();
        void ShowWindow(WindowType windowType);
        void HideWindow(WindowType windowType, WindowHideType windowHideType);
        void HideAllTopPageExceptChat();
        void TopMostAllWindow();
        #endregion

        #region 内容显示
        void ChatMessage(string message, ChatType chatType, ChatShowType chatShowType, bool isSaveChatMessage, bool isplay);
        void BindListBox(string content);
        void LoadMessageUI(List<MessageInfo> messageInfos);
        void SetWeatherPageNew(XMLWeatherModel xmlWeatherModel);
        void ShowPMByWeather();
        void ShowStock(StockInFo StockInFo);
        /// <summary>
        /// EngineController passes the saved music directory here, then reorders the returned list
        /// before handing it to ShowMusicControlList.
        /// </summary>
        List<SongInfo> RandomShowSongList(string path);
        void ShowMusicControlList(List<SongInfo> songList);
        void SetSendBtnStyleUI(bool flag);
        void SetTextSendUI(bool flag);
        #endregion
    }
}
