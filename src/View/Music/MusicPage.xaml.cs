/*
 * Plays one song at a time in a WPF MediaElement, shows its cover, title and artist, and keeps a
 * progress slider in step with playback. PlayMusic queues its work through
 * Const.Patcher.BeginInvoke, resets the controls and the shared flags on MainViewHandle, and
 * either starts the media or moves on through PlayNext when the song cannot be opened. A
 * two-second DispatcherTimer drives SetDisplayMessage, which moves the slider and detects the end
 * of the song. At the end, SetMusicState picks random, circulate, repeat-one or stop. On every
 * tick, SetMusicPlayState also pushes the element toward the PlayOrSuspend flag. State is shared
 * through static fields here and on MainViewHandle, and the page exists once through GetInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using System.IO;
using Application = System.Windows.Application;
using System.Windows.Media.Effects;
using System.Drawing;


namespace Main.View.Music
{
    /// <summary>
    /// MusicPage.xaml 的交互逻辑
    /// </summary>
    public partial class MusicPage : UserControl
    {
        /// <summary>
        /// Cached handle to the MainViewHandle singleton; the button handlers and end-of-song rules
        /// delegate their work to it.
        /// </summary>
        private Main.ImplViewHandle.MainViewHandle mainViewHandle;
        /// <summary>
        /// Replaced by a new object in SetMusicDispatcherTimer on every PlayMusic, so a reference
        /// to this timer taken earlier may end up pointing at a stopped timer.
        /// </summary>
        public DispatcherTimer timer = new DispatcherTimer();

        private static bool ISPlay = true;
        private static bool ISChangeSlider = false;
        private static string mediaPath = string.Empty;
        /// <summary>
        /// Seek target in the slider's seconds. MediaSlider_ValueChanged writes it and
        /// MediaSlider_PreviewMouseUp applies it to the element.
        /// </summary>
        private static TimeSpan timeSpan = TimeSpan.Zero;
        private static bool ISSound = true;
        /// <summary>
        /// Read only in SetDisplayMessage, where it must be true before a voice-command replay is
        /// carried out.
        /// </summary>
        public static bool isFirstPlayMusic = false;
        /// <summary>
        /// Playback position in seconds seen on the previous tick. Comparing against it tells
        /// whether the media actually moved in the last two seconds.
        /// </summary>
        private static double mediaPosition = 0;
        /// <summary>
        /// Flips between true and false in SetMusicPlayState while paused, so the play-then-pause
        /// nudge runs at most on every other tick.
        /// </summary>
        private static bool ISPlayMedia = true;

        /// <summary>
        /// Private so that the only way to get the page is GetInstance.
        /// </summary>
        private MusicPage()
        {
            InitializeComponent();
            mainViewHandle = Main.ImplViewHandle.MainViewHandle.GetInstance();
        }
        private static readonly object _lock = new object();
        private static MusicPage instance = null;

        /// <summary>
        /// Double-checked locking: the unlocked null test avoids taking the lock once the page
        /// exists, and the second test inside the lock stops two threads from both creating it.
        /// </summary>
        public static MusicPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new MusicPage();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 设置倒计时器
        /// </summary>
        private void SetMusicDispatcherTimer()
        {
            // Each call stops the old timer and replaces the field with a new one that ticks every
            // two seconds, so only one tick handler runs per interval.
            timer.Stop();
            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 2);
            timer.Tick += new EventHandler(SetDisplayMessage);
        }



        #region 播放音乐
        /// <summary>
        /// 播放音乐
        /// </summary>
        public void PlayMusic(SongInfo songInfo, Boolean isClick)
        {

            // The body runs later on the dispatcher, so PlayMusic returns before anything changes.
            // Any exception inside is logged rather than reaching the caller.
            Com.Milefen.Common.Const.Patcher.BeginInvoke(new Action(
                () =>
                {
                    MainView mainView = MainView.GetInstance();
                    Com.Milefen.Main.ImplViewHandle.EngineView engineView = Com.Milefen.Main.ImplViewHandle.EngineView.GetInstance();
                    try
                    {
                        Boolean ISMusicEnd = false;


                        // Cleared before the new source is set so the previous song's position is
                        // not shown while the next one loads.
                        sliderMedia.Value = 0;
                        SetMusicDispatcherTimer();
                        this.mediaPlay.Source = new BitmapImage(new Uri(@"../../Images/media/zenvobex_start.png", UriKind.RelativeOrAbsolute));
                        // PlayOrSuspend true means playing. SetMusicPlayState reads it on every
                        // tick to decide between muting or pausing and resuming.
                        Main.ImplViewHandle.MainViewHandle.PlayOrSuspend = true;
                        Main.ImplViewHandle.MainViewHandle.ISShowMusic = false;
                        SetMusicPageInfo(songInfo);
                        imgVolume.Source = new BitmapImage(new Uri(@"../../Images/media/zenvobex_volume.png", UriKind.RelativeOrAbsolute));
                        // Each new song starts unmuted, with VolumISOpen set to match, whatever
                        // the mute state was for the previous one.
                        mediaElement.IsMuted = false;
                        Main.ImplViewHandle.MainViewHandle.VolumISOpen = true;
                        if ((songInfo.MusicType == MusicType.GENERAL && File.Exists(songInfo.SongPath)) || songInfo.MusicType == 1 || songInfo.SongPath.Contains("//"))
                        {
                            mediaElement.Source = new Uri(songInfo.SongPath);
                            mediaElement.Play();
                        }
                        else
                        {
                            // Nothing is loaded here. The icon shows the paused state, and
                            // ISMusicEnd makes the method call PlayNext at the end instead of
                            // waiting for a tick.
                            this.mediaPlay.Source = new BitmapImage(new Uri(@"../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
                            ISMusicEnd = true;
                        }
                        // Started even when nothing was loaded. The tick does no work until the
                        // element reports a NaturalDuration.
                        timer.Start();
                        Main.ImplViewHandle.MainViewHandle.ISMusicOpen = true;
                        // 音乐（语音、下一首、列表点击）开始时暂停正在放的视频，两者不同时发声
                        Main.ImplViewHandle.MainViewHandle.GetInstance().ChangeVideoUI();


                        // A spoken tip is given only for non-click starts with tips enabled. An
                        // unplayable song, or one with an empty Title, is announced with the
                        // generic word instead of a title.
                        if (Main.ImplViewHandle.MainViewHandle.ISPlayMusicTip && !isClick)
                        {
                            if (ISMusicEnd)
                            {
                                engineView.PlayTip(string.Format("正在为您播放{0}", "歌曲"), ChatType.EngineTip, true, ChatShowType.EngineCover, true, true);
                            }
                            else
                            {
                                engineView.PlayTip(string.Format("正在为您播放{0}", songInfo.Title == "" ? "歌曲" : songInfo.Title), ChatType.EngineTip, true, ChatShowType.EngineCover, true, true);
                            }
                        }
                        // Set back to true after every call, so a caller that clears it suppresses
                        // the tip for just one song.
                        Main.ImplViewHandle.MainViewHandle.ISPlayMusicTip = true;
                        // Clearing this cancels any pending voice-command replay that
                        // SetDisplayMessage would otherwise perform.
                        Main.ImplViewHandle.MainViewHandle.ISChangePlayImg = false;
                        if (!isClick)
                        {
                            engineView.PlayTip("", ChatType.MusicMessage, false, ChatShowType.CommandMessage, false, false); 
                        }
                        if (ISMusicEnd)
                        {
                            // Runs after the tips and flags are set, so an unplayable entry is
                            // announced and then handed to PlayNext.
                            mainViewHandle.PlayNext();
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        Log.Error("MainView|PlayMusic|Error: " + ex.Message);
                    }
                    return;
                }));

        }

        /// <summary>
        /// Uses the first image in BImgList as the cover, or the bundled default when the list is
        /// null or empty. A title over 8 characters is cut to its first 8 plus "......", so a
        /// 10-character title shows 8 characters and the dots.
        /// </summary>
        private void SetMusicPageInfo(SongInfo songInfo)
        {
            if (songInfo.BImgList == null || songInfo.BImgList.Count < 1)
            {
                this.imagePhoto.Source = new BitmapImage(new Uri(@"..\..\Images\media\musicDefaulPhoto.jpg", UriKind.RelativeOrAbsolute));
            }
            else
            {
                this.imagePhoto.Source = ReturnImg(songInfo.BImgList[0]);
            }
            string strsongName = songInfo.Title;
            if (strsongName.Length > 8)
            {
                strsongName = strsongName.Substring(0, 8);
                strsongName += "......";
            }
            this.songNameTextBlock.Text = strsongName;
            this.singerNameTextBlock.Text = songInfo.Artist;
        }

        /// <summary>
        /// Converts a System.Drawing image to a WPF BitmapImage by saving it as BMP into a memory
        /// stream and using that stream as StreamSource between BeginInit and EndInit.
        /// </summary>
        BitmapImage ReturnImg(System.Drawing.Image imgWinForms)
        {
            BitmapImage returnImage = new BitmapImage();
            double dtHW = (double)imgWinForms.Height / (double)imgWinForms.Width;
            returnImage.BeginInit();
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            imgWinForms.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            // The save leaves the stream at its end; rewinding to 0 lets the decoder read the
            // image from its first byte.
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            returnImage.StreamSource = ms;
            returnImage.EndInit();
            return returnImage;
        }


        //播放界面打开时后执行
        public void Element_MediaOpened(object sender, RoutedEventArgs e)
        {
            //设置当前音乐播放进度条的最小值
            this.sliderMedia.Minimum = 0;
            //设置当前音乐播放进度条的最大值
            this.sliderMedia.Maximum = this.mediaElement.NaturalDuration.TimeSpan.TotalSeconds;
            TimeSpan ts = this.mediaElement.NaturalDuration.TimeSpan;
        }

        //当音乐的当前播放进度条的值改变时执行
        private void MediaSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            //根据滑块的当前值创建一个时间间隔
            timeSpan = TimeSpan.FromSeconds(e.NewValue);
        }


        /// <summary>
        /// Seeking happens only on release. Between drags, ValueChanged also fires when the tick
        /// sets Value, so timeSpan simply tracks playback.
        /// </summary>
        private void MediaSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            //当进度条的值改变时重置MediaElement的Position属性    
            this.mediaElement.Position = timeSpan;
        }

        /// <summary>
        /// Tick handler. It does nothing until the element knows the duration, then it updates the
        /// slider and runs the end-of-song, pause/play, buffering, mute and voice-replay checks in
        /// that order.
        /// </summary>
        private void SetDisplayMessage(object sender, EventArgs e)
        {
            //时间长度型结构TimeSpan标识时间间隔。
            if (mediaElement.NaturalDuration.HasTimeSpan)
            {
                sliderMedia.Minimum = 0;
                //设置滑动条最大值为歌曲长度
                sliderMedia.Maximum = this.mediaElement.NaturalDuration.TimeSpan.TotalSeconds;
                //获得MediaElement当前播放的位置
                TimeSpan ts = this.mediaElement.Position;
                //获得MediaElement总时间
                TimeSpan ts1 = this.mediaElement.NaturalDuration.TimeSpan;
                //改变当前播放时间滑动条的值
                sliderMedia.Value = this.mediaElement.Position.TotalSeconds;
                //歌曲播放完毕进行的操作
                if (this.mediaElement.Position.TotalSeconds == this.mediaElement.NaturalDuration.TimeSpan.TotalSeconds)
                {
                    // Reached only when Position equals the full duration at the moment of a tick.
                    SetMusicState();
                }
                // Runs before mediaPosition is updated below, so it compares against the position
                // from the previous tick.
                SetMusicPlayState();
                //显示缓冲进度条
                if (this.mediaElement.IsBuffering)
                {
                    buffGrid.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    buffGrid.Visibility = System.Windows.Visibility.Collapsed;
                }
                // Mute is reapplied on every tick because PlayMusic and SetMusicPlayState both
                // turn it off.
                if (!Main.ImplViewHandle.MainViewHandle.VolumISOpen)
                {
                    mediaElement.IsMuted = true;
                }
                //语音命令重新播放
                if (Main.ImplViewHandle.MainViewHandle.ISChangePlayImg && Main.ImplViewHandle.MainViewHandle.PlayOrSuspend == false && isFirstPlayMusic == true)
                {
                    // A voice command asked for playback while paused. The replay goes ahead only
                    // if the position moved since the last tick, and it then restores the icon,
                    // plays, and clears both flags.
                    if (mediaPosition != this.mediaElement.Position.TotalSeconds)
                    {
                        this.mediaPlay.Source = new BitmapImage(new Uri(@"../../Images/media/zenvobex_start.png", UriKind.RelativeOrAbsolute));
                        this.mediaElement.Play();
                        Main.ImplViewHandle.MainViewHandle.PlayOrSuspend = true;
                        Main.ImplViewHandle.MainViewHandle.ISChangePlayImg = false;
                    }
                }
                // Stored for the next tick's comparisons here and in SetMusicPlayState.
                mediaPosition = this.mediaElement.Position.TotalSeconds;
            }
        }
        /// <summary>
        /// When paused, it mutes the element, and when ISPlayMedia allows, a still-moving position
        /// is met with a short play-then-pause before unmuting. When playing, a position unchanged
        /// since the last tick with music open leads to a pause-then-play to restart it. The sleeps
        /// run on the dispatcher thread that raises the tick.
        /// </summary>
        private void SetMusicPlayState()
        {
            if (!Main.ImplViewHandle.MainViewHandle.PlayOrSuspend)
            {
                mediaElement.IsMuted = true;
                // Trace while paused and moving: the first tick sees ISPlayMedia true and only
                // sets it false; the next moving tick nudges and sets it back to true.
                if (mediaPosition != this.mediaElement.Position.TotalSeconds && !ISPlayMedia)
                {
                    Thread.Sleep(100);
                    mediaElement.Play();
                    Thread.Sleep(100);
                    mediaElement.Pause();
                    mediaElement.IsMuted = false;
                    ISPlayMedia = true;


                }
                else
                {
                    ISPlayMedia = false;
                }
            }
            else
            {
                if (mediaPosition == this.mediaElement.Position.TotalSeconds && Main.ImplViewHandle.MainViewHandle.ISMusicOpen == true)
                {
                    Thread.Sleep(50);
                    mediaElement.Pause();
                    Thread.Sleep(50);
                    mediaElement.Play();
                }
                mediaElement.IsMuted = false;
            }
        }

        /// <summary>
        /// 设置歌曲播放规则
        /// </summary>
        private void SetMusicState()
        {
            MainView mainView = MainView.GetInstance();
            // Random takes precedence over circulate, which takes precedence over repeat-one. With
            // none set, playback stops.
            if (Main.ImplViewHandle.MainViewHandle.ISRandomPlay)
            {
                mainViewHandle.RandomPlayMusicList();
            }
            else if (Main.ImplViewHandle.MainViewHandle.ISCirculatePlay)
            {

                mainViewHandle.CirculatePlayMusicList();
            }
            else if (Main.ImplViewHandle.MainViewHandle.ISPlayOnly)
            {
                // Reassigning Source from its own string reloads the same song from the start
                // before Play.
                mediaElement.Source = new Uri(mediaElement.Source.ToString());
                mediaElement.Play();
            }
            else
            {

                mediaPlay.Source = new BitmapImage(new Uri(@"../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
                // Keeps the finished song's source on mainViewHandle, marks the state as paused,
                // and stops the timer. Ticks then stay off until PlayMusic builds a new timer.
                mainViewHandle.mediaElementSource = new Uri(mediaElement.Source.ToString());
                Main.ImplViewHandle.MainViewHandle.PlayOrSuspend = false;
                sliderMedia.Value = 0;
                timer.Stop();
            }
        }
        #endregion


        //随机播放
        private void imageRandom_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // These click handlers do no work themselves; each forwards to mainViewHandle, apart
            // from the list toggle, which only sets ISShowMusic.
            mainViewHandle.ChangeRandomImage();
        }
        //循环播放
        private void imageCirculate_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainViewHandle.ChangeCirculateImage();
        }
        //上一曲
        private void back_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainViewHandle.PlayBack();
        }
        //播放下一首
        private void next_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainViewHandle.PlayNext();
        }
        //播放或者暂停
        private void play_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainViewHandle.ChangePlayOrSuspendImage();
        }
        //是否静音
        private void imgVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainViewHandle.ChangeVolumImage();
        }
        //显示列表
        private void musicUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Main.ImplViewHandle.MainViewHandle.ISShowMusic = true;
        }
        //关闭音乐播放
        private void musicClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainViewHandle.ExitMusic();
        }



        /// <summary>
        /// Each selected item must be a ListBoxItem whose Tag holds at least 4 '|'-separated
        /// fields: field 0 is the title, field 1 the artist, the second-to-last the path and the
        /// last a number. For example, "A|B|C|D:\x.mp3|3" gives Title A, Artist B and path
        /// D:\x.mp3. With several items selected, the last one wins.
        /// </summary>
        private void ListBoxMusic_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SongInfo selectItemMusicInfo = new SongInfo();
            foreach (var item in musicListBox.SelectedItems)
            {

                string musicMes = (item as ListBoxItem).Tag as string;

                if (!string.IsNullOrEmpty(musicMes))
                {
                    string[] strArr = musicMes.Split('|');
                    List<string> strList = strArr.ToList();
                    if (strList.Count >= 4)
                    {
                        selectItemMusicInfo.Title = strArr[0];
                        string strAlbe = string.Empty;
                        for (int i = 1; i <= strList.Count - 3; i++)
                        {
                            strAlbe += strList[i];
                        }
                        selectItemMusicInfo.Artist = strArr[1];
                        selectItemMusicInfo.SongPath = strArr[strList.Count - 2];
                        string strNumSelct = strArr[strList.Count - 1];
                    }

                }
            }

            // Selection changes caused by a deletion are not played. The flag is cleared
            // afterwards either way, so it only covers one change.
            if (!Main.ImplViewHandle.MainViewHandle.ISDleteSong)
            {
                int intCount = Main.ImplViewHandle.MainViewHandle.songInfoList.Count;
                for (int i = 0; i < intCount; i++)
                {
                    // Matching is by path only. If several list entries share the path, PlayMusic
                    // is queued for each, and songNum ends at the last match.
                    if (Main.ImplViewHandle.MainViewHandle.songInfoList[i].SongPath == selectItemMusicInfo.SongPath)
                    {
                        if ((selectItemMusicInfo.MusicType == MusicType.GENERAL && File.Exists(selectItemMusicInfo.SongPath)) || selectItemMusicInfo.MusicType == 1 || selectItemMusicInfo.SongPath.Contains("//"))
                        {
                            Main.ImplViewHandle.MainViewHandle.songNum = i;
                            // The tag carries no images, so the cover list is copied from the
                            // matching list entry.
                            selectItemMusicInfo.BImgList = Main.ImplViewHandle.MainViewHandle.songInfoList[i].BImgList;
                            // Passing true marks this as a click, which skips the spoken tip and
                            // the command message.
                            PlayMusic(selectItemMusicInfo, true);
                        }
                    }
                }
            }
            Main.ImplViewHandle.MainViewHandle.ISDleteSong = false;
        }
    }
}
