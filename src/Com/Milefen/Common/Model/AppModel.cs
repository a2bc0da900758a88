/*
 * Pairs an application's English program name with its Chinese name.
 */
namespace Com.Milefen.Common.Model
{
    /// <summary>
    /// 应用程序：英文名（程序名）、中文名
    /// </summary>
    public class AppModel
    {
        public string ExeENName { get; set; }
        public string ExeCHName { get; set; }
    }
}
