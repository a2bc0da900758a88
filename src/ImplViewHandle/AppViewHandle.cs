/*
 * Drives the application list page. It merges the catalogue from IAppStoreService with install
 * records kept by AppStoreManager, then downloads, installs, uninstalls or cancels entries on
 * behalf of each item's three images (download, downloading progress, uninstall). The singleton's
 * constructor queues the page lookups and the first LoadAppList onto the UI dispatcher, so the
 * page fields stay null until that delegate runs. Handlers identify an entry by splitting its
 * Image Tag on '|'. Type "0" entries are MD5-checked zips extracted under the configured app path;
 * other types are installers run with "/S", whose folder is then read from the registry. Install
 * state is stored through UpdateOrInsert and cleared on uninstall.
 */
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.Main.ImplViewHandle;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.Service.Impl;
using Com.Milefen.Service.Interface;
using Main.View.APP;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Main.View.Alert;
using Helper;
using Main.View.Video;
using System.Security.Cryptography;

namespace Main.ImplViewHandle
{
    public class AppViewHandle : Com.Milefen.ViewHandle.IAppView
    {
        public string TAG = "AppViewHandle";
        /// <summary>
        /// Guards singleton creation in GetInstance.
        /// </summary>
        private static object _lock = new object();
        private MainViewHandle mainViewHandle;
        private AppListPage appListWindow;
        private AppStoreManager appStoreManager;
        private AppPage appPage;
        private static AppViewHandle instance = null;
        private IAppStoreService iAppStoreService = AppStoreService.GetInstance();
        /// <summary>
        /// Empty until InitAppStoreList fills it. The entries are shared objects that the download,
        /// install and uninstall paths change in place.
        /// </summary>
        private List<AppStoreInfo> appStoreList = new List<AppStoreInfo>();

        private AppViewHandle()
        {
            // Only queues the lookups, so GetInstance returns before appListWindow, appPage,
            // mainViewHandle and appStoreManager are set. Code that uses them must run later on
            // the dispatcher.
            Const.Patcher.BeginInvoke((Action)(() =>
            {
                appListWindow = AppListPage.GetInstance();
                appPage = AppPage.GetInstance();
                mainViewHandle = MainViewHandle.GetInstance();
                appStoreManager = new AppStoreManager();
                LoadAppList();
            }));
        }

