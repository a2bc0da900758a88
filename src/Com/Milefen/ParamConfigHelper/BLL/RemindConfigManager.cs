/*
 * Reads and writes the single ReminderConfig row, always addressed as ID 1.
 */
using System.Linq;
using Com.Milefen.ParamConfigHelper.DAL;

namespace Com.Milefen.ParamConfigHelper.BLL
{
    /// <summary>
    /// 提醒设置管理（首次打开数据库时已写入一行）
    /// </summary>
    public class RemindConfigManager
    {
        /// <summary>
        /// 读取提醒设置
        /// </summary>
        public ReminderConfig Select()
        {
            // Returns null only if the ID 1 row is absent; SqliteHelper.Open seeds that row, with
            // broadcasting on and "1", when it applies the schema.
            return SqliteHelper.Query("SELECT isBroadcast, broadcastTimes FROM ReminderConfig WHERE ID = 1",
                r => new ReminderConfig { isBroadcast = r.GetBoolean(0), broadcastTimes = r.GetString(1) }).FirstOrDefault();
        }

        /// <summary>
        /// 保存提醒设置
        /// </summary>
        public void Update(ReminderConfig config)
        {
            // INSERT OR REPLACE with the fixed ID 1 keeps the table at one row, and it also
            // recreates the row if it is missing.
            SqliteHelper.ExecuteNonQuery("INSERT OR REPLACE INTO ReminderConfig VALUES(1, @p0, @p1)", config.isBroadcast, config.broadcastTimes);
        }
    }
}
