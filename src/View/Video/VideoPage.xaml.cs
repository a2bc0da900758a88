/*
 * Plays one video in an embedded page and copies slider seeks and the public play, pause, back,
 * next and stop calls onto the full-screen player from VideoFullScreen, so both players share
 * source and position. PlayVideo sets the source on both, rebuilds a one-second DispatcherTimer
 * and starts playback. Each tick sizes the slider, nudges the element out of paused or stalled
 * states, shows the buffering overlay, reapplies mute and moves the slider, and it stops both
 * players at the end. Pause, mute, last position and last slider value are kept in static fields.
 * Play and pause work is queued through Patcher.BeginInvoke, so the flags it sets change only when
 * that action runs.
 */
namespace Main.View.Video
{
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using Main.View.Music;
    using Main.ImplViewHandle;
    using Com.Milefen.Common.Model;
    using static Com.Milefen.Common.Const;

    /**
     * @class VideoPage
     * @description 显示视频窗口
     **/
    public partial class VideoPage : UserControl
    {
        //锁
        static Object _lock = new Object();
        /// <summary>
        /// SetDispatcherTimer replaces this timer on every PlayVideo, and only the replacement has
        /// SetVideoElementMessage attached to Tick. This first instance therefore makes no page
        /// updates if it is started before any video is played.
        /// </summary>
        public DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Holds the last slider value, in seconds, as a TimeSpan. It is set on every slider
        /// change, including changes made by the tick, and it is applied to both players when the
        /// mouse is released on the slider.
        /// </summary>
        private static TimeSpan timeSpan = TimeSpan.Zero;
        /// <summary>
        /// Holds the element position, in seconds, stored at the end of each tick. VideoPlayState
        /// runs before this value is refreshed, so it compares the current position with the one
        /// from the previous tick.
        /// </summary>
        private static double mediaPosition = 0;
        //原始视频页面单例
        private static VideoPage instance;
        

        //视频全屏播放页面
        private VideoFullScreen videoFullScreen;

        //主页面视图处理类
        private MainViewHandle mainViewHandle;

        /// <summary>
        /// Alternates while the video is paused. The play-then-pause nudge in VideoPlayState
        /// therefore happens at most on every other tick, and only after the position has moved
        /// since the previous tick.
        /// </summary>
        public static bool ISPlayVideo = true;
        //播放暂停标志
        public static bool VideoISPause = false;
        //静音播放
        public static bool VideoIsMuted = false;
        //根据单击播放进入全屏
        private static Boolean isDoubleClickEnabled = true;

        //音乐页面单例
        private MusicPage musicPage = MusicPage.GetInstance();
        //视频播放信息结构体
        private static SongInfo videoInfo;

