/*
 * Stores named string settings in the SQLite AppSet table through SqliteHelper, one value per
 * name, with read, write and delete by name.
 */
using System.Linq;
using Com.Milefen.ParamConfigHelper.DAL;

namespace Com.Milefen.ParamConfigHelper.BLL
{
    /// <summary>
    /// 设置项管理（默认浏览器、默认杀毒软件、在线更新），按名称存一个值
    /// </summary>
    public class AppSetManager
    {
        /// <summary>
        /// 读取设置项，未保存时返回null
        /// </summary>
        public string Select(string name)
        {
            // FirstOrDefault gives null when no row matches, which is how a name that was never
            // saved is reported.
            return SqliteHelper.Query("SELECT Value FROM AppSet WHERE Name = @p0", r => r.GetString(0), name).FirstOrDefault();
        }

        /// <summary>
        /// 保存设置项
        /// </summary>
        public void Update(string name, string value)
        {
            // Positional VALUES require the columns to be Name then Value. The replace overwrites
            // only if Name has a unique or primary key; otherwise each call adds a row.
            SqliteHelper.ExecuteNonQuery("INSERT OR REPLACE INTO AppSet VALUES(@p0, @p1)", name, value);
        }

        /// <summary>
        /// 删除设置项
        /// </summary>
        public void Delete(string name)
        {
            SqliteHelper.ExecuteNonQuery("DELETE FROM AppSet WHERE Name = @p0", name);
        }
    }
}
