using System;
using System.Diagnostics;
using System.IO;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.Service.Interface;
using Microsoft.Win32;

namespace Com.Milefen.Service.Impl
{
    /// <summary>
    /// 浏览器服务：从注册表读取系统默认浏览器
    /// </summary>
    public class BrowserService : IBrowserService
    {
        private const string TAG = "BrowserService";

        /// <summary>
        /// 获取默认浏览器：ExeENName 为程序名（如 chrome），ExeCHName 为程序的文件说明
        /// </summary>
        public AppModel GetBrowserType()
        {
            AppModel appModel = new AppModel();
            try
            {
                // 用户选择的 http 关联，没有时取系统的 http 打开命令
                string progId = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", "ProgId", null) as string;
                string command = Registry.GetValue(@"HKEY_CLASSES_ROOT\" + (string.IsNullOrEmpty(progId) ? "http" : progId) + @"\shell\open\command", "", null) as string;
                if (string.IsNullOrEmpty(command))
                {
                    return appModel;
                }
                string exePath = command.StartsWith("\"") ? command.Substring(1, command.IndexOf('"', 1) - 1) : command.Split(' ')[0];
                appModel.ExeENName = Path.GetFileNameWithoutExtension(exePath);
                appModel.ExeCHName = File.Exists(exePath) ? FileVersionInfo.GetVersionInfo(exePath).FileDescription : appModel.ExeENName;
            }
            catch (Exception ex)
            {
                Log.Error(TAG + " | GetBrowserType | " + ex.Message);
            }
            return appModel;
        }
    }
}
