namespace Com.Milefen.Common
{
    /// <summary>
    /// 枚举集合
    /// </summary>
    public class EnumClass
    {
        /// <summary>
        /// 关闭主窗口时的操作（0 为每次询问）
        /// </summary>
        public enum MinWinExitContral
        {
            hide = 1,
            exit = 2
        }
    }
}
