using Com.Milefen.Common;

namespace Com.Milefen.ViewHandle
{
    /// <summary>
    /// 微博视图接口（WeiBoView 实现）
    /// </summary>
    public interface IWeiBoView
    {
        void SetWeiBoTypeUI(WeiBoType weiBoType);
        void SetWeiboUIAfterSave(ResultMessage<bool, string> resultMessage);
        void ShowPublish();
        void AddPublishContent(string content);
        void AppendPublishContent(string content, bool isPartialRlt);
        void PublishWeiBo();
        string GetPublishData();
        void ShowPublishResult(ResultMessage<bool, string> resultMessage);
        void CancelPublish();
        void ErrorPrompt(string errorStr);
        void Dialog(string content);
        bool GetIsWeiBo();
        bool IsPublishWeiBo();
    }
}
