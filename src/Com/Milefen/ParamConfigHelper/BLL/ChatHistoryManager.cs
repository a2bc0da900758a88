/*
 * Stores chat messages in the ChatHistory table and reads them back oldest first. Creation times
 * are kept as DateTime ticks, so numeric order is time order. DeleteById reports through a
 * ResultMessage whether any row was removed.
 */
using System;
using System.Collections.Generic;
using Com.Milefen.Common;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.ParamConfigHelper.BLL
{
    /// <summary>
    /// 聊天记录管理
    /// </summary>
    public class ChatHistoryManager
    {
        /// <summary>
        /// 保存一条聊天记录
        /// </summary>
        public void Insert(ChatHistory chatHistory)
        {
            // Stores CreateTime.Ticks, so the DateTime's Kind is dropped and the value read back
            // has Kind Unspecified. The five positional values must follow the table's column
            // order.
            SqliteHelper.ExecuteNonQuery("INSERT INTO ChatHistory VALUES(@p0, @p1, @p2, @p3, @p4)",
                chatHistory.ID, chatHistory.ChatContent, chatHistory.ChatType, chatHistory.ChatShowType, chatHistory.CreateTime.Ticks);
        }

        /// <summary>
        /// 全部聊天记录，按时间先后
        /// </summary>
        public List<ChatHistory> SelectList()
        {
            // Ties on CreateTime fall back to rowid, so two messages with the same ticks keep
            // their insertion order.
            return SqliteHelper.Query("SELECT ID, ChatContent, ChatType, ChatShowType, CreateTime FROM ChatHistory ORDER BY CreateTime, rowid",
                r => new ChatHistory
                {
                    ID = Guid.Parse(r.GetString(0)),
                    ChatContent = r.GetString(1),
                    ChatType = r.GetInt32(2),
                    ChatShowType = r.GetString(3),
                    CreateTime = new DateTime(r.GetInt64(4))
                });
        }

        /// <summary>
        /// 按ID删除，Result表示是否删除了记录
        /// </summary>
        public ResultMessage<bool, string> DeleteById(string id)
        {
            // The affected-row count decides the result: 0 gives false with the not-found text,
            // and any higher count gives true.
            bool deleted = SqliteHelper.ExecuteNonQuery("DELETE FROM ChatHistory WHERE ID = @p0", id) > 0;
            return new ResultMessage<bool, string>(deleted, deleted ? "删除成功" : "记录不存在");
        }

        /// <summary>
        /// 删除全部聊天记录
        /// </summary>
        public void DeleteAll()
        {
            SqliteHelper.ExecuteNonQuery("DELETE FROM ChatHistory");
        }
    }
}
