/*
 * Holds one chat message; its properties match the ChatHistory table columns by name.
 */
using System;

namespace Com.Milefen.ParamConfigHelper.Model
{
    /// <summary>
    /// 聊天记录
    /// </summary>
    public class ChatHistory
    {
        /// <summary>
        /// SqliteHelper binds Guid values as text.
        /// </summary>
        public Guid ID { get; set; }
        /// <summary>聊天内容</summary>
        public string ChatContent { get; set; }
        /// <summary>0 用户，1 助手</summary>
        public int ChatType { get; set; }
        /// <summary>展示类型（ChatShowType的名称）</summary>
        public string ChatShowType { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
