/*
 * Appends timestamped lines to one log file per local day under the user's application data
 * folder. Info and Error differ only in the level tag. Any failure while writing is swallowed, so
 * logging never throws to callers.
 */
using System;
using System.IO;

namespace Com.Milefen.Common
{
    /// <summary>
    /// 日志类：写入用户应用数据目录下的日志文件（每天一个文件）
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// One lock for every writer in this process, so lines from different threads don't
        /// interleave and two threads never append to the file at once.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// 日志目录
        /// </summary>
        private static readonly string LogDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VoiceAssistant", "Log");

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Error(string message)
        {
            Write("ERROR", message);
        }

        private static void Write(string level, string message)
        {
            try
            {
                lock (lockObj)
                {
                    Directory.CreateDirectory(LogDir);
                    string file = Path.Combine(LogDir, DateTime.Now.ToString("yyyyMMdd") + ".log");
                    File.AppendAllText(file, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}",
                        DateTime.Now, level, message, Environment.NewLine));
                }
            }
            catch (Exception)
            {
                //日志写入失败不影响程序运行
            }
        }
    }
}
