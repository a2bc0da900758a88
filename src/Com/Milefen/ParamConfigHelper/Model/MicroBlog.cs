/*
 * One account row of the MicroBlog table as used by MicroBlogManager.
 */
namespace Com.Milefen.ParamConfigHelper.Model
{
    /// <summary>
    /// 微博帐号
    /// </summary>
    public class MicroBlog
    {
        public string Account { get; set; }
        public string Pwd { get; set; }
        public string AccessKey { get; set; }
        public string AccessSecret { get; set; }
        /// <summary>微博类型，如"sina"</summary>
        public string WeiBoType { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// Soft-delete flag; SelectDefault skips rows where it is true.
        /// </summary>
        public bool IsDelete { get; set; }
    }
}
