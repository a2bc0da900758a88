/*
 * Maintains the playlist in the MusicInfo table. Single and batched saves share one upsert
 * statement and one argument mapper. Deletions work by ID, by keeping one ID, or wholesale. Reads
 * turn rows into SongInfo objects. IDs are written as Guid text by SqliteHelper and parsed back
 * with Guid.Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.ParamConfigHelper.BLL
{
    /// <summary>
    /// 播放列表管理（本地与网络播放共用一张表）
    /// </summary>
    public class MusicInfoManager
    {
        /// <summary>
        /// ID is the primary key, so saving a song whose ID already exists replaces that row
        /// instead of failing.
        /// </summary>
        private const string InsertSql = "INSERT OR REPLACE INTO MusicInfo VALUES(@p0, @p1, @p2, @p3, @p4)";

        /// <summary>
        /// 保存一首歌
        /// </summary>
        public void Insert(MusicInfo musicInfo)
        {
            SqliteHelper.ExecuteNonQuery(InsertSql, Values(musicInfo));
        }

        /// <summary>
        /// 批量保存（一个事务）
        /// </summary>
        public void BatchInsertMusic(List<MusicInfo> musicInfoList)
        {
            // The list is projected lazily and enumerated inside the transaction, so if any row
            // throws, nothing is committed; an empty list commits an empty transaction.
            SqliteHelper.ExecuteBatch(InsertSql, musicInfoList.Select(Values));
        }

        /// <summary>
        /// 删除全部
        /// </summary>
        public void DeleteAll()
        {
            SqliteHelper.ExecuteNonQuery("DELETE FROM MusicInfo");
        }

        /// <summary>
        /// 按ID删除，Result表示是否删除了记录
        /// </summary>
        public ResultMessage<bool, string> DeleteById(string id)
        {
            // id must equal the stored text form of the Guid; deleting a missing ID yields Result
            // false with the not-found message rather than an exception.
            bool deleted = SqliteHelper.ExecuteNonQuery("DELETE FROM MusicInfo WHERE ID = @p0", id) > 0;
            return new ResultMessage<bool, string>(deleted, deleted ? "删除成功" : "记录不存在");
        }

        /// <summary>
        /// 删除除keepId以外的全部记录
        /// </summary>
        public void DeleteOtherById(string keepId)
        {
            SqliteHelper.ExecuteNonQuery("DELETE FROM MusicInfo WHERE ID <> @p0", keepId);
        }

        /// <summary>
        /// 播放列表，按保存先后
        /// </summary>
        public List<SongInfo> SelectList()
        {
            // SongName maps to Title; a row whose ID is not Guid text makes Guid.Parse throw, and
            // the whole read fails.
            return SqliteHelper.Query("SELECT ID, SongName, Artist, SongPath, MusicType FROM MusicInfo ORDER BY rowid",
                r => new SongInfo
                {
                    ID = Guid.Parse(r.GetString(0)),
                    Title = r.GetString(1),
                    Artist = r.GetString(2),
                    SongPath = r.GetString(3),
                    MusicType = r.GetInt32(4)
                });
        }

        private static object[] Values(MusicInfo m)
        {
            return new object[] { m.ID, m.SongName, m.Artist, m.SongPath, m.MusicType };
        }
    }
}
