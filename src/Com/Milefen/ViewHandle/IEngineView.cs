/*
 * Two-way contract between the screen and the speech engine. The first region holds calls the
 * interface makes: start, end or cancel recognition and dictation, read or set dictation and
 * speech state, manage wake listening and the speaker, and show or speak tips. The second region
 * holds callbacks coming back from the engine side, so the view can update its microphone, chat
 * area, dialog window, wake indicator and HTML or PM2.5 panels. The two PlayTip overloads differ
 * by a TipInfoType and trailing format arguments.
 */
using Com.Milefen.Common;
using Com.Milefen.IEngineHelper;

namespace Com.Milefen.ViewHandle
{
    /// <summary>
    /// 引擎视图接口（EngineView 实现）：界面调用引擎，引擎回调界面
    /// </summary>
    public interface IEngineView
    {
        #region 界面调用引擎
        void StartRecognize();
        void EndRecognize();
        void StopRecognize();
        void StartSMS();
        bool GetSmsOver();
        void SetSmsOver(bool isOver);
        SpeechState GetSpeechState();
        void SetWakeState(bool wakeOn);
        void StartWakeListen();
        void SetSpeaker();
        void InitState();
        void InitPressureTestState(string filePath);
        void RecCallBack(ResultMessage<bool, object> result, Focus focus);
        void StopChatPlay();
        void SetSearchText(bool flag);
        void PlayTip(string message, ChatType chatType, bool isPlay, ChatShowType chatShowType, bool isSaveChatMessage, bool isShowArea);
        /// <summary>
        /// paramArgs comes after every fixed parameter, so callers can append any number of format
        /// values, including none.
        /// </summary>
        void PlayTip(string message, ChatType chatType, bool isPlay, TipInfoType tipInfoType, ChatShowType chatShowType, bool isSaveChatMessage, bool isShowArea, params object[] paramArgs);
        void OpenUrl(string url);
        void HiddenAllWindow();
        void ShowAllWindow();
        #endregion

        #region 引擎回调界面
        void StartRecCallBack();
        void EndRecCallBack();
        void StopRecognizeCallBack();
        void StartSmsCallBack();
        void OpenIVWCallBack();
        void RecErrorInitState();
        void RecErrorResultCallBack();
        void RecResultCallBackByView(ResultMessage<bool, object> result, Focus focus);
        void ChatMessage(string message, ChatType chatType, ChatShowType chatShowType, bool isSaveChatMessage, bool isplay);
        void HiddenDialogWindow();
        void ChangeAwakeState(bool awakeState);
        void ClearScreenUI();
        void ActivateMainWindow();
        void ShowHtml(string url, string title, string style);
        void ShowPM25(string city, string quality, string strAqi);
        #endregion
    }
}
