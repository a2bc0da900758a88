/*
 * Persists local app records in the AppStoreInfo table. Insert and Update both go through Save, an
 * INSERT OR REPLACE, so either one creates or overwrites a row depending on conflicts with the
 * table's keys. Rows are written and read by column position: Save's @p0 to @p17 and SelectList's
 * indexes 0 to 17 must both follow the table's column order, and a column that is added or moved
 * breaks both.
 */
using System;
using System.Collections.Generic;
using Com.Milefen.Common;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.ParamConfigHelper.BLL
{
    /// <summary>
    /// 本地应用记录管理（下载、安装状态）
    /// </summary>
    public class AppStoreManager
    {
        /// <summary>
        /// 新增记录
        /// </summary>
        public void Insert(AppStoreInfo info)
        {
            // Identical to Update; nothing checks that the record is new.
            Save(info);
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        public void Update(AppStoreInfo info)
        {
            Save(info);
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        public void Delete(Guid appId)
        {
            SqliteHelper.ExecuteNonQuery("DELETE FROM AppStoreInfo WHERE appId = @p0", appId);
        }

        /// <summary>
        /// 全部记录
        /// </summary>
        public List<AppStoreInfo> SelectList()
        {
            // SELECT * maps by index, so this list must match Save's parameter order field for
            // field, and Guid.Parse throws on malformed appId text. Rows come back in rowid order,
            // and a row overwritten by REPLACE is deleted and inserted again, so it can move to
            // the end.
            return SqliteHelper.Query("SELECT * FROM AppStoreInfo ORDER BY rowid",
                r => new AppStoreInfo
                {
                    appId = Guid.Parse(r.GetString(0)),
                    id = r.GetString(1),
                    name = r.GetString(2),
                    type = r.GetString(3),
                    md5 = r.GetString(4),
                    downLoadPath = r.GetString(5),
                    iconPath = r.GetString(6),
                    regitem = r.GetString(7),
                    reg32 = r.GetString(8),
                    reg64 = r.GetString(9),
                    executePathServer = r.GetString(10),
                    uninstallPathServer = r.GetString(11),
                    installPath = r.GetString(12),
                    executePath = r.GetString(13),
                    uninstallPath = r.GetString(14),
                    size = r.GetInt64(15),
                    beginLen = r.GetInt64(16),
                    appState = (AppState)r.GetInt32(17)
                });
        }

        /// <summary>
        /// appState is stored as its integer. SelectList casts it back without a range check, so an
        /// unknown number becomes an undefined AppState rather than an error.
        /// </summary>
        private void Save(AppStoreInfo i)
        {
            SqliteHelper.ExecuteNonQuery("INSERT OR REPLACE INTO AppStoreInfo VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17)",
                i.appId, i.id, i.name, i.type, i.md5, i.downLoadPath, i.iconPath, i.regitem, i.reg32, i.reg64,
                i.executePathServer, i.uninstallPathServer, i.installPath, i.executePath, i.uninstallPath, i.size, i.beginLen, (int)i.appState);
        }
    }
}
