/*
 * Holds a reminder's content and its time as three strings: date and time together, date alone,
 * and time alone.
 */
namespace Com.Milefen.Common.Model
{
    /// <summary>
    /// 语音提醒：内容、提醒时间（日期时间、日期、时间）
    /// </summary>
    public class XMLReminderModel
    {
        public string Content { get; set; }
        public string DateTime { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
    }
}
