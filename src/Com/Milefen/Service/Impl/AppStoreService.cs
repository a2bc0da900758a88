/*
 * Provides a lazily created singleton that downloads the app catalog as UTF-8 XML from
 * Const.AppStoreListUrl. Each app element in the catalog becomes an AppStoreInfo. Errors of any
 * kind are logged and swallowed, so callers always receive a list, possibly empty. Local install
 * fields and the stored appId are left for other code to merge in.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Com.Milefen.Common;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.Service.Interface;

namespace Com.Milefen.Service.Impl
{
    /// <summary>
    /// 应用商店服务：从配置的目录地址读取应用列表
    /// </summary>
    public class AppStoreService : IAppStoreService
    {
        private const string TAG = "AppStoreService";
        private static object _lock = new object();
        private static AppStoreService instance = null;

        private AppStoreService()
        {
        }

        public static AppStoreService GetInstance()
        {
            // Double-checked lock: the outer test skips locking once the instance exists, and the
            // inner one stops two threads that both saw null from creating two instances.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new AppStoreService();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 获取服务端应用列表，失败时为空列表
        /// </summary>
        public List<AppStoreInfo> GetAppList()
        {
            List<AppStoreInfo> list = new List<AppStoreInfo>();
            try
            {
                string xml;
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    xml = client.DownloadString(Const.AppStoreListUrl);
                }
                // Only direct children of the root element named app are read; a missing string
                // attribute becomes null.
                foreach (XElement app in XElement.Parse(xml).Elements("app"))
                {
                    // Casting the size attribute to long throws when it is missing or not a
                    // number, so size="2048" gives 2048 but an absent size aborts the loop. The
                    // catch then returns the entries added before that element, so a failure can
                    // yield a partial list.
                    list.Add(new AppStoreInfo
                    {
                        id = (string)app.Attribute("id"),
                        name = (string)app.Attribute("name"),
                        type = (string)app.Attribute("type"),
                        md5 = (string)app.Attribute("md5"),
                        size = (long)app.Attribute("size"),
                        downLoadPath = (string)app.Attribute("downLoadPath"),
                        iconPath = (string)app.Attribute("iconPath"),
                        regitem = (string)app.Attribute("regitem"),
                        reg32 = (string)app.Attribute("reg32"),
                        reg64 = (string)app.Attribute("reg64"),
                        executePathServer = (string)app.Attribute("executePathServer"),
                        uninstallPathServer = (string)app.Attribute("uninstallPathServer"),
                        // 未下载，本地记录另行合并
                        appState = AppState.UnInStall
                    });
                }
                // Logged only when every element parsed.
                Log.Info(TAG + " | GetAppList | count:" + list.Count);
            }
            catch (Exception ex)
            {
                Log.Error(TAG + " | GetAppList | " + ex.Message);
            }
            return list;
        }
    }
}
