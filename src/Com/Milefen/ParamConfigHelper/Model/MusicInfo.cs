/*
 * One playlist record saved by MusicInfoManager.
 */
using System;

namespace Com.Milefen.ParamConfigHelper.Model
{
    /// <summary>
    /// 播放列表中的音乐记录
    /// </summary>
    public class MusicInfo
    {
        /// <summary>
        /// Primary key; saving the same ID again replaces the existing row.
        /// </summary>
        public Guid ID { get; set; }
        public string SongName { get; set; }
        public string Artist { get; set; }
        public string SongPath { get; set; }
        /// <summary>0 本地文件，1 网络</summary>
        public int MusicType { get; set; }
    }
}
