/*
 * Stores and lists pushed messages in the MessageInfo table through SqliteHelper, which opens a
 * fresh connection for each call.
 */
using System.Collections.Generic;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.ParamConfigHelper.BLL
{
    /// <summary>
    /// 消息管理（天气、PM2.5等推送消息）
    /// </summary>
    public class MessageInfoManager
    {
        /// <summary>
        /// 保存一条消息
        /// </summary>
        public void Insert(MessageInfo info)
        {
            // VALUES is positional, so the arguments must follow the table's column order Type,
            // Content, Time; null fields are stored as empty strings by SqliteHelper.
            SqliteHelper.ExecuteNonQuery("INSERT INTO MessageInfo VALUES(@p0, @p1, @p2)", info.Type, info.Content, info.Time);
        }

        /// <summary>
        /// 全部消息，最新的在后（消息面板滚动到末尾）
        /// </summary>
        public List<MessageInfo> SelectList()
        {
            // rowid normally grows with each insert, so older messages come first and the newest
            // is last.
            return SqliteHelper.Query("SELECT Type, Content, Time FROM MessageInfo ORDER BY rowid",
                r => new MessageInfo { Type = r.GetString(0), Content = r.GetString(1), Time = r.GetString(2) });
        }
    }
}
