/*
 * One pushed message as stored by MessageInfoManager, with Time kept as plain text.
 */
namespace Com.Milefen.ParamConfigHelper.Model
{
    /// <summary>
    /// 消息（天气、PM2.5等）
    /// </summary>
    public class MessageInfo
    {
        /// <summary>消息类型，如"Weather"、"PM25"</summary>
        public string Type { get; set; }
        public string Content { get; set; }
        public string Time { get; set; }
    }
}
