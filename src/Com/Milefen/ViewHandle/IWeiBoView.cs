/*
 * Weibo publish panel: show it, append dictated text, publish, read its content, report results,
 * cancel, and show a dialog.
 */
using Com.Milefen.Common;

namespace Com.Milefen.ViewHandle
{
    /// <summary>
    /// 微博视图接口（WeiBoView 实现）
    /// </summary>
    public interface IWeiBoView
    {
        void SetWeiboUIAfterSave(ResultMessage<bool, string> resultMessage);
        void ShowPublish();
        void AppendPublishContent(string content, bool isPartialRlt);
        void PublishWeiBo();
        string GetPublishData();
        void ShowPublishResult(ResultMessage<bool, string> resultMessage);
        void CancelPublish();
        void Dialog(string content);
    }
}
