/*
 * Declares weibo operations: saving keys and account, logging in, and publishing. GetStayPage
 * reports whether the current page is login, login failed or publish.
 */
using System.Collections.Generic;
using Com.Milefen.Common;

namespace Com.Milefen.IController
{
    /// <summary>
    /// 微博控制器接口
    /// </summary>
    public interface IWeiBoController
    {
        void SaveWeiBoKey(List<string> list, WeiBoType weiBoType);
        void SaveWeiBoAccount(string account, string pwd);
        void SendManager();
        void ShowPublish();
        void AutoStartSms();
        void PublishWeiBo();
        PageType GetStayPage();
        void Login();
    }
}
