/*
 * Declares the operations other code calls on the speech engine: setup, speaker choice and
 * teardown; starting and stopping recognition, dictation and wake listening; speaking text and
 * showing tips in the chat area; and reading or setting state flags. Recognition results arrive
 * through RecCallBack. Each result is a ResultMessage whose Result is a bool and whose Message is
 * an object, passed together with the Focus naming the business the result belongs to.
 */
using System.Collections.Generic;
using Com.Milefen.Common;
using Com.Milefen.IEngineHelper;

namespace Com.Milefen.IController
{
    /// <summary>
    /// 引擎控制器接口：识别、听写、合成、唤醒及识别结果处理
    /// </summary>
    public interface IEngineController
    {
        void InitEngine(string speakerName);
        void SetSpeaker(string speakerName);
        void StartRecognize(SeceneType seceneType);
        void EndRecognize();
        void StopRecognize();
        void StartSMS();
        void StopWeiBoSms();
        bool GetSmsOver();
        void SetSmsOver(bool isOver);
        SpeechState GetSpeechState();
        void InitState();
        void InitPressureTestState(string filePath);
        void RecCallBack(ResultMessage<bool, object> result, Focus focus);
        void Speak(string message);
        void StopChatPlay();
        void PlayTip(string message, ChatType chatType, bool isPlay, ChatShowType chatShowType, bool isSaveChatMessage, bool isShowArea);
        void PlayTip(string message, ChatType chatType, bool isPlay, TipInfoType tipInfoType, ChatShowType chatShowType, bool isSaveChatMessage, bool isShowArea, params object[] paramArgs);
        void StartWakeListen();
        void StopWakeListen();
        Dictionary<string, string> GetParamByKey();
        void ClearScreen();
        bool GetSearchText();
        void SetSearchText(bool flag);
        void DestroyEngine();
        void GetPMFrist();
        void InitPoemState();
        string GetPoemPic();
        List<string> GetPoemAllKeyWord();
    }
}