        /// <summary>
        /// Double-checked locking: the lock is taken only while no instance exists, and the second
        /// check stops two threads from each building one.
        /// </summary>
        public static AppViewHandle GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new AppViewHandle();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Starts, or restarts, the download for the item whose download image holds the Tag. The
        /// three images are then switched between the downloading, failed and installed looks.
        /// </summary>
        public void DownLoadApp(Image imgDownLoad, Image imgDownLoading, Image imgUninstall)
        {
            // With no app path configured the user is alerted and nothing changes.
            if (!CheckAppPath())
            {
                return;
            }
            imgDownLoading.Visibility = Visibility.Visible;
            imgDownLoad.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/pause.png", UriKind.RelativeOrAbsolute));
            imgDownLoading.ToolTip = "下载中";
            //和后台协商定的字符串string url = downLoadPath + "|" + appId + "|" + type;
            string[] imgDownLoadStr = (imgDownLoad.Tag.ToString()).Split('|');
            string url = imgDownLoadStr[0];
            string id = imgDownLoadStr[1];
            string type = imgDownLoadStr[2];

            AppStoreInfo appStoreModel = appStoreList.Find(c => c.id == id);
            // A transfer still running for the same entry is cancelled and its client disposed
            // before a new client replaces it.
            if (appStoreModel.webClient != null && appStoreModel.webClient.IsBusy)
            {
                appStoreModel.webClient.CancelAsync();
                appStoreModel.webClient.Dispose();
            }
            appStoreModel.appState = AppState.Downloading;
            appStoreModel.webClient = new WebClient();
            appStoreModel.webClient.Headers.Add("Accept", "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*");
            appStoreModel.webClient.Headers.Add("Accept-Language", "zh-cn");
            appStoreModel.webClient.Headers.Add("UA-CPU", "x86");
            appStoreModel.webClient.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)");
            appStoreModel.webClient.DownloadDataAsync(new Uri(url));
            appStoreModel.webClient.DownloadProgressChanged += (sender, e) =>
            {
                // Progress can arrive often, so UpdateProgress only reduces it to a tenth step and
                // queues the image change on the dispatcher.
                UpdateProgress(e.BytesReceived, e.TotalBytesToReceive, imgDownLoading);
            };
            // When the download is started on the UI thread, WebClient raises this event on that
            // thread, which is why the images are changed directly here.
            appStoreModel.webClient.DownloadDataCompleted += (sender, e) =>
            {
                try
                {
                    // CancelDownApp sets NoStart before cancelling. The handler then only marks
                    // the entry UnInStall and leaves the images as CancelDownApp set them.
                    if (appStoreModel.appState == AppState.NoStart) //当类似点击取消时
                    {
                        appStoreModel.appState = AppState.UnInStall;
                        return;
                    }
                    string currentDir = AppDomain.CurrentDomain.BaseDirectory + "download";
                    if (!Directory.Exists(currentDir))
                    {
                        Directory.CreateDirectory(currentDir);
                    }
                    if (type == "0")//游戏解压获取操作
                    {
                        string currentFilePath = currentDir + "/" + id + ".zip";
                        SaveFile(e, currentFilePath);
                        // GetMD5HashFromFile returns uppercase hex, or an empty string on error.
                        // Both sides are lowercased, so the case of the stored md5 does not
                        // matter. On a mismatch the images return to the download look and the
                        // entry to UnInStall.
                        string fileMd5 = GetMD5HashFromFile(currentFilePath);//md5校验
                        if (fileMd5.ToLower() != appStoreModel.md5.ToLower())
                        {
                            imgDownLoad.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/DownLoadicon.png", UriKind.RelativeOrAbsolute));
                            imgDownLoading.Visibility = Visibility.Collapsed;
                            imgDownLoad.Visibility = Visibility.Visible;
                            imgUninstall.Visibility = Visibility.Collapsed;
                            appStoreModel.appState = AppState.UnInStall; //下载失败状态
                            return;
                        }
                        // Paths are built as appPath\id\. For example, appPath "D:\Apps" and id
                        // "42" give installPath "D:\Apps\42\", to which the server-relative
                        // executable and uninstaller names are appended.
                        string appPath = mainViewHandle.GetAppPath();
                        string targetDir = appPath;
                        if (!Directory.Exists(targetDir))
                        {
                            Directory.CreateDirectory(targetDir);
                        }
                        // UnZipFile throws before extracting if any entry would land outside
                        // targetDir, which sends control to the catch below.
                        UnZipFile(currentFilePath, targetDir);
                        File.Delete(currentFilePath);
                        appListWindow.isDownLoadApp = false;
                        //之后设置程序参数
                        appStoreModel.installPath = appPath + '\\' + id + '\\';
                        appStoreModel.executePath = appStoreModel.installPath + appStoreModel.executePathServer;
                        appStoreModel.uninstallPath = appStoreModel.installPath + appStoreModel.uninstallPathServer;
                        appStoreModel.appState = AppState.InStall;
                        UpdateOrInsert(appStoreModel);
                    }
                    else
                    {
                        string installExePath = currentDir + '\\' + id + ".exe";
                        SaveFile(e, installExePath);
                        //md5校验
                        string fileMd5 = GetMD5HashFromFile(installExePath);
                        if (fileMd5.ToLower() != appStoreModel.md5.ToLower())
                        {
                            imgDownLoad.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/DownLoadicon.png", UriKind.RelativeOrAbsolute));
                            imgDownLoading.Visibility = Visibility.Collapsed;
                            imgDownLoad.Visibility = Visibility.Visible;
                            imgUninstall.Visibility = Visibility.Collapsed;
                            appStoreModel.appState = AppState.UnInStall; //下载失败状态
                            return;
                        }
                        // Only launches the installer and starts the registry poll. The entry
                        // becomes InStall later, on that poll's thread.
                        InstallApp(id, installExePath);
                    }
                    // Shared success step for both types. For installers it runs as soon as the
                    // installer is launched, before installation is confirmed.
                    imgDownLoading.Visibility = Visibility.Collapsed;
                    imgDownLoad.Visibility = Visibility.Collapsed;
                    imgUninstall.Visibility = Visibility.Visible;
                    imgDownLoading.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/1.png", UriKind.RelativeOrAbsolute));
                }
                catch (Exception ex)
                {
                    // Download errors and cancellations surface here, because reading e.Result in
                    // SaveFile throws for them.
                    Log.Error(ex.Message);
                    //下载或安装失败：恢复下载图标
                    imgDownLoad.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/DownLoadicon.png", UriKind.RelativeOrAbsolute));
                    imgDownLoading.Visibility = Visibility.Collapsed;
                    imgDownLoad.Visibility = Visibility.Visible;
                    imgUninstall.Visibility = Visibility.Collapsed;
                    appStoreModel.appState = AppState.UnInStall; //下载失败状态
                }
            };
        }

