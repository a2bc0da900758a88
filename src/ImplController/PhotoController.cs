/*
 * Opens pictures on request and keeps one file-system watcher on the configured picture folder, so
 * the picture page reloads when files or folders in it are added, deleted or renamed. LoadPhotos
 * and ReLoadPhotosBySetChange both hand the request to the view first and then point the watcher
 * at a folder. LoadPhotos uses the stored setting, and ReLoadPhotosBySetChange uses the new folder
 * it is given. The watcher field is the only shared state, and it is replaced under the lock.
 * Change events call back into the view from a thread-pool thread, and each event starts one
 * reload.
 */
using System;
using System.IO;
using Com.Milefen.Common;
using Com.Milefen.IController;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ViewHandle;

namespace Main.ImplController
{
    /// <summary>
    /// 图片控制器：按命令打开图片，并监视图片目录，目录中的文件变化后让图片页重新加载
    /// </summary>
    public class PhotoController : IPhotoController
    {
        private static readonly string TAG = "PhotoController";
        private readonly IPhotoView photoView;
        private readonly UserInfoManager userInfoManager = new UserInfoManager();
        private FileSystemWatcher watcher;
        private readonly object _lock = new object();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="photoView">图片视图</param>
        public PhotoController(IPhotoView photoView)
        {
            this.photoView = photoView;
        }

        /// <summary>
        /// 看图片命令：按关键词（子目录名，可为空）加载图片，并监视设置的图片目录
        /// </summary>
        public void LoadPhotos(string subFolderName)
        {
            photoView.LoadPhotos(subFolderName);
            // 视图在界面线程上才把设置的目录记为GetFolderPath()，这里直接读同一个设置
            WatchFolder(userInfoManager.Select().PushDateFlag);
        }

        /// <summary>
        /// 设置中的图片目录改变：重新加载并改为监视新目录
        /// </summary>
        public void ReLoadPhotosBySetChange(string newFolderName)
        {
            photoView.ReLoadPhotosBySetChange(newFolderName);
            WatchFolder(newFolderName);
        }

        /// <summary>
        /// 监视目录（含子目录）中文件的增加、删除和改名，目录不存在时停止监视
        /// </summary>
        private void WatchFolder(string folderPath)
        {
            lock (_lock)
            {
                // The path is compared as an exact string, so the same folder spelled differently
                // still gets a new watcher. An unchanged path keeps the running watcher and its
                // subscriptions.
                if (watcher != null && watcher.Path == folderPath)
                {
                    return;
                }
                // The old watcher is disposed before the existence check, so pointing at a missing
                // or empty path ends watching instead of leaving the previous folder watched.
                if (watcher != null)
                {
                    watcher.Dispose();
                    watcher = null;
                }
                if (string.IsNullOrEmpty(folderPath) || !Directory.Exists(folderPath))
                {
                    return;
                }
                watcher = new FileSystemWatcher(folderPath);
                watcher.IncludeSubdirectories = true;
                // Only name changes are watched, and Changed is not subscribed, so editing a
                // file's contents raises nothing.
                watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
                watcher.Created += FolderChanged;
                watcher.Deleted += FolderChanged;
                watcher.Renamed += FolderChanged;
                watcher.EnableRaisingEvents = true;
                Log.Info(TAG + " | WatchFolder | " + folderPath);
            }
        }

        /// <summary>
        /// 每次变化重新加载一次（图片页删除图片时按删除的张数跳过重新加载）
        /// </summary>
        private void FolderChanged(object sender, FileSystemEventArgs e)
        {
            Log.Info(TAG + " | FolderChanged | " + e.ChangeType + " " + e.FullPath);
            photoView.SetFolderChangedState(true);
            photoView.ReLoadPhotosByFolderChange(photoView.GetSubFolderName());
        }
    }
}
