namespace Com.Milefen.ParamConfigHelper.Model
{
    /// <summary>
    /// 用户信息（单行表）
    /// </summary>
    public class UserInfo
    {
        public int ID { get; set; }
        /// <summary>昵称</summary>
        public string UserName { get; set; }
        /// <summary>本地音乐目录</summary>
        public string MusicPath { get; set; }
        /// <summary>本地视频目录</summary>
        public string VideoPath { get; set; }
        /// <summary>本地应用目录</summary>
        public string AppPath { get; set; }
        /// <summary>本地图片目录</summary>
        public string PushDateFlag { get; set; }
        /// <summary>关闭方式：0 询问，1 隐藏，2 退出</summary>
        public int CloseMode { get; set; }
        /// <summary>开机启动：0 否，1 是</summary>
        public int StartModel { get; set; }
    }
}
