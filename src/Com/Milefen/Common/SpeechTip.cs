namespace Com.Milefen.Common
{
    /// <summary>
    /// 语音提示语
    /// </summary>
    public static class SpeechTip
    {
        /// <summary>
        /// 没有识别到语音输入
        /// </summary>
        public const string tip_no_speech_input = "您好像没有说话哦";
    }
}