        //构造函数
        private VideoPage()
        {
            InitializeComponent();
            mainViewHandle = MainViewHandle.GetInstance();
            //全屏播放页面控件
            videoFullScreen = VideoFullScreen.GetInstance();
        }

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists. The
        /// inner test stops two threads that both saw null from each building a page.
        /// </summary>
        public static VideoPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new VideoPage();
                    }
                }             
            }
            return instance;
        }

        //定时器初始化
        private void SetDispatcherTimer()
        {
            // A fresh timer is built each time, so the Tick handler is attached once per timer.
            // PlayVideo stops the previous timer before calling this; otherwise the old timer
            // would keep ticking with its own handler.
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);   //每1000毫秒即1秒钟触发一次
            dispatcherTimer.Tick += new EventHandler(SetVideoElementMessage);//SetVideoElementMessage是响应函数
        }

        //视频加载成功后
        private void VideoElement_MediaOpened(object sender,RoutedEventArgs e)
        {
            //设置视频元素有效
            if (videoElement.NaturalDuration.HasTimeSpan)
            {
                //设置进度条最小值
                sliderVideoMedia.Minimum = 0;
                //设置进度条最大值
                sliderVideoMedia.Maximum = videoElement.NaturalDuration.TimeSpan.TotalSeconds;

                //修改全屏播放进度条最大值
                if (videoElement.NaturalDuration.HasTimeSpan)
                {
                    // The full-screen slider spans the primary screen width minus 10
                    // device-independent units. Its range is the same range in seconds as the page
                    // slider, so a 90.5-second video gives both a Maximum of 90.5.
                    videoFullScreen.sliderFullScreenMedia.Width = SystemParameters.PrimaryScreenWidth-10;
                    videoFullScreen.sliderFullScreenMedia.Minimum = 0;
                    videoFullScreen.sliderFullScreenMedia.Maximum = videoElement.NaturalDuration.TimeSpan.TotalSeconds;
                }
            }
        }

        //改变进度条的值
        private void VideoMediaSlider_ValueChanged(object sender,
                                              RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider values are seconds, so 75.5 becomes 1 minute 15.5 seconds. The value is only
            // stored here and takes effect on mouse-up.
            timeSpan = TimeSpan.FromSeconds(e.NewValue);
        }

        //获取slider滑块值
        private void VideoMediaSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            
            //设置视频从当前播放位置开始
            videoElement.Position = timeSpan;
            // Seeking both players to the same point keeps the full-screen player in step with the
            // page.
            videoFullScreen.fullScreenMediaElement.Position = timeSpan;
   
            //设置进度条开始启动计时器
            dispatcherTimer.Start();
            videoFullScreen.dispatcherFullScreenTimer.Start();
        }

        //每秒执行的计时函数
        private void SetVideoElementMessage(object sender, EventArgs e)
        {
                // NaturalDuration has no TimeSpan until the media has opened, so ticks before then
                // do nothing.
                if (videoElement.NaturalDuration.HasTimeSpan)
                {
                    //获取视频元素并设置进度条属性
                    sliderVideoMedia.Minimum = 0;
                    sliderVideoMedia.Maximum = videoElement.NaturalDuration.TimeSpan.TotalSeconds;
                    //允许双击播放后全屏
                    isDoubleClickEnabled = true;
                    // Order matters here. VideoPlayState compares against mediaPosition before it
                    // is updated below, and it may unmute the element; the mute check that follows
                    // mutes it again when the page is set to muted.
                    VideoPlayState();
                    IsBuffering();
                    if (VideoIsMuted)
                    {
                    videoElement.IsMuted = true;
                    }
                    // This is updated after VideoPlayState so that the next tick can tell whether
                    // playback advanced.
                    mediaPosition = videoElement.Position.TotalSeconds;
                    VideoSliderState();
            }
        }

        //设置视频页面进度条状态
        private void VideoSliderState()
        {
            if((videoElement.NaturalDuration.HasTimeSpan))
            {
                //判断进度条值与播放进度值相同，则设置为0
                if (sliderVideoMedia.Value == videoElement.NaturalDuration.TimeSpan.TotalSeconds)
                {
                    sliderVideoMedia.Value = 0;
                    videoElement.Stop();
                    videoPlay.Source = new BitmapImage(new Uri("../../Images/media/mu_play.png",UriKind.RelativeOrAbsolute));
                    //修改全屏下进度条的状态
                    videoFullScreen.sliderFullScreenMedia.Value = 0;
                    videoFullScreen.fullScreenMediaElement.Stop();
                    videoFullScreen.videoPlay.Source = new BitmapImage(new Uri("../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
    
                    VideoISPause = true;
          
                    //视频播放完毕，自动退出全屏
                    videoFullScreen.ExitScreen();
                }
                else
                {
                    // Setting the slider raises VideoMediaSlider_ValueChanged, so timeSpan follows
                    // playback as well.
                    sliderVideoMedia.Value = videoElement.Position.TotalSeconds;
                }
            }
        }

        //读取视频buffer状态，显示视频加载动画
        private void IsBuffering()
        {
            //判断视频是否加载完成
            if (videoElement.IsBuffering)
            {
                videoLoadingGrid.Visibility = Visibility.Visible;
            }
            else
            {
                videoLoadingGrid.Visibility = Visibility.Collapsed;
            }
        }

        //视频从静音播放开始播放的判断
        private void VideoPlayState()
        {
            //判断当前视频播放状态
            if (VideoISPause)
            {
                //视频静音播放
                videoElement.IsMuted = true;
                // While paused, a position change since the last tick makes the element play for
                // about 100 ms, pause again and unmute. For example, a slider seek from 10 to 30
                // seconds does this. ISPlayVideo limits the nudge to every other tick.
                if (mediaPosition != videoElement.Position.TotalSeconds && !ISPlayVideo)
                {
                    Thread.Sleep(100);
                    videoElement.Play();
                    Thread.Sleep(100);
                    videoElement.Pause();
                    videoElement.IsMuted = false;

                    ISPlayVideo = true;
                }
                else
                {
                    ISPlayVideo = false;
                }
            }
                //当前播放状态为非暂停播放，则使video从静音播放时开始播放
            else
            {
                // While playing, a position unchanged since the last tick causes a pause and a
                // play with 50 ms waits around them. For example, mediaPosition 42.0 with Position
                // still at 42.0 triggers it.
                if (mediaPosition == videoElement.Position.TotalSeconds)
                {
                    Thread.Sleep(50);
                    videoElement.Pause();
                    Thread.Sleep(50);
                    videoElement.Play();
                }

                // The element is unmuted on every playing tick. The VideoIsMuted check in
                // SetVideoElementMessage runs afterwards and mutes it again when needed.
                videoElement.IsMuted = false;
            }
        }

        /*
         *  视频播放函数
         *  @param songInfo 视频播放信息
         *  @return NULL 无返回值
         */
        public void PlayVideo(SongInfo songInfo)
        {
            // 两个播放器同一来源，进度计时器换新后启动
            videoInfo = songInfo;
            videoElement.Source = new Uri(songInfo.SongPath, UriKind.RelativeOrAbsolute);
            videoFullScreen.fullScreenMediaElement.Source = videoElement.Source;
            // 隐藏的全屏播放器静音，显示时SetPlayInfo再按页面设定（同ExitScreen）
            videoFullScreen.fullScreenMediaElement.IsMuted = true;
            VideoFullScreen.IsMuted = true;
            // The old timer is stopped before SetDispatcherTimer replaces it, so only one tick
            // handler runs. The full-screen timer is rebuilt in the same way.
            dispatcherTimer.Stop();
            SetDispatcherTimer();
            dispatcherTimer.Start();
            videoFullScreen.dispatcherFullScreenTimer.Stop();
            videoFullScreen.SetFullScreenDispatcherTimer();
            videoFullScreen.dispatcherFullScreenTimer.Start();
            // Marks a video as open and hands its info to the main view handler before VideoPlay
            // queues playback.
            MainViewHandle.VideoISOpen = true;
            mainViewHandle.SetVideoInfo(songInfo);
            VideoPlay();
        }   

        /*
         *  视频播放暂停函数
         *  @param NULL
         *  @return NULL 无返回值
         */
        private void playVideo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (VideoISPause)
            {
                VideoPlay();
            }
            else
            {
                VideoPause();
            }

            //设置为不可双击全屏
            isDoubleClickEnabled = false;
        }

        /*
         *  视频回退函数，回退到视频开始
         *  @param NULL
         *  @return NULL 无返回值
         */
        private void backVideo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stop rewinds to the start, so Play restarts from 0. Unlike VideoBack, this restarts
            // only the page player.
            videoElement.Stop();
            videoElement.Play();
            // Clearing isDoubleClickEnabled stops a double click on this button from also opening
            // full screen.
            isDoubleClickEnabled = false;
        }

        /*
         *  视频快进函数，重新开始播放视频
         *  @param NULL
         *  @return NULL 无返回值
         */
        private void nextVideo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Does the same restart as the back button, and the full-screen player is not touched.
            videoElement.Stop();
            videoElement.Play();
            isDoubleClickEnabled = false;
        }

        //视频音量控制函数
        private void imgVideoVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mutes or unmutes only the page player and swaps the icon. VideoIsMuted is the value
            // each tick reapplies.
            if (!VideoIsMuted)
            {
                this.imgVideoVolume.Source = new BitmapImage(new Uri("../../Images/media/zenvobex_slience.png", UriKind.RelativeOrAbsolute));
                videoElement.IsMuted = true;
                VideoIsMuted = true;
            }
            else
            {
                this.imgVideoVolume.Source = new BitmapImage(new Uri("../../Images/media/zenvobex_volume.png", UriKind.RelativeOrAbsolute));
                videoElement.IsMuted = false;
                VideoIsMuted = false;
            }

            //设置为不可双击全屏
            isDoubleClickEnabled = false;
        }

        //点击全屏按钮
        private void fullScreen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //视频播放页面打开全屏
            PlayFullScreen();
        }

        //双击视频播放页面，打开视频全屏控件
        private void VideoPage_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Button handlers clear this flag, so a double click whose clicks landed on a button
            // does not open full screen. The flag is re-enabled here and on every tick.
            if (isDoubleClickEnabled)
            {
                PlayFullScreen();
            }
            isDoubleClickEnabled = true;
        }

        /*
         *  视频跳转播放控件
         *  @param NULL
         *  @return NULL 无返回值
         */
        public void VideoPlay()
        {
            // The work is an Action handed to Patcher.BeginInvoke, so VideoISPause becomes false
            // only when that action runs.
            Patcher.BeginInvoke(new Action(() =>
            {
                //  视频播放
                MainView view = MainView.GetInstance();
                videoElement.Visibility = Visibility.Visible;
                videoPlay.Source = new BitmapImage(new Uri("../../Images/media/zenvobex_start.png", UriKind.RelativeOrAbsolute));
                videoElement.Play();
                //修改全屏进度条的状态
                videoFullScreen.videoPlay.Source = new BitmapImage(new Uri("../../Images/media/zenvobex_start.png", UriKind.RelativeOrAbsolute));
                videoFullScreen.fullScreenMediaElement.Play();

                VideoISPause = false;
                // When the music page is open, its player is paused and its icon reset, so music
                // and video do not play together.
                if(MainViewHandle.ISMusicOpen)
                {
                    //暂停MV播放
                musicPage.mediaElement.Pause();
                MainViewHandle.PlayOrSuspend = false;
                musicPage.mediaPlay.Source = new BitmapImage(new Uri("../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
                }
                    mainViewHandle.ShowVideoPage();

            }));
        }

        /*
         *  视频暂停控件
         *  @param NULL
         *  @return NULL 无返回值
         */
        public void VideoPause()
        {
            // Pauses both players and resets both play icons. VideoISPause becomes true when the
            // queued action runs.
            Patcher.BeginInvoke(new Action(() =>
            {
                //视频暂停
                MainView view = MainView.GetInstance();
                videoPlay.Source = new BitmapImage(new Uri("../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
                videoElement.Pause();
                //修改全屏进度条的状态
                videoFullScreen.videoPlay.Source = new BitmapImage(new Uri("../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
                videoFullScreen.fullScreenMediaElement.Pause();

                VideoISPause = true;
                
            }));
        }

        /*
         *  视频回退控件，回退到视频开始
         *  @param NULL
         *  @return NULL 无返回值
         */
        public void VideoBack()
        {
            // Restarts both players from the beginning; VideoNext does the same.
            videoElement.Stop();
            videoElement.Play();
            videoFullScreen.fullScreenMediaElement.Stop();
            videoFullScreen.fullScreenMediaElement.Play();
        }

        /*
         *  视频快进控件，重新开始播放视频
         *  @param NULL
         *  @return NULL 无返回值
         */
        public void VideoNext()
        {
            videoElement.Stop();
            videoElement.Play();
            videoFullScreen.fullScreenMediaElement.Stop();
            videoFullScreen.fullScreenMediaElement.Play();
        }

        /*
         *  视频停止控件
         *  @param NULL
         *  @return NULL 无返回值
         */
        public void VideoStop()
        {
            // Runs directly rather than through Patcher. It hides the page element, stops both
            // players, sets both sliders to zero and marks the page paused.
            Thread.Sleep(100);
            videoElement.Visibility = Visibility.Collapsed;
            videoElement.Stop();
            videoFullScreen.fullScreenMediaElement.Stop();

            //设置进度条状态
            sliderVideoMedia.Value = 0;
            videoPlay.Source = new BitmapImage(new Uri("../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
            //修改全屏进度条的状态
            videoFullScreen.sliderFullScreenMedia.Value = 0;
            videoFullScreen.videoPlay.Source = new BitmapImage(new Uri("../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
            VideoISPause = true;
        }

        //全屏播放页面打开
        public void PlayFullScreen()
        {
            // The full-screen page gets the current video info and position. The page player is
            // muted and VideoIsMuted is set, so later ticks keep it muted while the full-screen
            // player plays.
            Patcher.BeginInvoke(new Action(() =>
            {
                //打开全屏播放页面
                videoFullScreen.SetPlayInfo(videoInfo, videoElement.Position);
                //设置成全屏状态
                MainViewHandle.ISOpenFullScreen = true;

                //设置播放器为静音
                videoElement.IsMuted = true;
                VideoIsMuted = true;
            }));
        }

        //视频页面退出全屏播放
        public void ExitFullScreen()
        {
            Patcher.BeginInvoke(new Action(() =>
            {
                videoFullScreen.ExitScreen();
            }));
        }

        //隐藏视频显示控件
        private void videoUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainView view = MainView.GetInstance();
            VideoPause();

            //改变状态，视频控件下拉
            MainViewHandle.ISShowVideo = true;

            //设置为不可双击全屏
            isDoubleClickEnabled = false;
        }

        //视频全屏播放隐藏和暂停播放
        public void ExitFullScreenAndPause()
        {
            // Full screen is exited directly, while the pause is queued through VideoPause.
            videoFullScreen.ExitScreen();
            VideoPause();
        }

        private void videoClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closing is left entirely to the main view handler.
            mainViewHandle.ExitVideo();
        }
    }
}
