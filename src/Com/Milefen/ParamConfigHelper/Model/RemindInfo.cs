namespace Com.Milefen.ParamConfigHelper.Model
{
    /// <summary>
    /// 提醒
    /// </summary>
    public class RemindInfo
    {
        public string ID { get; set; }
        /// <summary>提醒时间 yyyy-MM-dd HH:mm</summary>
        public string Time { get; set; }
        public string Content { get; set; }
        /// <summary>创建时间 yyyy-MM-dd HH:mm:ss</summary>
        public string InsertCreateTime { get; set; }
        /// <summary>是否已提醒</summary>
        public bool HasReminder { get; set; }
    }
}
