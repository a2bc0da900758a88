namespace Com.Milefen.ParamConfigHelper.DAL
{
    /// <summary>
    /// 提醒设置（单行表）
    /// </summary>
    public class ReminderConfig
    {
        /// <summary>是否语音播报</summary>
        public bool isBroadcast { get; set; }
        /// <summary>播报次数 "1"/"2"</summary>
        public string broadcastTimes { get; set; }
    }
}
