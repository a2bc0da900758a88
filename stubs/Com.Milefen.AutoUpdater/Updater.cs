// 替身（stand-in）：代替自动更新组件 Com.Milefen.AutoUpdater，只有 EngineView.CheckUpdater 用到的
// Updater.Instance、Updater.tempIndexFlag、IsActiveAutoUpdate()、CheckUpdateStatus(...)。
// 版本列表：对 listUrl 做 HTTP GET，回答 UTF-8 纯文本，每行一个应用“应用号 版本号”，以空白分隔，
// 例如“1001 1.2.0.0”；空行和以 # 开头的行不算。列表里本应用号的版本都不比正在运行的程序新时回答“不更新”，
// 有更新的版本时回答“更新”（下载与安装属于更新程序本身，这个替身不做），列表读不到时回答“检查失败”。
using System;
using System.Net;
using System.Reflection;
using System.Text;

namespace Com.Milefen.AutoUpdater
{
    /// <summary>
    /// 自动更新
    /// </summary>
    public class Updater
    {
        private static readonly Updater instance = new Updater();

        /// <summary>
        /// 调用方检查前置 0 的标记
        /// </summary>
        public static int tempIndexFlag;

        /// <summary>
        /// 是否正在检查更新
        /// </summary>
        private volatile bool isActive;

        public static Updater Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 是否有一次检查正在进行
        /// </summary>
        public bool IsActiveAutoUpdate()
        {
            return isActive;
        }

        /// <summary>
        /// 读取版本列表，与正在运行的版本比较
        /// </summary>
        /// <param name="appId">应用号</param>
        /// <param name="listUrl">版本列表地址</param>
        /// <param name="downloadUrl">下载地址（替身不下载）</param>
        /// <param name="flag">替身不用</param>
        /// <param name="path">下载保存目录（替身不下载）</param>
        /// <returns>“不更新”、“更新”或“检查失败”</returns>
        public string CheckUpdateStatus(string appId, string listUrl, string downloadUrl, bool flag, string path)
        {
            isActive = true;
            try
            {
                string list;
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    list = client.DownloadString(listUrl);
                }
                Assembly entry = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                Version running = entry.GetName().Version;
                foreach (string line in list.Split('\n'))
                {
                    string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    Version version;
                    if (parts.Length == 2 && parts[0] == appId && Version.TryParse(parts[1], out version) && version > running)
                        return "更新";
                }
                return "不更新";
            }
            catch (WebException)
            {
                return "检查失败";
            }
            finally
            {
                isActive = false;
            }
        }
    }
}
