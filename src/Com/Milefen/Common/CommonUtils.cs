/*
 * Keeps app-wide state in public static fields that any code can read or write without locking:
 * the first-open flag that triggers the guide, the guide step, and the city, quality grade and
 * index from the latest PM2.5 query. GetStringLength counts text the way the weibo limit does.
 */
namespace Com.Milefen.Common
{
    /// <summary>
    /// 公共工具类
    /// </summary>
    public static class CommonUtils
    {
        #region 公共状态
        /// <summary>
        /// 是否首次打开（首次打开时显示引导）
        /// </summary>
        public static bool isFristOpen;

        /// <summary>
        /// 引导步骤
        /// </summary>
        public static int stepCount;

        /// <summary>
        /// 最近一次查询的PM2.5城市、质量等级、指数
        /// </summary>
        public static string pm25City = string.Empty;
        public static string pm25Quality = string.Empty;
        public static string pm25Aqi = string.Empty;
        #endregion

        #region 获取字符串长度
        /// <summary>
        /// 按微博规则计算长度：汉字等全角字符算1个，两个半角字符算1个
        /// </summary>
        /// <param name="str">字符串</param>
        /// <param name="byteCount">半角为1、全角为2的字节数</param>
        /// <returns>微博字数</returns>
        public static int GetStringLength(string str, out int byteCount)
        {
            // Each char below 0x80 adds 1 byte and every other char adds 2. A null string is
            // treated as empty, so it gives 0 bytes and length 0.
            byteCount = 0;
            foreach (char c in str ?? string.Empty)
            {
                byteCount += c < 0x80 ? 1 : 2;
            }
            // Halves the byte count and rounds up. For example, "ab汉" gives 1+1+2 = 4 bytes and
            // (4+1)/2 = 2, and a lone "a" gives (1+1)/2 = 1.
            return (byteCount + 1) / 2;
        }
        #endregion
    }
}
