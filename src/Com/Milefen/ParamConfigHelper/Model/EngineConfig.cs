namespace Com.Milefen.ParamConfigHelper.Model
{
    /// <summary>
    /// 引擎配置（单行表）
    /// </summary>
    public class EngineConfig
    {
        /// <summary>是否语音提示</summary>
        public bool IsTip { get; set; }
        /// <summary>是否开启唤醒</summary>
        public bool IsWake { get; set; }
        /// <summary>是否新唤醒模式</summary>
        public bool IsWakeNewMode { get; set; }
        /// <summary>发音人（Const.DicTextToSpeech的键）</summary>
        public string PronunciationPerson { get; set; }
        /// <summary>唤醒词</summary>
        public string StartWake { get; set; }
        /// <summary>录音热键</summary>
        public string StartRec { get; set; }
        /// <summary>短信热键</summary>
        public string StartSMS { get; set; }
    }
}
