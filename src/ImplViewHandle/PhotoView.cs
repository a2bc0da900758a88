/*
 * Finds image files under a configured root folder, optionally narrowed to subfolders whose names
 * contain a keyword, and drives the photo page that shows them. Load, folder-change reload and
 * setting-change reload requests each queue their work through Patcher.BeginInvoke. Each builds a
 * newest-first file list with GetFileNameList, hands it to photoPage.FirstShowPhotos, then
 * enlarges the chat panel through ShowPhotoPage. The static flags isShowingPics, isFolderChanged
 * and isUserDel, together with delPicNumbers, decide whether a request reloads, only announces, or
 * does nothing. Full-size images are loaded on a worker thread that passes the result to a page or
 * preview callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Com.Milefen.Common;
using Com.Milefen.IController;
using Com.Milefen.ViewHandle;
using Image = System.Drawing.Image;
using System.Drawing;
using Rect = System.Windows.Rect;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Com.Milefen.Main.ImplViewHandle;
using Com.Milefen.ParamConfigHelper.BLL;

namespace Main.ImplViewHandle
{
    /// <summary>
    /// Singleton: the constructor is private and GetInstance returns the one instance, so the
    /// instance fields below are shared by every caller, like the static flags.
    /// </summary>
    public class PhotoView : IPhotoView
    {
        #region 变量及属性
        /// <summary>
        /// Guards only the creation of instance in GetInstance; nothing else here locks on it.
        /// </summary>
        private static object _lock = new object();
        private static readonly string TAG = "PhotoView";
        private static PhotoView instance;
        /// <summary>
        /// Set to true once a non-empty list has been handed to the page, and set to false by
        /// ClosePhotoPage. LoadPhotos reloads only while it is false (or the path changed);
        /// otherwise it just announces that the pictures are open.
        /// </summary>
        public static bool isShowingPics = false;
        /// <summary>
        /// While true, ReLoadPhotosByFolderChange skips its reload; that method clears it only once
        /// delPicNumbers has counted down to zero.
        /// </summary>
        public static bool isUserDel = false;
        /// <summary>
        /// Raised through SetFolderChangedState and cleared only after a folder-change reload got a
        /// non-null list, so a failed reload leaves it set for the next attempt.
        /// </summary>
        public static bool isFolderChanged = false;//文件夹变化
        private IPhotoController photoController;
        /// <summary>
        /// Root of every scan. GetAllSubDirs measures folder depth against this value, so it must
        /// hold the root being scanned before GetFileNameList runs.
        /// </summary>
        public string pictureFolderPath = "";
        public string pictureSubFolderName = "";
        /// <summary>
        /// Entries are lower case because FiltrateFiles lower-cases each file's extension before
        /// comparing, so ".JPG" matches ".jpg".
        /// </summary>
        private string[] extensionArr = new string[] { ".jpg", ".gif", ".png", ".bmp", ".jpe", ".jpeg" };
        /// <summary>
        /// Accumulator that GetAllSubDirs only appends to; each scan that reads it replaces it with
        /// a new list afterwards so folders do not carry over into the next scan.
        /// </summary>
        private List<string> allSubDirPaths = new List<string>();
        /// <summary>
        /// Folders whose names matched the keyword in the latest GetSubFolderPics call; it is
        /// replaced at the start of each call.
        /// </summary>
        public List<string> SearchedFolderList = new List<string>();
        private MainView mainView;

        private Main.View.Photos.PhotoPage photoPage;
        private PhotoPreView photoPreView;
        /// <summary>
        /// Most recent image-loading worker started by WorkedThread.
        /// </summary>
        private Thread thread;
        /// <summary>
        /// Set by CheckPicPathState when the configured root or the keyword differs from what is
        /// shown, so LoadPhotos rebuilds the list even while the page is open.
        /// </summary>
        private bool isPicPathChanged = false;
        /// <summary>
        /// Each ReLoadPhotosByFolderChange call decrements this while it is nonzero and leaves
        /// isUserDel as it is. Only at zero is isUserDel cleared. Example: with 2 and isUserDel
        /// true, the first two calls skip the reload and the third may reload.
        /// </summary>
        public int delPicNumbers = 0;

        /// <summary>
        /// Every spoken tip in this class goes through this engine view.
        /// </summary>
        private EngineView engineView = EngineView.GetInstance();
        private UserInfoManager userInfoManager = new UserInfoManager();
                  #endregion

        private PhotoView() { }

        public static PhotoView GetInstance()
        {
            if (instance == null)
            {
                lock (_lock) //只允许一个线程进入
                {
                    if (instance == null) //防止两个线程同时通过第一重if判断
                    {
                        instance = new PhotoView();
                    }
                }
            }
            return instance;
        }

        #region 初始化

        /// <summary>
        ///  初始化
        /// </summary>
        public void Init()
        {
            // Both references are assigned inside the queued action, so they stay null until it
            // has run. photoPage is assigned only here, so Init must have run before any path that
            // fills or clears the page.
            Com.Milefen.Common.Const.Patcher.BeginInvoke(new Action(() =>
            {
                this.mainView = MainView.GetInstance();

                this.photoPage = Main.View.Photos.PhotoPage.GetInstance();
            }));
        }



        /// <summary>
        /// 数据类set
        /// </summary>
        /// <param name="iPhotoController"></param>
        public void SetPhotoController(IPhotoController iPhotoController)
        {
            this.photoController = iPhotoController;
        }
        #endregion


        #region 查看图片处理方法

        /// <summary>
        /// 查看图片功能——加载页面事件
        /// </summary>
        public void LoadPhotos(String subFolderName)
        {
            Com.Milefen.Common.Const.Patcher.BeginInvoke(new Action(() =>
                {
                    CheckPicPathState(subFolderName);
                    // The PushDateFlag value from the user settings is used as the picture root;
                    // an empty value means no root is configured.
                    pictureFolderPath = userInfoManager.Select().PushDateFlag;

                    pictureSubFolderName = subFolderName;
                    if (!String.IsNullOrEmpty(pictureFolderPath) && !Directory.Exists(pictureFolderPath))
                    {
                        engineView.PlayTip("图片目录不存在", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                        ClosePhotoPage();
                        SetView.GetInstance().ShowSetPage();
                        return;
                    }
                    // Reload when nothing is shown or the path or keyword changed; otherwise only
                    // announce. isPicPathChanged is cleared at once, so an unchanged repeat
                    // request only announces.
                    if (!PhotoView.isShowingPics || isPicPathChanged == true)
                    {
                        isPicPathChanged = false;
                        if (string.IsNullOrEmpty(pictureFolderPath))
                        {
                            engineView.PlayTip("请设置本地图片路径", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                            SetView.GetInstance().ShowSetPage();
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(subFolderName))
                            {
                                pictureSubFolderName = subFolderName;
                            }
                            List<string> pictureList = new List<string>();
                            // GetFileNameList returns null when the folder is missing, holds no
                            // images, has no keyword match, or cannot be read, and it has already
                            // spoken a tip, so nothing more happens here in those cases.
                            pictureList = GetFileNameList(pictureFolderPath, subFolderName);
                            if (pictureList != null && pictureList.Count > 0)
                            {
                                PhotoView.isShowingPics = true;

                                //控制页面第一次传图
                                photoPage.FirstShowPhotos(pictureList);

                                ShowPhotoPage();//显示图片页面
                                engineView.PlayTip("图片已打开", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                            }
                        }
                    }
                    else
                    {
                        engineView.PlayTip("图片已打开", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                    }

                }));
        }

        /// <summary>
        /// 查看图片功能——文件夹变化，加载新的图片
        /// </summary>
        public void ReLoadPhotosByFolderChange(String subFolderName)
        {
            Com.Milefen.Common.Const.Patcher.BeginInvoke(new Action(() =>
                {
                    // Uses the stored root, not the configured one. If that folder has gone, the
                    // user is told only when the page was showing; otherwise the call is silently
                    // dropped.
                    if (!Directory.Exists(pictureFolderPath))
                    {
                        if (GetPicShowingState())//显示图片中，文件夹被删除后提示
                        {
                            engineView.PlayTip("图片目录不存在", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                            ClosePhotoPage();
                            SetView.GetInstance().ShowSetPage();
                        }
                        return;
                    }

                    //查看图片时，由于是文件夹变化，导致删除图片后的重载
                    if (delPicNumbers != 0)
                    {
                        delPicNumbers--;
                    }
                    else
                    {
                        isUserDel = false;
                    }

                    // All three conditions must hold: pictures shown, a folder change flagged, and
                    // no pending user deletion.
                    if (isShowingPics && isFolderChanged == true && isUserDel == false)
                    {
                        Log.Info(TAG + " | FolderChanged |ReloadPhotos");
                        List<string> pictureList = new List<string>();
                        pictureList = GetFileNameList(pictureFolderPath, subFolderName);
                        // A null list leaves isFolderChanged set and the page as it was.
                        if (pictureList != null)
                        {
                            //清空预览图
                            photoPage.Lbx_Pictures.Items.Clear();
                            // Both thumbnail lists are emptied before FirstShowPhotos, so the page
                            // starts from empty lists rather than mixing in entries from the
                            // previous scan.
                            photoPage.Lbx_Pictures2.Items.Clear();

                            //查看图片，重载
                            Main.View.Photos.PhotoPage.isFirstShowPics = true;
                            photoPage.FirstShowPhotos(pictureList);
                            ShowPhotoPage();//显示图片页面
                            engineView.PlayTip("图片已刷新", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);

                            isShowingPics = true;
                            isFolderChanged = false;
                        }
                    }
                }));
        }

        /// <summary>
        /// 查看图片功能——修改配置文件变化，加载新的图片
        /// </summary>
        public void ReLoadPhotosBySetChange(String newFolderName)
        {
            Com.Milefen.Common.Const.Patcher.BeginInvoke(new Action(() =>
                {
                    // Despite its name, newFolderName is a full path to the new root, not a
                    // keyword. A missing or empty path closes the page and opens settings even
                    // when nothing was shown.
                    if (string.IsNullOrEmpty(newFolderName) || !Directory.Exists(newFolderName))
                    {
                        engineView.PlayTip("图片目录不存在", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                        ClosePhotoPage();
                        SetView.GetInstance().ShowSetPage();
                        return;
                    }
                    // When no pictures are shown, nothing is loaded; the next LoadPhotos reads the
                    // setting itself.
                    if (isShowingPics)
                    {
                        //切换图片目录需要传入参数——文件夹路径
                        pictureFolderPath = newFolderName;
                        List<string> pictureList = new List<string>();
                        //路径变化后，重新加载所有pictureFolderPath下的图片
                        pictureList = GetFileNameList(newFolderName, null);
                        if (pictureList != null)
                        {
                            //清空预览图
                            photoPage.Lbx_Pictures.Items.Clear();
                            photoPage.Lbx_Pictures2.Items.Clear();

                            engineView.PlayTip("重新加载图片", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                            Main.View.Photos.PhotoPage.isFirstShowPics = true;
                            photoPage.FirstShowPhotos(pictureList);
                            ShowPhotoPage();//显示图片页面
                            isShowingPics = true;
                        }
                    }

                }));
        }
        #endregion

        #region 图片页面控制

        /// <summary>
        /// 在聊天面板的显示区域中显示图片页
        /// </summary>
        public void ShowPhotoPage()
        {
            // 图片页取代显示区域中的视频页等
            MainViewHandle.GetInstance().HideShowArea();
            // Called from inside the queued load actions, so these UI changes run in the same
            // queued step as FirstShowPhotos.
            Main.View.Chat.ChatPage.GetInstance().photoArea.Visibility = System.Windows.Visibility.Visible;
            // 聊天面板增高，放下大图（300）及其预览、分享按钮和缩略图页（一行可滚动的缩略图及页码约140），对话区留约30；
            // 面板连同主窗口高340+381=721，放得进728高的工作区（1366×768的屏幕）
            MainViewHandle.GetInstance().ChangeChatShowAreaHeight(340);
            MainViewHandle.GetInstance().ShowWindow(WindowType.Chat);
        }

        /// <summary>
        /// May be called while a queued load is running, for example from GetFileNameList. The flag
        /// changes at once, while the panel and thumbnail changes wait in the queue and run later.
        /// </summary>
        public void ClosePhotoPage()
        {
            // Later loads read this flag to decide whether to reload.
            PhotoView.isShowingPics = false;
            Com.Milefen.Common.Const.Patcher.BeginInvoke(new Action(() =>
            {
                // 显示中的图片页关闭时聊天面板还原；缩略图清空，下次打开时从空列表填入
                if (Main.View.Chat.ChatPage.GetInstance().photoArea.Visibility == System.Windows.Visibility.Visible)
                {
                    MainViewHandle.GetInstance().ChangeChatShowAreaHeight(0);
                }
                Main.View.Chat.ChatPage.GetInstance().photoArea.Visibility = System.Windows.Visibility.Collapsed;
                photoPage.Lbx_Pictures.Items.Clear();
                photoPage.Lbx_Pictures2.Items.Clear();
            }));
        }
        #endregion

        #region 播报controller方法

        /// <summary>
        /// Speaks the message in the same way as every other tip here, and closes the photo page as
        /// well when isClose is true.
        /// </summary>
        public void PlayTip(String message, Boolean isClose)
        {
            engineView.PlayTip(message, ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);

            if (isClose)
            {
                ClosePhotoPage();
            }
        }

        public Boolean GetPicShowingState()
        {
            return PhotoView.isShowingPics;
        }

        /// <summary>
        /// Sets the flag that ReLoadPhotosByFolderChange requires before it will reload.
        /// </summary>
        public void SetFolderChangedState(Boolean flag)
        {
            PhotoView.isFolderChanged = flag;
        }

        public String GetFolderPath()
        {
            return this.pictureFolderPath;
        }
        public String GetSubFolderName()
        {
            return this.pictureSubFolderName;
        }

        #endregion

        #region 相关方法实现
        #region 设置了查看图片的文件路径
        /// <summary>
        /// 设置了路径，需要判断上次设置是否有变化--修改如果图未打开既不需要改变
        /// </summary>
        /// <param name="subFolderName"></param>
        private void CheckPicPathState(String subFolderName)
        {
            // Acts only while pictures are shown and a root was stored before; otherwise
            // LoadPhotos reads the setting itself and no comparison is needed.
            if (!string.IsNullOrEmpty(pictureFolderPath) && PhotoView.isShowingPics)
            {
                string newFolderPath = userInfoManager.Select().PushDateFlag;
                // If the setting was cleared while pictures are shown, the page is closed.
                // LoadPhotos then sees isShowingPics false and an empty root, and prompts for a
                // path.
                if (string.IsNullOrEmpty(newFolderPath))
                {
                    ClosePhotoPage();
                    isPicPathChanged = false;
                    return;
                }
                if (pictureFolderPath != newFolderPath)
                {
                    photoPage.Lbx_Pictures.Items.Clear();
                    photoPage.Lbx_Pictures2.Items.Clear();
                    pictureFolderPath = newFolderPath;
                    isPicPathChanged = true;
                }
                // Plain string comparison, so switching between a null and an empty keyword also
                // counts as a change. Example: showing keyword "cat", then a call with null forces
                // a reload of the whole tree.
                if (pictureSubFolderName != subFolderName)
                {
                    photoPage.Lbx_Pictures.Items.Clear();
                    photoPage.Lbx_Pictures2.Items.Clear();
                    pictureSubFolderName = subFolderName;
                    isPicPathChanged = true;
                }

            }
        }
        #endregion

        #region 获取文件夹内图片的名称
        /// <summary>
        /// Returns a non-empty list of full paths, newest first, or null after speaking a tip. With
        /// no keyword, it scans the root's top-level files plus the top-level files of each folder
        /// found by GetAllSubDirs.
        /// </summary>
        private List<string> GetFileNameList(String folderPath, string subFolderName)
        {
            try
            {
                List<string> filenames = new List<string>();
                //获取文件夹下所有的图片文件
                if (!String.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath))
                {
                    if (string.IsNullOrEmpty(subFolderName))
                    {
                        //获取文件夹下所有的图片文件
                        List<string> fileList = new List<string>();
                        // TopDirectoryOnly is used so that depth is limited by GetAllSubDirs
                        // rather than by a recursive file search.
                        fileList.AddRange(Directory.GetFiles(folderPath, "*.*", SearchOption.TopDirectoryOnly));
                        filenames.AddRange(FiltrateFiles(folderPath, fileList));

                        GetAllSubDirs(folderPath);
                        if (allSubDirPaths.Count > 0)
                        {
                            foreach (string item in allSubDirPaths)
                            {
                                fileList = new List<string>();
                                fileList.AddRange(Directory.GetFiles(item, "*.*", SearchOption.TopDirectoryOnly));
                                filenames.AddRange(FiltrateFiles(item, fileList));
                            }
                            // Reset because GetAllSubDirs only appends to this list.
                            allSubDirPaths = new List<string>();
                        }
                    }
                    else
                    {
                        filenames = GetSubFolderPics(folderPath, subFolderName);
                    }

                    if (filenames != null && filenames.Count > 0)
                    {
                        //文件最后修改时间倒序排列--小->倒序
                        List<string> list = new List<string>();
                        // OrderBy sorts oldest first and Reverse flips the order. Example: files
                        // written at 10:00, 12:00 and 11:00 end up ordered 12:00, 11:00, 10:00.
                        // Files with equal times come out in the reverse of their scan order.
                        list = filenames.OrderBy(str => new FileInfo(str).LastWriteTime).ToList();
                        list.Reverse();
                        if (list.Count == 0)
                        {
                            engineView.PlayTip("该目录中没有图片", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                            ClosePhotoPage();
                            return null;
                        }
                        else
                        {
                            return list;
                        }
                    }
                    else if (filenames != null && filenames.Count == 0)//找到了对应的文件夹，但是文件夹中没有图片
                    {
                        engineView.PlayTip("该目录中没有图片", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                        ClosePhotoPage();
                        return null;
                    }
                    else
                    {
                        // filenames is null only when GetSubFolderPics found no matching folder,
                        // and it has already spoken and closed the page.
                        return null;
                    }
                }
                else
                {
                    // Reached when the root is empty or missing.
                    engineView.PlayTip("图片目录不存在", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                    ClosePhotoPage();
                    SetView.GetInstance().ShowSetPage();
                    return null;
                }
            }
            catch (UnauthorizedAccessException)
            {
                // 扫描中途失败时清空已收集的子目录，免得下次扫描带上这些目录
                allSubDirPaths = new List<string>();
                engineView.PlayTip("图片目录无法访问", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                return null;
            }
        }

        /// <summary>
        /// 图片专门筛选类
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="fileList"></param>
        /// <returns></returns>
        private List<string> FiltrateFiles(string folderPath, List<string> fileList)
        {
            // Output keeps the order of the input list; a null or empty input gives an empty list,
            // never null.
            List<string> filenames = new List<string>();
            if (fileList != null && fileList.Count > 0)
            {
                for (int i = 0; i < fileList.Count; i++)
                {
                    foreach (string ex in extensionArr)
                    {
                        // Extensions are compared in lower case against the lower-case table, so
                        // each file matches at most one entry and is added once. Zero-length,
                        // hidden and encrypted files are never returned, nor files deleted or
                        // renamed since the listing.
                        if (Path.GetExtension(fileList[i]).ToLower() == ex)
                        {
                            // FileInfo reads the file's current state, so size and attributes are
                            // checked at filter time, not at listing time.
                            FileInfo file = new FileInfo(fileList[i]);
                            if (!file.Exists //列出后已删除或改名的图片
                                || file.Length == 0 //删除"size:0"的图片
                                || (file.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden //隐藏的文件
                                || (file.Attributes & FileAttributes.Encrypted) == FileAttributes.Encrypted //加密的文件
                            )
                            {
                                continue;
                            }
                            filenames.Add(fileList[i]);
                        }
                    }
                }
            }
            return filenames;
        }
        #endregion

        #region 根据文件夹关键词查询文件夹路径并返回图片
        /// <summary>
        /// 根据文件夹名称读取相关文件夹中的图片
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="subFolderName"></param>
        /// <returns></returns>
        private List<string> GetSubFolderPics(String folderPath, string subFolderName)
        {
            //每次都清空存放满足条件的文件夹路径结果集，等待存放新结果集
            SearchedFolderList = new List<string>();

            //条件文件夹中图片池
            List<string> filenames = new List<string>();

            #region 分析条件与父级文件夹名称,并对父级文件夹中文件进行删选

            // Takes the text after the last backslash as the folder name. Example:
            // "D:\Photos\Cats" gives "Cats". With no backslash, the whole string is used; with a
            // trailing backslash, the name is empty and cannot match.
            int lastSplitIndex = folderPath.LastIndexOf("\\");
            string parentName = folderPath.Substring(lastSplitIndex + 1);
            // Case-insensitive substring match: the keyword "cat" matches "Cats" and "Wildcat".
            // The keyword must be non-null, which holds because GetFileNameList calls this only
            // for a non-empty keyword.
            if (parentName.ToLower().Contains(subFolderName.ToLower()))//父级文件夹已是所查询的满足条件的文件夹
            {
                SearchedFolderList.Add(folderPath);

                //获取满足条件父级文件夹下的文件
                List<string> fileList = new List<string>();
                fileList.AddRange(Directory.GetFiles(folderPath, "*.*", SearchOption.TopDirectoryOnly));
                filenames.AddRange(FiltrateFiles(folderPath, fileList));
            }//父级文件夹不满足条件-继续循环寻找子级文件夹中满足条件的文件夹
            #endregion

            // All subfolders are listed whether or not they match, so a matching folder nested
            // under non-matching ones is still found. Only a matching folder's own top-level files
            // are taken; for "Root\Cats\2020" with "cat", the files in "2020" are left out.
            GetAllSubDirs(folderPath);

            if (allSubDirPaths.Count > 0)
            {
                //检测每个目录是否满足条件
                foreach (string item in allSubDirPaths)
                {
                    int lastSplitIndex2 = item.LastIndexOf("\\");
                    string folderName2 = item.Substring(lastSplitIndex2 + 1);
                    if (folderName2.ToLower().Contains(subFolderName.ToLower()))
                    {
                        SearchedFolderList.Add(item);
                        //获取满足条件子级文件夹下的文件
                        List<string> fileList = new List<string>();
                        fileList.AddRange(Directory.GetFiles(item, "*.*", SearchOption.TopDirectoryOnly));
                        filenames.AddRange(FiltrateFiles(item, fileList));
                    }
                }
                allSubDirPaths = new List<string>();
            }

            //提示错误并返回结果集
            if (SearchedFolderList.Count == 0)
            {
                engineView.PlayTip("未找到所查询的文件夹", ChatType.VOICE_ANSWER, true, ChatShowType.MINI, true, true);
                ClosePhotoPage();
                return null;
            }
            return filenames;
        }

        /// <summary>
        /// 将指定文件夹下的所有文件夹名称存放到List中
        /// </summary>
        /// <param name="dirPath"></param>
        private void GetAllSubDirs(string dirPath)
        {
            // Depth-first recursion that adds each folder before its children. Hidden or encrypted
            // folders are skipped together with everything beneath them.
            if (Directory.GetDirectories(dirPath).Length > 0)
            {
                foreach (string subDir in Directory.GetDirectories(dirPath))
                {
                    //过滤掉隐藏文件夹 或 加密的文件夹
                    DirectoryInfo info = new DirectoryInfo(subDir);
                    if ((info.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden //隐藏的文件夹
                        || (info.Attributes & FileAttributes.Encrypted) == FileAttributes.Encrypted //加密的文件夹
                    )
                    {
                        continue;
                    }
                    //过滤层数超过多少的目录不再存入集合
                    string targetPath = subDir.Substring(pictureFolderPath.LastIndexOf('\\') + 1);
                    string[] splitPaths = targetPath.Split('\\');
                    if (splitPaths.Length <= 6)
                    {
                        allSubDirPaths.Add(subDir);
                        GetAllSubDirs(subDir);
                    }
                }
            }
        }
        #endregion

        #region  创建缩放后的图片
        public BitmapSource CreateResizedImage(ImageSource source, int width, int height)
        {
            // The source is stretched to fill exactly width by height, so its aspect ratio is not
            // preserved.
            Rect rect = new Rect(0, 0, width, height);
            DrawingVisual drawingVisual = new DrawingVisual();

            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                dc.DrawImage(source, rect);
            }

            var resizedImage = new RenderTargetBitmap(
                (int)rect.Width, (int)rect.Height, // Resized(目标) dimensions 
                96, 96, // Default DPI values 
                PixelFormats.Default); // Default pixel format 
            resizedImage.Render(drawingVisual);
            // Freezing makes the bitmap usable from threads other than the one that rendered it.
            // LoadImageAndCallBack produces images on a worker thread and hands them to a callback.
            resizedImage.Freeze();
            return resizedImage;
        }
        #endregion

        #region 生成缩略图
        /// <summary>
        /// Height comes before width in the parameters. Cross-multiplying compares aspect ratios
        /// without division. Example: 1000x200 into 100 high by 200 wide gives 100000 &gt; 40000,
        /// so the result is 200 by 40. 800x600 into the same box gives 100 high by 133 wide, with
        /// integer division truncating. If neither side exceeds the box, null is returned.
        /// </summary>
        public Bitmap GetThumbnail(Image imgSource, int destHeight, int destWidth)
        {
            //图片高度  
            int height = 0;
            //图片宽度  
            int width = 0;
            //原图宽度  
            int maxWidth = imgSource.Width;
            //原图高度  
            int maxHeight = imgSource.Height;
            if (maxHeight > destHeight || maxWidth > destWidth)
            {
                if (maxWidth * destHeight > maxHeight * destWidth)
                {
                    width = destWidth;
                    height = (destWidth * maxHeight) / maxWidth;
                    // The new Bitmap is owned by the caller, which must dispose it.
                    return new Bitmap(imgSource, width, height);
                }
                else
                {
                    height = destHeight;
                    width = (maxWidth * destHeight) / maxHeight;
                    return new Bitmap(imgSource, width, height);
                }
            }
            else
            {
                width = maxWidth;
                height = maxHeight;
            }
            return null;
        }
        #endregion

        #region 加载图片优化方法
        /// <summary>
        /// The whole file is read before returning, so no file handle stays open. The stream is
        /// positioned at 0, ready for decoding, and the caller owns it.
        /// </summary>
        public MemoryStream GetImageUseStream(string fileName)
        {
            MemoryStream MS = new MemoryStream();
            byte[] bytes = File.ReadAllBytes(fileName);
            MS.Write(bytes, 0, bytes.Length);
            MS.Position = 0;
            return MS;
        }
        /// <summary>
        /// 获取图片转化成的byte[]数组
        /// </summary>
        /// <param name="fileName">文件名，包含文件全路径的</param>
        /// <returns>转化后的byte[]数组</returns>
        public byte[] GetImageByMemoryStream(string fileName)
        {
            //创建一个内存流
            MemoryStream MS = new MemoryStream();
            //将文件读取到一个字节数组里面
            byte[] bytes = File.ReadAllBytes(fileName);
            //将字节数组图片数据写入内存流
            MS.Write(bytes, 0, bytes.Length);
            //设置初表为0
            MS.Position = 0;
            //关闭资源，释放内存
            MS.Close();
            MS.Dispose();//释放
            // The result is the file's full contents as read by File.ReadAllBytes; a missing file
            // throws from that call.
            return bytes;

        }

        #endregion


        #region 查看图片缩放

        public delegate void CallBackDelegate(BitmapSource imageSource);

        public void SetPhotoPreView(PhotoPreView photoPreView)
        {
            this.photoPreView = photoPreView;
        }

        //进行线程开启,默认为普通小图引用，为真时为大图的引用管理
        public void WorkedThread(object path, object isPhotoPage)
        {
            // Each call starts a new worker; one still held in thread is aborted first, so earlier
            // requests are cut off in favour of the latest.
            if (thread != null)
            {
                thread.Abort();
            }

            CallBackDelegate cal = null;
            // isPhotoPage must be a boxed bool. True routes to photoPage and false to photoPreView. A
            // false call requires SetPhotoPreView to have been called first.
            if ((bool)isPhotoPage)
            {
                cal = new CallBackDelegate(photoPage.CallBack);
            }
            else
            {
                cal = new CallBackDelegate(photoPreView.CallBack);
            }

            // LoadImageAndCallBack unpacks this list by position, so the order must stay path,
            // callback, isPhotoPage.
            List<Object> info = new List<Object>();
            info.Add(path);
            info.Add(cal);
            info.Add(isPhotoPage);

            // The callback is invoked on this worker thread, not on the thread that called
            // WorkedThread.
            thread = new Thread(LoadImageAndCallBack);
            thread.Start(info);
        }

        public void LoadImageAndCallBack(object obj)
        {
            List<Object> infos = (List<Object>)obj;
            BitmapSource imageSource;
            // infos[0] is converted with ToString, so path may be any object whose string form is
            // the file path. The same flag that chose the callback chooses the loader here.
            if ((bool)infos[2])
            {
                imageSource = photoPage.GetImage(infos[0].ToString());
            }
            else
            {
                imageSource = photoPreView.BingImage(infos[0].ToString());
            }
            CallBackDelegate cal = infos[1] as CallBackDelegate;
            // Whatever the loader returned, including null, is passed straight to the callback.
            cal(imageSource);
        }
        #endregion
    }
    #endregion
}
