/*
 * Holds one app-store entry. Every property except webClient has a column of the same name, in the
 * same order, in the AppStoreInfo table that SqliteHelper creates.
 */
using System;
using System.Net;
using Com.Milefen.Common;

namespace Com.Milefen.ParamConfigHelper.Model
{
    /// <summary>
    /// 应用商店中的应用（服务端目录与本地安装记录）
    /// </summary>
    public class AppStoreInfo
    {
        /// <summary>本地记录ID，未保存时为空Guid</summary>
        public Guid appId { get; set; }
        /// <summary>服务端应用ID</summary>
        public string id { get; set; }
        public string name { get; set; }
        /// <summary>"0" 压缩包，"1" 安装程序</summary>
        public string type { get; set; }
        public string md5 { get; set; }
        public string downLoadPath { get; set; }
        public string iconPath { get; set; }
        public string regitem { get; set; }
        public string reg32 { get; set; }
        public string reg64 { get; set; }
        /// <summary>
        /// This and the next field come from the catalog; installPath, executePath and
        /// uninstallPath are not set by AppStoreService.GetAppList.
        /// </summary>
        public string executePathServer { get; set; }
        public string uninstallPathServer { get; set; }
        public string installPath { get; set; }
        public string executePath { get; set; }
        public string uninstallPath { get; set; }
        /// <summary>文件大小（字节）</summary>
        public long size { get; set; }
        /// <summary>已下载长度</summary>
        public long beginLen { get; set; }
        /// <summary>
        /// AppStoreService.GetAppList marks each catalog entry UnInStall.
        /// </summary>
        public AppState appState { get; set; }
        /// <summary>下载用的客户端（不保存）</summary>
        public WebClient webClient { get; set; }
    }
}
