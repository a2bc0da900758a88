/*
 * Keeps the engine configuration as a single row with ID 1 in the EngineConfig table. Select
 * returns null until Update has saved that row, so callers need their own defaults.
 */
using System.Linq;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.ParamConfigHelper.BLL
{
    /// <summary>
    /// 引擎配置管理
    /// </summary>
    public class EngineConfigManager
    {
        /// <summary>
        /// 读取引擎配置，未保存时返回null
        /// </summary>
        public EngineConfig Select()
        {
            // The columns are named here, so this read does not depend on the table's column
            // order, unlike Update.
            return SqliteHelper.Query("SELECT IsTip, IsWake, IsWakeNewMode, PronunciationPerson, StartWake, StartRec, StartSMS FROM EngineConfig WHERE ID = 1",
                r => new EngineConfig
                {
                    IsTip = r.GetBoolean(0),
                    IsWake = r.GetBoolean(1),
                    IsWakeNewMode = r.GetBoolean(2),
                    PronunciationPerson = r.GetString(3),
                    StartWake = r.GetString(4),
                    StartRec = r.GetString(5),
                    StartSMS = r.GetString(6)
                }).FirstOrDefault();
        }

        /// <summary>
        /// 保存引擎配置
        /// </summary>
        public void Update(EngineConfig config)
        {
            // Writing the literal ID 1 keeps a single row when ID is the table's key, because each
            // save replaces it. The seven parameters must follow the table's columns after ID.
            SqliteHelper.ExecuteNonQuery("INSERT OR REPLACE INTO EngineConfig VALUES(1, @p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                config.IsTip, config.IsWake, config.IsWakeNewMode, config.PronunciationPerson, config.StartWake, config.StartRec, config.StartSMS);
        }
    }
}
