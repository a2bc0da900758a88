/*
 * Runs the shared full-screen player that mirrors the VideoPage player; play, pause and stop go
 * through VideoPage, while this window keeps its own media element, seek slider and mute state in
 * step. SetPlayInfo starts a session by copying position, mute and volume from the page, muting
 * the page element, and starting two mouse timers that hide the control bar and cursor once the
 * pointer rests. ExitScreen copies mute and volume back and stops those timers. A one-second timer
 * refreshes the slider, mirrors pause state and exits at the end of the video.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Com.Milefen.ViewHandle;
using Com.Milefen.Common.Model;
using Main.ImplViewHandle;
using System.Threading;
using Com.Milefen.Common;

namespace Main.View.Video
{
    /// <summary>
    /// VideoFullScreen.xaml 的交互逻辑
    /// </summary>
    public partial class VideoFullScreen : Window
    {
        private static object _lock = new object();
        private static VideoFullScreen instance = null;
        /// <summary>
        /// Public, and replaced by SetFullScreenDispatcherTimer, which is the only place its Tick
        /// handler is attached. Nothing in this class starts it.
        /// </summary>
        public DispatcherTimer dispatcherFullScreenTimer = new DispatcherTimer();
        /// <summary>
        /// Seek target. The slider's ValueChanged handler updates it both for user drags and for
        /// tick updates, and mouse up applies it to both players.
        /// </summary>
        private static TimeSpan timeFullScreenSpan = TimeSpan.Zero;
        /// <summary>
        /// Used by VideoFullPlayState while paused to alternate between a brief play-then-pause and
        /// a tick that does nothing.
        /// </summary>
        public static bool ISPlayFullVideo = true;
        /// <summary>
        /// Media position in seconds, recorded at the end of each one-second tick and compared on
        /// the next tick to see whether the position moved while paused.
        /// </summary>
        private static double mediaPosition = 0;
        /// <summary>
        /// Mute state of the full-screen player; ExitScreen always leaves it true.
        /// </summary>
        public static bool IsMuted = false;
        /// <summary>
        /// Time since the pointer came to rest, recomputed on every count tick.
        /// </summary>
        TimeSpan ts = new TimeSpan();
        /// <summary>
        /// Pointer position in window coordinates. timerCoordinate samples it every 100 ms, and
        /// timerCount also updates it when the pointer moves.
        /// </summary>
        private int x;
        private int y;
        /// <summary>
        /// When the pointer was first seen at rest; set only when a new rest period begins.
        /// </summary>
        private DateTime start;
        /// <summary>
        /// Sampling timer (100 ms) and idle-check timer (200 ms). SetControlTimer starts them; they
        /// are stopped on exit and while the pointer is over the control bar.
        /// </summary>
        DispatcherTimer timerCoordinate = new DispatcherTimer();
        DispatcherTimer timerCount = new DispatcherTimer();
        /// <summary>
        /// 是否全屏(单击后显示控制条)
        /// </summary>
        private static bool isDoubleClickEnabled = true;
        /// <summary>
        /// 是否处于计数状态中
        /// </summary>
        private bool isCount = false;

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <returns></returns>
        public static VideoFullScreen GetInstance()
        {
            // Same double-checked lock as the other windows, and because the constructor is
            // private this is the only way to get the window.
            if (null == instance)
            {
                lock (_lock)
                {
                    if (null == instance)
                    {
                        instance = new VideoFullScreen();
                    }
                }
            }
            return instance;
        }
        private VideoFullScreen()
        {
            InitializeComponent();
        }

        #region 全屏窗口的显示和关闭
        /// <summary>
        /// 全屏窗体装载显示
        /// </summary>
        private void VideoFullScreen_Loaded(object sender, RoutedEventArgs e)
        {
            // The window goes borderless and unresizable and is sized by hand to the primary
            // screen at 0,0 instead of being maximised. The slider is made 10 px narrower than the
            // screen.
            WindowState = WindowState.Normal;
            WindowStyle = WindowStyle.None;
            this.ResizeMode = ResizeMode.NoResize;
            Left = 0;
            Top = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            fullScreenMediaElement.Width = SystemParameters.PrimaryScreenWidth;
            fullScreenMediaElement.Height = SystemParameters.PrimaryScreenHeight;
            sliderFullScreenMedia.Width = SystemParameters.PrimaryScreenWidth - 10;
            controlGrid.Width = SystemParameters.PrimaryScreenWidth;
            // Focus lets KeyUp receive Escape and Space.
            Focus();
        }

        /// <summary>
        /// 进度条 被拖动 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            timeFullScreenSpan = TimeSpan.FromSeconds(e.NewValue);
        }

        /// <summary>
        /// （拖动进度条）指向跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Seeking applies to both players, so the page continues from the same point after
            // exit. The target is the last slider value, read as seconds.
            fullScreenMediaElement.Position = timeFullScreenSpan;
            VideoPage.GetInstance().videoElement.Position = timeFullScreenSpan;
        }

        /// <summary>
        /// 当视频加载完成后 显示滚动条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VideoElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            Duration duration = fullScreenMediaElement.NaturalDuration;
            // If NaturalDuration has no TimeSpan yet, the slider range is left as it was.
            if (duration.HasTimeSpan)
            {
                sliderFullScreenMedia.Width = SystemParameters.PrimaryScreenWidth - 10;
                sliderFullScreenMedia.Minimum = 0;
                sliderFullScreenMedia.Maximum = fullScreenMediaElement.NaturalDuration.TimeSpan.TotalSeconds;
            }
        }

        /// <summary>
        /// 设置计时器
        /// </summary>
        public void SetFullScreenDispatcherTimer()
        {
            dispatcherFullScreenTimer = new DispatcherTimer();
            // The interval is 1000 ms. Each call replaces the field with a new timer, and starting
            // it is left to the caller.
            dispatcherFullScreenTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            dispatcherFullScreenTimer.Tick += new EventHandler(SetFullScreenElementMessage);
        }

        /// <summary>
        /// 进度条  每1秒计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetFullScreenElementMessage(object sender, EventArgs e)
        {
            Duration duration = fullScreenMediaElement.NaturalDuration;
            if (duration.HasTimeSpan)
            {
                sliderFullScreenMedia.Minimum = 0;
                sliderFullScreenMedia.Maximum = fullScreenMediaElement.NaturalDuration.TimeSpan.TotalSeconds;
                // Each tick re-arms the double-click exit, undoing the clearing done by
                // control-bar actions within the last second.
                isDoubleClickEnabled = true;
                VideoFullPlayState();
                // Mute is re-applied after VideoFullPlayState, which may just have unmuted the
                // player.
                if (IsMuted)
                {
                    fullScreenMediaElement.IsMuted = true;
                }
                // Recorded after VideoFullPlayState runs, so the next tick compares against this
                // tick's position.
                mediaPosition = fullScreenMediaElement.Position.TotalSeconds;

                VideoFullSliderState();
            }

        }
        /// <summary>
        /// 视频进度条状态
        /// </summary>
        private void VideoFullSliderState()
        {
            VideoPage vp = VideoPage.GetInstance();
            // End detection tests the slider value, set from the position on the previous tick,
            // for exact equality with the duration in seconds; for a 120 s video the reset runs
            // once the slider holds 120. Both players are then stopped and rewound, the play icon
            // is shown, and full screen is left. Otherwise the slider follows the current
            // position.
            if (sliderFullScreenMedia.Value == fullScreenMediaElement.NaturalDuration.TimeSpan.TotalSeconds)
            {
                vp.sliderVideoMedia.Value = 0;
                VideoPage.VideoISPause = true;
                vp.videoElement.Stop();
                vp.videoPlay.Source = new BitmapImage(new Uri(@"../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
                sliderFullScreenMedia.Value = 0;
                fullScreenMediaElement.Stop();
                videoPlay.Source = new BitmapImage(new Uri(@"../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
                ExitScreen();
            }
            else
            {
                sliderFullScreenMedia.Value = fullScreenMediaElement.Position.TotalSeconds;
            }

        }
        /// <summary>
        /// 视频播放状态
        /// </summary>
        private void VideoFullPlayState()
        {
            // While the page is paused the full-screen player is muted, and while it plays the
            // player is unmuted.
            if (VideoPage.VideoISPause)
            {
                fullScreenMediaElement.IsMuted = true;
            }
            if (VideoPage.VideoISPause)
            {
                // Trace while paused: a seek moves the position, so on the next tick it differs
                // from mediaPosition. If ISPlayFullVideo is false, the player plays for about 100
                // ms, pauses, and sets the flag true; the tick after only sets it false. The Sleep
                // calls run on the dispatcher thread, so the window does not respond during them.
                if ((mediaPosition != fullScreenMediaElement.Position.TotalSeconds) && !ISPlayFullVideo)
                {
                    Thread.Sleep(100);
                    fullScreenMediaElement.Play();
                    Thread.Sleep(100);
                    fullScreenMediaElement.Pause();
                    fullScreenMediaElement.IsMuted = false;
                    ISPlayFullVideo = true;
                }
                else
                {
                    ISPlayFullVideo = false;
                }
            }
            else
            {
                fullScreenMediaElement.IsMuted = false;
            }
        }
        #endregion

        #region 全屏控制条操作事件
        private void playVideo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Play and pause go through VideoPage, which owns the VideoISPause flag. Clearing
            // isDoubleClickEnabled stops a quick second click on this button from also leaving
            // full screen.
            VideoPage vp = VideoPage.GetInstance();
            if (VideoPage.VideoISPause)
            {
                vp.VideoPlay();
            }
            else
            {
                vp.VideoPause();
            }
            isDoubleClickEnabled = false;
        }

        private void imgVideoVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles only the full-screen player's mute and icon; ExitScreen hands IsMuted back
            // to the page.
            if (!IsMuted)
            {
                imgVideoVolume.Source = new BitmapImage(new Uri(@"../../Images/media/zenvobex_slience.png", UriKind.RelativeOrAbsolute));
                fullScreenMediaElement.IsMuted = true;
                IsMuted = true;
            }
            else
            {
                imgVideoVolume.Source = new BitmapImage(new Uri(@"../../Images/media/zenvobex_volume.png", UriKind.RelativeOrAbsolute));
                fullScreenMediaElement.IsMuted = false;
                IsMuted = false;
            }
            isDoubleClickEnabled = false;
        }
        #endregion
        /// <summary>
        /// 设置视频显示
        /// </summary>
        /// <param name="songInfo"></param>
        /// <param name="mediaPosition"></param>
        public void SetPlayInfo(SongInfo songInfo, TimeSpan mediaPosition)
        {
            // Starts at the page's position. SetControlTimer keeps one Tick handler per timer.
            fullScreenMediaElement.Position = mediaPosition;
            // All windows are raised, and the control timers start so the bar and cursor hide
            // after the pointer rests.
            MainViewHandle.GetInstance().TopMostAllWindow();
            SetControlTimer();
            VideoPage vp = VideoPage.GetInstance();
            // Full-screen mute follows the page's mute flag. The page's own element is muted in
            // both branches, so only the full-screen player is heard.
            if (!VideoPage.VideoIsMuted)
            {
                imgVideoVolume.Source = new BitmapImage(new Uri(@"../../Images/media/zenvobex_volume.png", UriKind.RelativeOrAbsolute));
                fullScreenMediaElement.IsMuted = false;
                IsMuted = false;
                vp.videoElement.IsMuted = true;
            }
            else
            {
                imgVideoVolume.Source = new BitmapImage(new Uri(@"../../Images/media/zenvobex_slience.png", UriKind.RelativeOrAbsolute));
                fullScreenMediaElement.IsMuted = true;
                IsMuted = true;
                vp.videoElement.IsMuted = true;
            }
            // The volume slider is copied from the page here and copied back in ExitScreen.
            sliderVideoVolume.Value = vp.sliderVideoVolume.Value;
            Show();
            Focus();

        }
        #region 全屏状态按键区域
        /// <summary>
        /// 键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VideoFullScreen_KeyUp(object sender, KeyEventArgs e)
        {
            VideoPage vp = VideoPage.GetInstance();
            // Escape leaves full screen; Space toggles play and pause through VideoPage.
            if (e.Key == Key.Escape)
            {
                ExitScreen();
            }
            //空格 播放 或者暂停
            else if (e.Key == Key.Space)
            {
                if (VideoPage.VideoISPause)
                {
                    vp.VideoPlay();
                }
                else
                {
                    vp.VideoPause();
                }
            }
        }
        /// <summary>
        /// 鼠标左键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VideoFullScreen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse clicks (no stylus device) whose source is an Image, Slider or Grid are left to
            // those controls, so using the control bar does not toggle playback. Touch input
            // always toggles. The test compares the exact type name of the event source.
            VideoPage vp = VideoPage.GetInstance();
            //鼠标被点击时候
            //控件触摸按下时候
            if (e.StylusDevice == null && e.Source.GetType().Name == "Image")
            {
                return;
            }
            if (e.StylusDevice == null && e.Source.GetType().Name == "Slider")
            {
                return;
            }
            if (e.StylusDevice == null && e.Source.GetType().Name == "Grid")
            {
                return;
            }
            //暂停或者开始
            if (VideoPage.VideoISPause)
            {
                vp.VideoPlay();
            }
            else
            {
                vp.VideoPause();
            }

        }
        /// <summary>
        /// 双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VideoFullScreen_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Control-bar actions clear isDoubleClickEnabled, so a double-click right after them
            // only restores the flag instead of exiting. The one-second tick also sets it back to
            // true.
            if (isDoubleClickEnabled)
            {
                ExitScreen();
            }
            isDoubleClickEnabled = true;
        }


        /// <summary>
        /// 退出全屏
        /// </summary>
        public void ExitScreen()
        {
            VideoPage vp = VideoPage.GetInstance();
            Topmost = false;
            Hide();
            // Hide keeps the instance for the next SetPlayInfo, and the static flag tells
            // MainViewHandle that full screen is closed.
            MainViewHandle.ISOpenFullScreen = false;
            // Mute goes back to the page. If the full-screen player is unmuted, the page is
            // unmuted. If it is muted, the page is muted only when the slider is not at 0, so
            // after a stop or the end of the video the page keeps its own mute state.
            if (!IsMuted)
            {
                vp.imgVideoVolume.Source = new BitmapImage(new Uri(@"../../Images/media/zenvobex_volume.png", UriKind.RelativeOrAbsolute));
                vp.videoElement.IsMuted = false;
                VideoPage.VideoIsMuted = false;
            }
            else
            {
                if (sliderFullScreenMedia.Value != 0)
                {
                    vp.imgVideoVolume.Source = new BitmapImage(new Uri(@"../../Images/media/zenvobex_slience.png", UriKind.RelativeOrAbsolute));
                    vp.videoElement.IsMuted = true;
                    VideoPage.VideoIsMuted = true;
                }

            }
            // The two mouse timers stop. The full-screen player is then muted and IsMuted set
            // true, so the next session takes its mute state from the page alone.
            timerCoordinate.Stop();
            timerCount.Stop();
            fullScreenMediaElement.IsMuted = true;
            IsMuted = true;
            vp.sliderVideoVolume.Value = sliderVideoVolume.Value;
        }
        /// <summary>
        /// 退出全屏按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void videoStop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            VideoStopPlay();
        }

        /// <summary>
        /// 触屏事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void videoStop_TouchDown(object sender, TouchEventArgs e)
        {
            VideoStopPlay();
        }

        /// <summary>
        /// Rewinds and stops both players and shows the play icon, but stays in full screen; unlike
        /// the end-of-video path, it does not call ExitScreen.
        /// </summary>
        private void VideoStopPlay()
        {
            VideoPage vp = VideoPage.GetInstance();
            vp.sliderVideoMedia.Value = 0;
            VideoPage.VideoISPause = true;
            vp.videoElement.Stop();
            vp.videoPlay.Source = new BitmapImage(new Uri(@"../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
            sliderFullScreenMedia.Value = 0;
            fullScreenMediaElement.Stop();
            videoPlay.Source = new BitmapImage(new Uri(@"../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
            // Clearing the flag keeps a double-click on the stop button from also exiting.
            isDoubleClickEnabled = false;
        }

        #region 控制条按键停留背景
        /// <summary>
        /// 计时器区域
        /// </summary>
        private void SetControlTimer()
        {
            // 每次进入全屏都会调用，先去掉上次加上的处理函数
            timerCoordinate.Tick -= new EventHandler(timerCoordinate_Tick);
            timerCoordinate.Tick += new EventHandler(timerCoordinate_Tick);
            // The sampler runs twice as often as the check, so the check compares the current
            // pointer with a sample taken at most about 100 ms earlier.
            timerCoordinate.Interval = TimeSpan.FromMilliseconds(100);
            timerCoordinate.IsEnabled = true;
            timerCount.Tick -= new EventHandler(timerCount_Tick);
            timerCount.Tick += new EventHandler(timerCount_Tick);
            timerCount.Interval = TimeSpan.FromMilliseconds(200);
            timerCount.IsEnabled = true;
            timerCoordinate.Start();
            timerCount.Start();
        }

        void timerCoordinate_Tick(object sender, EventArgs e)
        {
            x = (int)Mouse.GetPosition(this).X;
            y = (int)Mouse.GetPosition(this).Y;
        }

        void timerCount_Tick(object sender, EventArgs e)
        {
            int mouseX = (int)Mouse.GetPosition(this).X;
            int mouseY = (int)Mouse.GetPosition(this).Y;
            // The first tick that finds the pointer at the last sampled point starts the rest
            // period. Movement instead stores the new point, clears the counting flag, and shows
            // the bar with a hand cursor.
            if (x == mouseX && y == mouseY && (!isCount))
            {
                start = DateTime.Now;
                isCount = true;
            }
            if (x != mouseX || y != mouseY)
            {
                x = mouseX;
                y = mouseY;
                isCount = false;
                // The bar takes the window's own visibility, so it is shown while the window is
                // visible.
                controlGrid.Visibility = this.Visibility;
                Cursor = Cursors.Hand;
            }
            ts = DateTime.Now.Subtract(start);
            // Example: after a 3.4 s rest, ts.Seconds is 3, so the bar and cursor are hidden.
            if (ts.Seconds >= 3)
            {
                controlGrid.Visibility = Visibility.Hidden;
                Cursor = Cursors.None;
            }
        }
        #endregion


        /// <summary>
        /// 鼠标滑过时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void controlGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Hand;
            controlGrid.Visibility = Visibility.Visible;
            // The timers stop so the bar stays visible while the pointer is over it.
            timerCoordinate.Stop();
            timerCount.Stop();
        }
        /// <summary>
        /// 鼠标离开后再显示再隐形
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void controlGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the bar hides the cursor at once and restarts the timers; the bar itself
            // stays until a new rest is detected.
            Cursor = Cursors.None;
            timerCoordinate.Start();
            timerCount.Start();
        }
        #endregion
    }
}
