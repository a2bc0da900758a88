/*
 * Exercises the SQLite-backed managers against a fresh database file for each test. The
 * constructor points the static SqliteHelper.DbPath at a new temporary directory. Each test then
 * creates managers, writes through them and reads back. Dispose clears the connection pools and
 * deletes the directory. Nothing is set up beforehand, so the tests rely on the first manager call
 * creating the file, the tables and the default rows. DbPath is shared static state, so the class
 * joins a collection that runs without parallelism, and every other class that touches the
 * database must join it too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.Milefen.Common;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Main.Tests
{
    /// <summary>
    /// 使用数据库的测试类都放进这个集合：SqliteHelper.DbPath是静态的，不能并行
    /// </summary>
    [CollectionDefinition("DataStore", DisableParallelization = true)]
    public class DataStoreCollection { }

    /// <summary>
    /// 数据存储：每个测试用临时目录中的新SQLite文件
    /// </summary>
    [Collection("DataStore")]
    public class DataStoreTests : IDisposable
    {
        /// <summary>
        /// The N format gives a hyphen-free GUID, and xUnit builds a new instance for every test,
        /// so each test gets its own directory and database file.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "datastore-" + Guid.NewGuid().ToString("N"));

        public DataStoreTests()
        {
            // Only the path is set here and no file is created; the first test checks that the
            // file is still absent.
            SqliteHelper.DbPath = Path.Combine(dir, "test.db");
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep the database file open, so the pools are cleared
            // before the directory is deleted.
            SqliteConnection.ClearAllPools();
            // Every test here opens the database, so the directory is expected to exist;
            // Directory.Delete throws if it does not.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void FirstOpen_CreatesTablesAndOneRowTables()
        {
            // The file must be absent before the first manager call, so the tables and default
            // rows seen below come from that call.
            Assert.False(File.Exists(SqliteHelper.DbPath));
            Assert.Equal("", new UserInfoManager().Select().PushDateFlag);
            List<string> tables = SqliteHelper.Query("SELECT name FROM sqlite_master WHERE type = 'table'", r => r.GetString(0));
            // The expected count is the full schema created on first open, so adding a table means
            // changing this number.
            Assert.Equal(10, tables.Count);
            // These are the default values of the single-row configuration tables, read straight
            // after creation.
            Assert.Equal("F5", new EngineConfigManager().Select().StartRec);
            Assert.True(new RemindConfigManager().Select().isBroadcast);
        }

        [Fact]
        public void Music_SelectListKeepsSavedOrderAsSongInfo()
        {
            MusicInfoManager manager = new MusicInfoManager();
            // Three songs with distinct paths: the first two go in through the batch insert and
            // the third through the single insert, so ordering is checked across both insert
            // paths.
            List<MusicInfo> songs = Enumerable.Range(0, 3).Select(i => new MusicInfo { ID = Guid.NewGuid(), SongName = "s" + i, Artist = "a", SongPath = "/m/" + i + ".mp3" }).ToList();
            manager.BatchInsertMusic(songs.Take(2).ToList());
            // MusicType is set only on the third song, so its round trip through the single insert
            // can be told apart from the default.
            songs[2].MusicType = 1;
            manager.Insert(songs[2]);

            // SelectList returns song-info objects, and the stored SongName comes back as Title.
            var list = manager.SelectList();
            Assert.Equal(songs.Select(s => s.ID), list.Select(s => s.ID));
            Assert.Equal(new object[] { "s2", "a", "/m/2.mp3", 1 }, new object[] { list[2].Title, list[2].Artist, list[2].SongPath, list[2].MusicType });
        }

        [Fact]
        public void Music_DeleteRules()
        {
            MusicInfoManager manager = new MusicInfoManager();
            List<MusicInfo> songs = Enumerable.Range(0, 4).Select(i => new MusicInfo { ID = Guid.NewGuid(), SongName = "s" + i }).ToList();
            manager.BatchInsertMusic(songs);

            // DeleteById reports through Result whether a row was removed: true for an existing
            // ID, false for an unknown one.
            Assert.True(manager.DeleteById(songs[0].ID.ToString()).Result);
            Assert.False(manager.DeleteById(Guid.NewGuid().ToString()).Result);
            // DeleteOtherById keeps only the given row; song 0 is already gone, so this removes
            // songs 1 and 3.
            manager.DeleteOtherById(songs[2].ID.ToString());
            Assert.Equal(new[] { songs[2].ID }, manager.SelectList().Select(s => s.ID));
            manager.DeleteAll();
            Assert.Empty(manager.SelectList());
        }

        [Fact]
        public void ChatHistory_InTimeOrder_DeleteOneAndAll()
        {
            ChatHistoryManager manager = new ChatHistoryManager();
            DateTime now = DateTime.Now;
            ChatHistory later = new ChatHistory { ID = Guid.NewGuid(), ChatContent = "later", ChatType = 1, ChatShowType = "WithBenBen", CreateTime = now };
            ChatHistory earlier = new ChatHistory { ID = Guid.NewGuid(), ChatContent = "earlier", ChatShowType = "WithBenBen", CreateTime = now.AddMinutes(-1) };
            // The later message is inserted first, so the list order below must come from
            // CreateTime, not from insertion order.
            manager.Insert(later);
            manager.Insert(earlier);

            List<ChatHistory> list = manager.SelectList();
            Assert.Equal(new[] { "earlier", "later" }, list.Select(c => c.ChatContent));
            // CreateTime must survive storage down to the tick, because DateTime equality compares
            // ticks.
            Assert.Equal(now, list[1].CreateTime);
            Assert.True(manager.DeleteById(earlier.ID.ToString()).Result);
            Assert.Equal(later.ID, manager.SelectList().Single().ID);
            manager.DeleteAll();
            Assert.Empty(manager.SelectList());
        }

        [Fact]
        public void Remind_InsertUpdateStateDelete()
        {
            RemindInfoManager manager = new RemindInfoManager();
            // Time and InsertCreateTime are plain strings in a fixed text layout.
            RemindInfo info = new RemindInfo { ID = Guid.NewGuid().ToString(), Time = "2030-01-01 08:30", Content = "开会", InsertCreateTime = "2029-12-31 10:00:00" };
            Assert.True(manager.Insert(info).Result);
            // Inserting the same ID again returns false instead of adding a second row.
            Assert.False(manager.Insert(info).Result);

            info.Content = "带电脑";
            Assert.True(manager.Update(info).Result);
            // UpdateReminderState is checked through the HasReminder flag read back below, and the
            // content update must survive it.
            manager.UpdateReminderState(info);
            RemindInfo stored = manager.Select().Single();
            Assert.True(stored.HasReminder && stored.Content == "带电脑");

            Assert.True(manager.Delete(info.ID).Result);
            // A second delete of the same ID finds nothing and returns false.
            Assert.False(manager.Delete(info.ID).Result);
            Assert.Empty(manager.Select());
        }

        [Fact]
        public void Remind_GetReminderCountCountsTheMinute()
        {
            RemindInfoManager manager = new RemindInfoManager();
            // Two reminders share 08:30 on the same day; the other two differ by one minute or by
            // one day, so only the exact date and minute match.
            foreach (string time in new[] { "2030-01-01 08:30", "2030-01-01 08:30", "2030-01-01 08:31", "2030-01-02 08:30" })
            {
                manager.Insert(new RemindInfo { ID = Guid.NewGuid().ToString(), Time = time, Content = "c", InsertCreateTime = "" });
            }
            Assert.Equal(2, manager.GetReminderCount("2030-01-01 08:30"));
            // Asking with seconds still counts the two reminders of that minute, so the seconds
            // part plays no role in the match.
            Assert.Equal(2, manager.GetReminderCount("2030-01-01 08:30:45"));
            Assert.Equal(0, manager.GetReminderCount("2030-01-01 08:29"));
        }

        [Fact]
        public void MicroBlog_DefaultAccountSaveAndRemove()
        {
            MicroBlogManager manager = new MicroBlogManager();
            // With no account saved, SelectDefault returns null rather than throwing.
            Assert.Null(manager.SelectDefault());
            manager.Save(new MicroBlog { Account = "a@x", Pwd = "1", WeiBoType = "sina", IsDefault = true });
            manager.Save(new MicroBlog { Account = "b@x", Pwd = "2", WeiBoType = "sina", IsDefault = true });
            // Saving the same Account again updates its row instead of adding one, so three saves
            // leave two rows and the last password and key win.
            manager.Save(new MicroBlog { Account = "b@x", Pwd = "3", AccessKey = "k", WeiBoType = "sina", IsDefault = true });

            MicroBlog account = manager.SelectDefault();
            Assert.Equal(new[] { "b@x", "3", "k" }, new[] { account.Account, account.Pwd, account.AccessKey });
            Assert.Equal(2, SqliteHelper.Query("SELECT Account FROM MicroBlog", r => r.GetString(0)).Count);
            // Only the default is checked after RemoveDefault; whether the rows remain is not
            // asserted.
            manager.RemoveDefault();
            Assert.Null(manager.SelectDefault());
        }

        [Fact]
        public void Messages_NewestLast()
        {
            MessageInfoManager manager = new MessageInfoManager();
            manager.Insert(new MessageInfo { Type = "Weather", Content = "晴", Time = "08:00" });
            manager.Insert(new MessageInfo { Type = "PM25", Content = "良", Time = "09:00" });
            // Messages come back in insertion order, oldest first.
            Assert.Equal(new[] { "Weather", "PM25" }, manager.SelectList().Select(m => m.Type));
        }
    }
}
