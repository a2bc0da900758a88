/*
 * Gives every manager a short-lived SQLite connection to one database file, used in three ways:
 * non-query execution, batched execution in one transaction, and mapped queries. Open creates the
 * folder. The first time a given path is opened in the process, Open also runs Schema to create
 * all tables and seed the single-row tables. SQL uses positional placeholders @p0, @p1 and so on,
 * bound by CreateCommand. DbPath is read on each Open, so changing it redirects later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace Com.Milefen.ParamConfigHelper.DAL
{
    /// <summary>
    /// SQLite访问帮助类：一个数据库文件，首次打开时建表并写入单行表的默认行。
    /// SQL中的参数依次写作 @p0、@p1 ...
    /// </summary>
    public static class SqliteHelper
    {
        /// <summary>
        /// Guards initPath, so concurrent first Opens do not race on the schema check.
        /// </summary>
        private static readonly object lockObj = new object();

        //已建表的数据库路径
        private static string initPath;

        /// <summary>
        /// 建表语句及单行表的默认数据（@p0 为默认昵称）
        /// </summary>
        private const string Schema =
            "CREATE TABLE IF NOT EXISTS UserInfo(ID INTEGER PRIMARY KEY, UserName TEXT, MusicPath TEXT, VideoPath TEXT, AppPath TEXT, PushDateFlag TEXT, CloseMode INTEGER, StartModel INTEGER);" +
            "CREATE TABLE IF NOT EXISTS EngineConfig(ID INTEGER PRIMARY KEY, IsTip INTEGER, IsWake INTEGER, IsWakeNewMode INTEGER, PronunciationPerson TEXT, StartWake TEXT, StartRec TEXT, StartSMS TEXT);" +
            "CREATE TABLE IF NOT EXISTS ReminderConfig(ID INTEGER PRIMARY KEY, isBroadcast INTEGER, broadcastTimes TEXT);" +
            "CREATE TABLE IF NOT EXISTS RemindInfo(ID TEXT PRIMARY KEY, Time TEXT, Content TEXT, InsertCreateTime TEXT, HasReminder INTEGER);" +
            "CREATE TABLE IF NOT EXISTS ChatHistory(ID TEXT PRIMARY KEY, ChatContent TEXT, ChatType INTEGER, ChatShowType TEXT, CreateTime INTEGER);" +
            "CREATE TABLE IF NOT EXISTS MusicInfo(ID TEXT PRIMARY KEY, SongName TEXT, Artist TEXT, SongPath TEXT, MusicType INTEGER);" +
            "CREATE TABLE IF NOT EXISTS MicroBlog(Account TEXT, Pwd TEXT, AccessKey TEXT, AccessSecret TEXT, WeiBoType TEXT, IsDefault INTEGER, IsDelete INTEGER);" +
            "CREATE TABLE IF NOT EXISTS MessageInfo(Type TEXT, Content TEXT, Time TEXT);" +
            "CREATE TABLE IF NOT EXISTS AppStoreInfo(appId TEXT PRIMARY KEY, id TEXT, name TEXT, type TEXT, md5 TEXT, downLoadPath TEXT, iconPath TEXT, regitem TEXT, reg32 TEXT, reg64 TEXT, " +
            "executePathServer TEXT, uninstallPathServer TEXT, installPath TEXT, executePath TEXT, uninstallPath TEXT, size INTEGER, beginLen INTEGER, appState INTEGER);" +
            "CREATE TABLE IF NOT EXISTS AppSet(Name TEXT PRIMARY KEY, Value TEXT);" +
            "INSERT OR IGNORE INTO UserInfo VALUES(1, @p0, '', '', '', '', 0, 0);" +
            "INSERT OR IGNORE INTO EngineConfig VALUES(1, 1, 0, 0, '3', '你好，小睿', 'F5', 'F3');" +
            "INSERT OR IGNORE INTO ReminderConfig VALUES(1, 1, '1');";

        /// <summary>
        /// 数据库文件路径（默认在用户的应用数据目录下，测试时可改）
        /// </summary>
        public static string DbPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VoiceAssistant", "VoiceAssistant.db");

        /// <summary>
        /// 打开连接，该文件第一次打开时建表
        /// </summary>
        public static SqliteConnection Open()
        {
            string path = DbPath;
            // CreateDirectory does nothing when the folder already exists; SQLite creates the
            // database file itself but not missing folders.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            SqliteConnection conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
            conn.Open();
            lock (lockObj)
            {
                // initPath remembers only the last path that was set up, so switching DbPath away
                // and back runs Schema again. That is harmless because every statement uses IF NOT
                // EXISTS or OR IGNORE.
                if (initPath != path)
                {
                    // Environment.UserName becomes @p0, the default UserName of the seeded
                    // UserInfo row.
                    using (SqliteCommand cmd = CreateCommand(conn, Schema, new object[] { Environment.UserName }))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    // Set only after the schema ran without error, so a failed attempt is retried
                    // on the next Open.
                    initPath = path;
                }
            }
            return conn;
        }

        /// <summary>
        /// 执行增删改，返回影响行数
        /// </summary>
        public static int ExecuteNonQuery(string sql, params object[] args)
        {
            // Each call opens and disposes its own connection, so separate calls never share a
            // transaction.
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = CreateCommand(conn, sql, args))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 同一条SQL按每组参数执行一次，全部在一个事务中
        /// </summary>
        public static void ExecuteBatch(string sql, IEnumerable<object[]> rows)
        {
            // The caller's rows are enumerated here, inside the transaction, so errors raised
            // while producing them also prevent the commit.
            using (SqliteConnection conn = Open())
            using (SqliteTransaction tran = conn.BeginTransaction())
            {
                foreach (object[] args in rows)
                {
                    using (SqliteCommand cmd = CreateCommand(conn, sql, args))
                    {
                        // Each command must be enlisted in the active transaction explicitly;
                        // Microsoft.Data.Sqlite refuses to run a command on a connection with a
                        // pending transaction otherwise.
                        cmd.Transaction = tran;
                        cmd.ExecuteNonQuery();
                    }
                }
                // Reached only if every row succeeded; an exception skips Commit, and disposing
                // the uncommitted transaction rolls back all rows.
                tran.Commit();
            }
        }

        /// <summary>
        /// 查询，每行由map转为实体
        /// </summary>
        public static List<T> Query<T>(string sql, Func<SqliteDataReader, T> map, params object[] args)
        {
            // Rows are copied into the list while the connection is open; an empty result gives an
            // empty list, never null.
            List<T> list = new List<T>();
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = CreateCommand(conn, sql, args))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // map receives the live reader on the current row and must read its columns
                    // immediately.
                    list.Add(map(reader));
                }
            }
            return list;
        }

        /// <summary>
        /// 创建带参数的命令：null存为空字符串，Guid存为字符串
        /// </summary>
        private static SqliteCommand CreateCommand(SqliteConnection conn, string sql, object[] args)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            // Parameter names come from position: args[0] binds @p0, args[1] binds @p1, and so on.
            for (int i = 0; i < args.Length; i++)
            {
                // Null becomes an empty string, so text columns written through here never hold
                // NULL for the managers' GetString reads.
                object value = args[i] ?? string.Empty;
                // A Guid is passed as its string form, so IDs are stored as text that Guid.Parse
                // can read back.
                cmd.Parameters.AddWithValue("@p" + i, value is Guid ? value.ToString() : value);
            }
            return cmd;
        }
    }
}
