/*
 * Lists the video files in a folder, starts Windows Media Player on a chosen file, and controls
 * that player by finding its top-level window and sending it WM_COMMAND messages. A separate
 * in-app Video window, fetched through Const.Patcher in the constructor, is shown or hidden by
 * SetVideoWindow. Hiding it also clears the URL of its embedded player and sends the stop command
 * to the external player. The static isAlreadyOpenVideo flag is set by PlayVideo and by showing
 * the window, and cleared only when the window is hidden.
 */
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.ViewHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using AxWMPLib;
using WMPLib;
using Main.View.Sys;
using Main.View.Video;
using System.Windows;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace Main.ImplViewHandle
{
    public class VideoViewHandle 
    {
        private static object _lock = new object();
        private Video videoWindow;
        /// <summary>
        /// 是否已经播放视频
        /// </summary>
      public static  bool isAlreadyOpenVideo=false;
        private static VideoViewHandle instance;
        private VideoViewHandle()
        {
            // 初始化视图
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                // videoWindow is null until this queued work runs; SetVideoWindow, its only user,
                // queues its own work in the same way.
                videoWindow = Video.GetInstance();
            }));
        }

        public static VideoViewHandle GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new VideoViewHandle();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 获取视频播放器句柄
        /// </summary>
        /// <returns></returns>
        public int GetWMPHandle()
        {
            // FindWindow needs both the class name and the title to match exactly and returns 0
            // when no such window exists, so the commands below then go to handle 0.
            return (int)WinApiWrapper.FindWindow("WMPlayerApp", "Windows Media Player");
        }
        /// <summary>
        /// 获取所有视频播放列表
        /// </summary>
        /// <param name="videoPath"></param>
        /// <returns></returns>
        public List<VideoInfo> GetAllVideoList(string videoPath)
        {
            List<VideoInfo> list = new List<VideoInfo>();
            // Only files directly in videoPath are listed, not those in subfolders; the call
            // throws if the folder does not exist.
            string[] files = Directory.GetFiles(videoPath);
    foreach (string file in files)
    {
        // GetExtension keeps the dot and the name is lowercased, so "Clip.MP4" is checked as
        // ".mp4".
        string fileExt = Path.GetExtension(file).ToLower();
        if (Const.VIDEOTYPE.Contains(fileExt))
        {
            VideoInfo videoInfo = new VideoInfo();
            // The display name drops the extension ("Clip.MP4" gives "Clip"), while videoPath
            // keeps the full path that PlayVideo launches.
            videoInfo.videoName = Path.GetFileNameWithoutExtension(file);
            videoInfo.videoPath = file;
            list.Add(videoInfo);
        }
    }
            return list;
        }
        /// <summary>
        /// 播放视频
        /// </summary>
        public void PlayVideo(VideoInfo videoInfo)
        {
            // The flag is set before the player starts, so it is already true even if the launch
            // then throws.
            isAlreadyOpenVideo = true;
            ProcessStartInfo p = new ProcessStartInfo();
            p.FileName = @"C:\Program Files\Windows Media Player\wmplayer.exe";
            // Quoting keeps a path that contains spaces, such as C:\My Videos\a.mp4, as a single
            // argument.
            p.Arguments = "\"" + videoInfo.videoPath + "\"";
            // 只启动播放器，不再用它的进程对象，随即释放句柄
            Process.Start(p)?.Dispose();
        }

        /// <summary>
        /// 播放或者暂停
        /// </summary>
       public  void PlayOrPause()
        {
            int wmpHandle = GetWMPHandle();
            // SendMessage returns only after the player window has handled the command.
            WinApiWrapper.SendMessage(wmpHandle, WinApiWrapper.WM_COMMAND, 0x4978, 0);  //0x4978，18808
        }
        /// <summary>
        /// 暂停
        /// </summary>
        public  void Pause()
        {
        }

        /// <summary>
        /// 播放停止
        /// </summary>
        public void Stop()
        {
            int wmpHandle = GetWMPHandle();
            // SetVideoWindow also calls this on hide, so hiding the in-app window stops the
            // external player as well.
            WinApiWrapper.SendMessage(wmpHandle, WinApiWrapper.WM_COMMAND, 0x4979, 0);  //18809
        }

        /// <summary>
        /// 设置播放窗口显示和隐藏
        /// </summary>
        /// <param name="isShow"></param>
        public void SetVideoWindow(bool isShow)
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                if (isShow)
                {
                    isAlreadyOpenVideo = true;
                    // 不显示在任务栏
                    videoWindow.ShowInTaskbar = false;
                    // 设置窗口可见
                    videoWindow.Visibility = Visibility.Visible;
                    // 窗口普通状态
                    videoWindow.WindowState = WindowState.Normal;
                    // 中心开启
                    videoWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    // The window is shown first and then MainViewHandle brings the windows to the
                    // top, so the video window is included.
                    MainViewHandle.GetInstance().TopMostAllWindow();
                }
                else
                {
                    isAlreadyOpenVideo = false;
                    videoWindow.Visibility = Visibility.Hidden;
                    //停止视频 视频隐藏，还能继续播放问题
                    videoWindow.videoMediaPlayer.URL = null;
                    Stop();
                }
            }));
        }
    }
}
