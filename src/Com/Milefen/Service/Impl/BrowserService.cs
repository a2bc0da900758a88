/*
 * Reads browser and antivirus information from the Windows registry and WMI and returns it as
 * AppModel entries. ExeENName holds an executable's file name without extension, and ExeCHName
 * holds a readable name. Each method catches every exception, logs it under its own name and
 * returns what it has gathered so far. The result is never null, though it may be a partly filled
 * model or list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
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
                // Registry.GetValue returns null when the key is missing, so without a UserChoice
                // entry the lookup falls back to the plain http class.
                string command = Registry.GetValue(@"HKEY_CLASSES_ROOT\" + (string.IsNullOrEmpty(progId) ? "http" : progId) + @"\shell\open\command", "", null) as string;
                // Without an open command no browser can be named, and the model is returned with
                // its fields unset.
                if (string.IsNullOrEmpty(command))
                {
                    return appModel;
                }
                // A quoted command keeps the text between the first pair of quotes, so
                // "C:\Apps\b.exe" --x "%1" gives C:\Apps\b.exe. An unquoted command is cut at the
                // first space. An opening quote with no closing one makes Substring throw, and the
                // catch logs it.
                string exePath = command.StartsWith("\"") ? command.Substring(1, command.IndexOf('"', 1) - 1) : command.Split(' ')[0];
                appModel.ExeENName = Path.GetFileNameWithoutExtension(exePath);
                // FileDescription comes from the file's version resource and may be empty; when
                // the file is absent, the program name is reused.
                appModel.ExeCHName = File.Exists(exePath) ? FileVersionInfo.GetVersionInfo(exePath).FileDescription : appModel.ExeENName;
            }
            catch (Exception ex)
            {
                Log.Error(TAG + " | GetBrowserType | " + ex.Message);
            }
            return appModel;
        }

        /// <summary>
        /// 获取已安装的浏览器：注册表Clients\StartMenuInternet下的各项，ExeENName为程序名，ExeCHName为显示名
        /// </summary>
        public List<AppModel> GetBrowserList()
        {
            List<AppModel> list = new List<AppModel>();
            try
            {
                // The current user is scanned before the machine, so the current user's entry wins
                // when both register the same program name.
                foreach (RegistryKey root in new[] { Registry.CurrentUser, Registry.LocalMachine })
                {
                    using (RegistryKey clients = root.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet"))
                    {
                        // A missing StartMenuInternet key yields no names instead of a null
                        // dereference.
                        foreach (string name in clients == null ? new string[0] : clients.GetSubKeyNames())
                        {
                            using (RegistryKey browser = clients.OpenSubKey(name))
                            using (RegistryKey command = clients.OpenSubKey(name + @"\shell\open\command"))
                            {
                                // Without an open command, the subkey name is used as the path.
                                string exePath = (command == null ? null : command.GetValue("") as string) ?? name;
                                // Only surrounding quotes are stripped here, not arguments; a
                                // subkey named B.EXE with no command yields B.
                                string enName = Path.GetFileNameWithoutExtension(exePath.StartsWith("\"") ? exePath.Substring(1, exePath.IndexOf('"', 1) - 1) : exePath);
                                // The comparison is case-sensitive, so names that differ only in
                                // case are both kept.
                                if (!list.Exists(m => m.ExeENName == enName))
                                {
                                    // The subkey's default value is the display name; when it is
                                    // absent, the program name is used.
                                    list.Add(new AppModel { ExeENName = enName, ExeCHName = (browser.GetValue("") as string) ?? enName });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(TAG + " | GetBrowserList | " + ex.Message);
            }
            return list;
        }

        /// <summary>
        /// 获取已安装的杀毒软件：Windows安全中心（WMI root\SecurityCenter2）登记的产品
        /// </summary>
        public List<AppModel> GetAntivirusList()
        {
            List<AppModel> list = new List<AppModel>();
            try
            {
                // Queries products registered with Windows Security Center; if the namespace or
                // class is unavailable, the error is logged and the list is returned as collected.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\SecurityCenter2", "SELECT displayName, pathToSignedProductExe FROM AntiVirusProduct"))
                {
                    foreach (ManagementBaseObject product in searcher.Get())
                    {
                        string chName = product["displayName"] as string;
                        string exePath = product["pathToSignedProductExe"] as string;
                        // With no signed executable path, the display name is also used as
                        // ExeENName; products are not de-duplicated.
                        list.Add(new AppModel { ExeENName = string.IsNullOrEmpty(exePath) ? chName : Path.GetFileNameWithoutExtension(exePath), ExeCHName = chName });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(TAG + " | GetAntivirusList | " + ex.Message);
            }
            return list;
        }
    }
}
