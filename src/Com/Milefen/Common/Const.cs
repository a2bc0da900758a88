/*
 * Collects the constants shared across the program, plus service addresses read from the
 * appSettings section of App.config through ConfigurationManager. The address fields are static
 * readonly, so each is read once when the class's static fields are initialized. Later edits to
 * the config file are not seen while the program runs. A key missing from appSettings leaves its
 * field null. VIDEOTYPE entries are lower case with a leading dot, and List.Contains compares
 * case-sensitively, so an extension must be lower-cased before it is looked up. DicTextToSpeech
 * maps speaker codes to the names shown to the user.
 */
using System.Collections.Generic;
using System.Configuration;

namespace Com.Milefen.Common
{
    /// <summary>
    /// 常量类：程序使用的常量与服务地址（服务地址读自 App.config 的 appSettings）
    /// </summary>
    public static partial class Const
    {
        #region 程序信息
        /// <summary>
        /// 程序编号（版本更新、意见反馈时提交）
        /// </summary>
        public const string AppID = "VoiceAssistant";

        /// <summary>
        /// 发布日期
        /// </summary>
        public const string RELEASEDATE = "2015-01-01";

        /// <summary>
        /// 再次启动程序时发给已运行实例的消息内容（WM_COPYDATA）
        /// </summary>
        public const string ReOpen = "ReOpen";
        #endregion

        #region 录音与听写状态
        /// <summary>
        /// Each start marker pairs with an END marker: REC with ENDREC and SMS with ENDSMS. Every
        /// value is spelled the same as its constant name, so these compare as plain strings.
        /// </summary>
        public const string REC = "REC";
        public const string ENDREC = "ENDREC";
        public const string SMS = "SMS";
        public const string ENDSMS = "ENDSMS";
        #endregion

        #region 发音人
        /// <summary>
        /// 发音人：键为发音人编号，值为显示名称
        /// </summary>
        public static readonly Dictionary<string, string> DicTextToSpeech = new Dictionary<string, string>
        {
            { "3", "小燕" },
            { "4", "小峰" },
            { "7", "楠楠" },
            { "9", "佳佳" }
        };
        #endregion

        #region 媒体与图片
        /// <summary>
        /// 视频文件扩展名（小写，带点）
        /// </summary>
        public static readonly List<string> VIDEOTYPE = new List<string>
        {
            ".avi", ".wmv", ".mp4", ".mpg", ".mpeg", ".mov", ".mkv", ".rmvb", ".rm", ".flv", ".3gp", ".asf"
        };

        /// <summary>
        /// 动态图片扩展名（不缩放，按帧显示）
        /// </summary>
        public const string GifExtension = ".gif";

        /// <summary>
        /// 分享图片缩略图尺寸
        /// </summary>
        public const int ThumbDestWidth = 600;
        /// <summary>
        /// Equals ThumbDestWidth, so the thumbnail bound is a 600 by 600 square.
        /// </summary>
        public const int ThumbDestHeight = 600;
        #endregion

        #region 微博与分享
        /// <summary>
        /// 微博字数上限
        /// </summary>
        public const int ToTalWeiBoCount = 140;

        public const string sinaAppKey = "";
        public const string qqAppKey = "";
        #endregion

        #region 提醒
        /// <summary>
        /// 同一时间的提醒条数上限
        /// </summary>
        public const int ReminderMaxCount = 3;

        /// <summary>
        /// 提醒铃声播放时长（秒）
        /// </summary>
        public const int ReminderTime = 10;
        #endregion

        #region 服务地址
        /// <summary>
        /// 意见反馈提交地址
        /// </summary>
        public static readonly string SuggestSubmitUrl = ConfigurationManager.AppSettings["SuggestSubmitUrl"];

        /// <summary>
        /// 图片分享服务地址
        /// </summary>
        public static readonly string SharePicUrl = ConfigurationManager.AppSettings["SharePicUrl"];

        /// <summary>
        /// 版本更新：资源列表地址
        /// </summary>
        public static readonly string GetResourceListRemoteUrl = ConfigurationManager.AppSettings["GetResourceListRemoteUrl"];

        /// <summary>
        /// 版本更新：资源下载地址
        /// </summary>
        public static readonly string GetDownResourceRemoteUrl = ConfigurationManager.AppSettings["GetDownResourceRemoteUrl"];

        /// <summary>
        /// 版本更新：更新程序路径
        /// </summary>
        public static readonly string ReminderUpdatePath = ConfigurationManager.AppSettings["ReminderUpdatePath"];

        /// <summary>
        /// 微博服务地址
        /// </summary>
        public static readonly string WeiBoUrl = ConfigurationManager.AppSettings["WeiBoUrl"];

        /// <summary>
        /// 应用商店列表地址
        /// </summary>
        public static readonly string AppStoreListUrl = ConfigurationManager.AppSettings["AppStoreListUrl"];

        /// <summary>
        /// 彩铃服务地址
        /// </summary>
        public static readonly string DiyRingUrl = ConfigurationManager.AppSettings["DiyRingUrl"];
        #endregion
    }
}
