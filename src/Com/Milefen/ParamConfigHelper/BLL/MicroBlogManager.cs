/*
 * Keeps account rows in the MicroBlog table and tracks which live row is the default. Save
 * replaces any row with the same Account and WeiBoType, and clears the other defaults only when
 * the new row is itself default. RemoveDefault soft-deletes the default row. After that,
 * SelectDefault returns null until another default account is saved.
 */
using System.Linq;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.ParamConfigHelper.BLL
{
    /// <summary>
    /// 微博帐号管理
    /// </summary>
    public class MicroBlogManager
    {
        /// <summary>
        /// 默认帐号（未删除），没有时返回null
        /// </summary>
        public MicroBlog SelectDefault()
        {
            // Returns the first row with IsDefault = 1 and IsDelete = 0, or null when there is
            // none; soft-deleted rows are never returned.
            return SqliteHelper.Query("SELECT Account, Pwd, AccessKey, AccessSecret, WeiBoType, IsDefault, IsDelete FROM MicroBlog WHERE IsDefault = 1 AND IsDelete = 0",
                r => new MicroBlog
                {
                    Account = r.GetString(0),
                    Pwd = r.GetString(1),
                    AccessKey = r.GetString(2),
                    AccessSecret = r.GetString(3),
                    WeiBoType = r.GetString(4),
                    IsDefault = r.GetBoolean(5),
                    IsDelete = r.GetBoolean(6)
                }).FirstOrDefault();
        }

        /// <summary>
        /// 保存帐号（同一帐号覆盖），设为默认时其余帐号不再默认
        /// </summary>
        public void Save(MicroBlog microBlog)
        {
            // Three statements run in one command. First the old row for the same Account and
            // WeiBoType is removed. Next, every IsDefault flag is cleared, but only when @p5 (the
            // new IsDefault, bound as 1 or 0) is 1. Then the new row is inserted. Saving a
            // non-default account leaves the current default untouched.
            SqliteHelper.ExecuteNonQuery(
                "DELETE FROM MicroBlog WHERE Account = @p0 AND WeiBoType = @p4;" +
                "UPDATE MicroBlog SET IsDefault = 0 WHERE @p5 = 1;" +
                "INSERT INTO MicroBlog VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                microBlog.Account, microBlog.Pwd, microBlog.AccessKey, microBlog.AccessSecret, microBlog.WeiBoType, microBlog.IsDefault, microBlog.IsDelete);
        }

        /// <summary>
        /// 删除默认帐号（标记删除）
        /// </summary>
        public void RemoveDefault()
        {
            // Rows stay in the table with IsDelete = 1, so SelectDefault no longer finds them;
            // saving the same Account and WeiBoType again replaces them.
            SqliteHelper.ExecuteNonQuery("UPDATE MicroBlog SET IsDelete = 1, IsDefault = 0 WHERE IsDefault = 1");
        }
    }
}