        /// <summary>
        /// The uninstall Tag is "id|type", and that type selects the branch in Uninstall. The
        /// images return to the download look only when Uninstall returns true.
        /// </summary>
        public void GreenUnInstall(Image imgDownLoad, Image imgDownLoading, Image imgUninstall)
        {
            string[] imgUnIntallStr = (imgUninstall.Tag.ToString()).Split('|');
            string id = imgUnIntallStr[0];
            string unInstallString = imgUnIntallStr[1];
            AppStoreInfo appStoreModel = appStoreList.Find(c => c.id == id);
            bool isSuccsss = Uninstall(appStoreModel, unInstallString);
            if (isSuccsss)
            {
                imgDownLoading.Visibility = Visibility.Collapsed;
                imgDownLoad.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/DownLoadicon.png", UriKind.RelativeOrAbsolute));
                imgDownLoad.Visibility = Visibility.Visible;
                imgUninstall.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Resets the images first, then sets NoStart so a completion event that still fires is
        /// treated as a cancel.
        /// </summary>
        public void CancelDownApp(Image imgDownLoad, Image imgDownLoading, Image imgUninstall)
        {
            imgDownLoad.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/DownLoadicon.png", UriKind.RelativeOrAbsolute));
            imgDownLoading.Visibility = Visibility.Collapsed;
            imgDownLoad.Visibility = Visibility.Visible;
            imgUninstall.Visibility = Visibility.Collapsed;
            string[] imgDownLoadStr = (imgDownLoad.Tag.ToString()).Split('|');
            string url = imgDownLoadStr[0];
            string id = imgDownLoadStr[1];
            string type = imgDownLoadStr[2];
            AppStoreInfo appStoreModel = appStoreList.Find(c => c.id == id);
            appStoreModel.appState = AppState.NoStart;
            if (appStoreModel.webClient.IsBusy)
            {
                appStoreModel.webClient.CancelAsync();//取消下载
                appStoreModel.webClient.Dispose(); //释放对象
            }
            // new Guid() is Guid.Empty, which marks an entry that was never stored.
            if (appStoreModel.appId != new Guid())
            {
                appStoreManager.Delete(appStoreModel.appId);
            }
        }

        //安装App
        private void InstallApp(string id, string installExePath)
        {
            // "/S" is passed to the installer, and UseShellExecute false runs the file directly as
            // an executable.
            ProcessStartInfo psi = new ProcessStartInfo()
            {
                FileName = installExePath,
                WorkingDirectory = Path.GetDirectoryName(installExePath),
                UseShellExecute = false,
                CreateNoWindow = false,
                Arguments = "/S"
            };
            Process.Start(psi);
            // Polls the registry for the install location: one read, then up to three more at
            // 30-second intervals. After the fourth failed read the loop sleeps once more and
            // gives up, about 120 seconds after it started, leaving the entry's state unchanged.
            Thread thr = new Thread(delegate ()
            {
                AppStoreInfo appStoreModel = appStoreList.Find(c => c.id == id);
                int nIndex = 0; //试读4回合
                string valueString = string.Empty;
                string reg = appStoreModel.regitem;
                // On a 64-bit OS the reg64 key path is used, otherwise reg32.
                bool isWin7X64 = Environment.Is64BitOperatingSystem;
                if (isWin7X64)
                {
                    valueString = appStoreModel.reg64;
                }
                else
                {
                    valueString = appStoreModel.reg32;
                }
                while (true)
                {
                    if (nIndex >= 4)
                        return;
                    string installDir = GetRegItemValue(valueString, reg);
                    if (!string.IsNullOrEmpty(installDir))
                    {
                        installDir = installDir.Replace(appStoreModel.uninstallPathServer, "").Replace("\"", ""); //安装目录
                        appStoreModel.installPath = installDir;
                        appStoreModel.executePath = installDir + appStoreModel.executePathServer;
                        appStoreModel.uninstallPath = installDir + appStoreModel.uninstallPathServer;
                        appStoreModel.appState = AppState.InStall;
                        UpdateOrInsert(appStoreModel);
                        //输入法安装后，会触发校准麦克风的弹框
                        if (appStoreModel.executePath.Contains("iFlyVoice.exe"))
                        {
                            ProcessStartInfo configPsi = new ProcessStartInfo()
                            {
                                FileName = appStoreModel.executePath.Replace("iFlyVoice.exe", "iFlyIMEInstaller.exe"),
                                WorkingDirectory = Path.GetDirectoryName(appStoreModel.executePath),
                                UseShellExecute = false,
                                CreateNoWindow = false,
                                Arguments = "--action \"SetConfig\" --key \"voice_calibration\" --value \"0\""
                            };
                            Process.Start(configPsi);
                        }
                        break;
                    }
                    nIndex++;
                    Thread.Sleep(1000 * 30);
                }
            });
            // A background thread, so a poll still in progress does not keep the process alive.
            thr.IsBackground = true;
            thr.Start();
        }
        //卸载App
        private bool Uninstall(AppStoreInfo appStoreModel, string type)
        {
            // Type "0" deletes the install folder. Type "1" launches the uninstaller without
            // waiting for it. Any other type skips straight to clearing the record. The method
            // returns false only when nothing installed is found, and in that case the record is
            // kept.
            bool result = true;
            switch (type)
            {
                case "0":
                    string installDir = appStoreModel.installPath;
                    if (Directory.Exists(installDir))
                    {
                        Directory.Delete(installDir, true);
                    }
                    else
                    {
                        new AlertMsgBox("提示", "应用程序未安装", appPage);
                        return result = false;
                    }
                    break;
                case "1":
                    string unInstallPath = appStoreModel.uninstallPath;
                    if (!File.Exists(unInstallPath))
                    {
                        new AlertMsgBox("提示", "应用程序未安装", appPage);
                        return result = false;
                    }
                    ProcessStartInfo psi = new ProcessStartInfo()
                    {
                        FileName = unInstallPath,
                        WorkingDirectory = Path.GetDirectoryName(unInstallPath),
                        UseShellExecute = false,
                    };
                    Process.Start(psi);
                    break;
                default:
                    break;
            }

            // Removes the stored record and resets the entry to Guid.Empty, so a later install
            // goes through Insert again.
            if (appStoreModel.appId != new Guid())
            {
                appStoreManager.Delete(appStoreModel.appId);
            }
            //*属性
            appStoreModel.appState = AppState.UnInStall;
            appStoreModel.appId = new Guid();
            appStoreModel.executePath = "";
            appStoreModel.uninstallPath = "";
            return result;
        }

        /// <summary>
        /// An empty appId means no record exists yet. A new Guid is assigned before Insert, so
        /// later calls for the same entry use Update.
        /// </summary>
        private void UpdateOrInsert(AppStoreInfo info)
        {
            if (info.appId == new Guid())
            {
                info.appId = Guid.NewGuid();
                appStoreManager.Insert(info);
            }
            else
            {
                appStoreManager.Update(info);
            }
        }
        //生成文件
        private void SaveFile(DownloadDataCompletedEventArgs e, string currentFilePath)
        {
            //下载出错时e.Result抛出，须在打开文件之前读取，否则文件句柄未关闭
            byte[] data = e.Result;
            // FileMode.Create overwrites a file left by an earlier download of the same id.
            // Closing the writer also closes the stream.
            FileStream fs = new FileStream(currentFilePath, FileMode.Create);
            BinaryWriter writer = new BinaryWriter(fs);
            writer.Write(data);
            writer.Flush();
            writer.Close();
        }
        //解压游戏文件
        private void UnZipFile(string zipFilePath, string targetDir)
        {
            // The trailing separator makes the prefix test compare whole folder names. Without it,
            // "D:\Apps" would also match "D:\AppsX\file".
            string baseDir = Path.GetFullPath(targetDir);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            ZipFile zf = new ZipFile(zipFilePath);
            try
            {
                foreach (ZipEntry entry in zf)
                {
                    // GetFullPath resolves ".." segments, so an entry such as "..\x" resolves
                    // outside baseDir and is rejected. No file has been written at this point.
                    string entryPath = Path.GetFullPath(Path.Combine(baseDir, entry.Name));
                    if (!entryPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException("Zip entry is outside the target directory: " + entry.Name);
                    }
                }
            }
            finally
            {
                // The archive is closed before FastZip opens the same file to extract it.
                zf.Close();
            }
            FastZipEvents events = new FastZipEvents();
            FastZip fz = new FastZip(events);
            // The empty filter extracts every entry into targetDir.
            fz.ExtractZip(zipFilePath, targetDir, "");
        }
        //进度条
        private void UpdateProgress(long current, long total, Image itemDownloadingImage)
        {
            //服务器未给出长度（total为-1）时显示第一张进度图
            int status = total > 0 ? (int)(current * 100.0f / total) / 10 : 0;
            // Progress events may come from a non-UI thread, so the image change is queued on the
            // dispatcher.
            Const.Patcher.BeginInvoke((Action)(() =>
            {
                // status is the percentage divided by ten. For example, 4,500 of 10,000 bytes is
                // 45%, giving "4.png", and a finished download gives "10.png". Anything under 10%
                // maps to 0, which shows "1.png".
                switch (status)
                {
                    case 0:
                        itemDownloadingImage.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/1.png", UriKind.RelativeOrAbsolute));
                        break;
                    default:
                        itemDownloadingImage.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Application/" + status.ToString() + ".png", UriKind.RelativeOrAbsolute));
                        break;
                }
            }));
        }
        //加载应用列表
        public void LoadAppList()
        {
            // Rebuilds the list page from scratch. InitAppStoreList fetches only while the cached
            // list is empty, so later calls reuse the same entries. An error is logged and leaves
            // the page partly filled.
            try
            {
                appListWindow.AppContent.Children.Clear();
                InitAppStoreList();
                foreach (AppStoreInfo info in appStoreList)
                {
                    //type:0 压缩包
                    //type:1 缺省程序（exe文件）
                    appListWindow.LoadAppList(info);
                }
            }
            catch (Exception e)
            {
                Log.Error("获取本地应用失败" + e.Message);
            }
        }

        public void showAppList()
        {
            appListWindow.ShowAppPage(true);
        }
        //初始化所有应用对象
        private void InitAppStoreList()
        {
            if (appStoreList.Count <= 0)
            {
                appStoreList = iAppStoreService.GetAppList();
                List<AppStoreInfo> list = appStoreManager.SelectList();
                foreach (AppStoreInfo info in appStoreList)
                {
                    AppStoreInfo appStoreModel = list.Find(c => c.id == info.id);
                    if (info.type == "1" && appStoreModel == null)
                    {
                        //当应用是已安装状态，
                        string installDir = string.Empty;
                        bool isWin7X64 = Environment.Is64BitOperatingSystem;
                        if (isWin7X64)
                        {
                            installDir = GetRegItemValue(info.reg64, info.regitem); ;
                        }
                        else
                        {
                            installDir = GetRegItemValue(info.reg32, info.regitem); ;
                        }
                        if (!string.IsNullOrEmpty(installDir))
                        {
                            installDir = installDir.Replace(info.uninstallPathServer, "").Replace("\"", ""); //安装目录
                            info.installPath = installDir;
                            info.executePath = installDir + info.executePathServer;
                            info.uninstallPath = installDir + info.uninstallPathServer;
                            info.appState = AppState.InStall;
                            UpdateOrInsert(info);
                        }
                    }
                    if (appStoreModel != null)
                    {
                        info.appId = appStoreModel.appId;
                        info.size = appStoreModel.size;
                        info.beginLen = appStoreModel.beginLen;
                        info.installPath = appStoreModel.installPath;
                        info.executePath = appStoreModel.executePath;
                        info.uninstallPath = appStoreModel.uninstallPath;
                        info.appState = appStoreModel.appState;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the subkey under HKEY_LOCAL_MACHINE and returns an empty string when the key is
        /// missing. A missing value name also yields an empty string, through the default passed to
        /// GetValue.
        /// </summary>
        private string GetRegItemValue(string reg, string item)
        {
            string valueString = string.Empty;
            //只读打开（无管理员权限也可读），没有该值时返回空串
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(reg))
            {
                if (registryKey != null)
                {
                    valueString = registryKey.GetValue(item, string.Empty).ToString();
                }
            }
            return valueString;
        }

        /// <summary>
        /// Returns the first entry whose name matches exactly, or null.
        /// </summary>
        public AppStoreInfo GetCurrentApp(string name)
        {
            return appStoreList.Find(c => c.name == name);
        }
        //验证下载目录设置，默认启动程序下载打开存放路径
        public bool CheckAppPath()
        {
            // An empty app path stops the caller with an alert. A configured path that does not
            // exist yet is created.
            string currentPath = mainViewHandle.GetAppPath();
            if (string.IsNullOrEmpty(currentPath))
            {
                new AlertMsgBox("提示", "请配置应用程序路径", appPage);
                return false;
            }
            if (!Directory.Exists(currentPath))
            {
                Directory.CreateDirectory(currentPath);
            }
            return true;
        }
        //应用详情设置
        public void SetAppPage(AppStoreInfo appStoreModel)
        {
            // Writes the two Tags in the formats that DownLoadApp and GreenUnInstall split.
            appPage.currentApp = appStoreModel;
            appPage.AppName.Text = appStoreModel.name;
            appPage.UnstallPath.Tag = appStoreModel.id + "|" + appStoreModel.type;
            appPage.DownPath.Tag = appStoreModel.downLoadPath + "|" + appStoreModel.id + "|" + appStoreModel.type;
            // The size is in bytes and is shown in megabytes rounded to two places. For example,
            // 1,572,864 becomes "1.5M".
            appPage.AppSize.Text = Math.Round((Convert.ToDouble(appStoreModel.size) / 1024 / 1024), 2) + "M";
            appPage.AppIcoPath.Source = new BitmapImage(new Uri(appStoreModel.iconPath, UriKind.RelativeOrAbsolute));
        }
        //打开应用列表
        public void OpenAppList(AppStoreInfo appStoreModel)
        {
            // 语音命令在后台线程调用：界面操作回到UI线程
            if (!Const.Patcher.CheckAccess())
            {
                Const.Patcher.BeginInvoke((Action)(() => OpenAppList(appStoreModel)));
                return;
            }
            // index counts the StackPanels up to the matching one, and scrolling goes to index *
            // 80. For example, a match in the third panel scrolls to offset 240.
            int index = 0;
            try
            {
                foreach (UIElement element in appListWindow.AppContent.Children)
                {
                    if ("StackPanel" == element.GetType().Name)
                    {
                        index++;
                        StackPanel stackPanel = (StackPanel)element;
                        if (stackPanel.Tag.ToString() == appStoreModel.id)
                        {
                            if (appStoreModel.appState == AppState.UnInStall)//未下载的情况下
                            {
                                // The item's third child holds the download, downloading and
                                // uninstall images, in that order. A download starts only for an
                                // entry in UnInStall.
                                StackPanel appUtility = stackPanel.Children[2] as StackPanel;
                                //*iamge图片
                                Image imgDownLoad = appUtility.Children[0] as Image;
                                Image imgDownLoading = appUtility.Children[1] as Image;
                                Image imgUninstall = appUtility.Children[2] as Image;
                                DownLoadApp(imgDownLoad, imgDownLoading, imgUninstall);
                            }
                            appListWindow.appScroll.ScrollToTop();
                            appListWindow.appScroll.ScrollToHorizontalOffset(index * (80));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(TAG + " | " + "OpenAppList" + " | " + "error:" + ex.Message);
            }
            //app列表界面
            showAppList();
        }

        //隐藏页面
        public void HideAppPage()
        {
            mainViewHandle.HideWindow(WindowType.APPPAGE, WindowHideType.CLOSE);
        }

        /// <summary>
        /// Returns the hash as 32 uppercase hex characters, or an empty string if the file cannot
        /// be read.
        /// </summary>
        public string GetMD5HashFromFile(string fullPath)
        {
            try
            {
                System.IO.FileStream file = new System.IO.FileStream(fullPath, System.IO.FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString().ToUpper();
            }
            catch
            {
                return string.Empty;
            }
        }

    }
}
