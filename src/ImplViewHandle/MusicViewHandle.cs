/*
 * Runs the music window of a WPF app as a lazily created singleton. It plays local, web and custom
 * ringtone ("彩铃") lists through one MediaElement kept at index 0 of musicPlayGrid, and it keeps
 * playback state in static fields. It also drives a ringtone-setting flow against IDiyRingService.
 * Most UI work is queued onto the window's thread with Dispatcher.BeginInvoke, and folder scans
 * read their files on a background thread before saving them through MusicInfoManager.
 * musicListType decides which song list, which row container and which current-song field every
 * play, next and previous step uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Com.Milefen.Common;
using System.IO;
using Com.Milefen.Service.Interface;
using Com.Milefen.Service.Impl;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Com.Milefen.Common.Model.DiyRing;
using Main.View.Alert;
using Main.View.Music;
using System.Windows.Media;
using Com.Milefen.Common.Model;
using Com.Milefen.ViewHandle;
using Com.Milefen.Main.ImplViewHandle;
using Shell32;
using System.Web;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.Model;

namespace Main.ImplViewHandle
{
    /// <summary>
    /// 音乐对象操作类
    /// </summary>
    public class MusicViewHandle : IMusicView
    {
        //音乐搜索接口
        IDiyRingService iDiyRingService = DiyRingService.GetInstance();

        //引擎窗体操作接口
        private IEngineView engineView;

        //音乐主窗体
        private Music musicWindow;

        //定时器动态滑动进度条
        DispatcherTimer sliderTimer = new DispatcherTimer();

        //首次定时器隐藏音乐时鼠标移动 
        DispatcherTimer firstTimerByHiddenMusic = new DispatcherTimer();

        //第二次定时器隐藏音乐时鼠标移动
        DispatcherTimer secondTimerByHiddenMusic = new DispatcherTimer();

        //当前鼠标位置x
        int x;

        //当前鼠标位置y
        int y;

        //鼠标移动开始时间
        DateTime startByHiddenMusic;

        //音乐列表(本地和网络的列表) 
        public static bool isPlayMusic = false;

        /// <summary>
        /// Static, so it is shared by every user of this class. Each row in localMusicList holds a
        /// song's Guid in its Tag, and Find on that ID maps the row back to its entry here. Songs
        /// played from the web list are also inserted here (PlayWebMusic), so this list serves both
        /// the Local and the Web list types.
        /// </summary>
        public static List<SongInfo> localSongList = new List<SongInfo>();
        /// <summary>
        /// Starts as an empty SongInfo rather than null. ClearMusicListAndUI sets it to null, and
        /// ShowMusicWindow sets it to the first restored song or null. SetCurrentMusicByPlay and
        /// PlayCurrentDiyRingByVoice both branch on that null.
        /// </summary>
        public static SongInfo currentPlayLocalSong = new SongInfo();

        /// <summary>
        /// Read by PlayWebMusic, which looks up the current web song in it and rebuilds the web
        /// rows from it.
        /// </summary>
        public static List<SongInfo> webSongList = new List<SongInfo>();
        /// <summary>
        /// PlayLocalAndWebMusic compares its Title with the current local song and plays its path
        /// when the local file is missing. PlayWebMusic replaces it with a copy that has a new
        /// Guid.
        /// </summary>
        public static SongInfo currentPlayWebSong = new SongInfo();

        //彩铃搜索人工合成出来的彩铃列表
        public static List<SongInfo> diyRingSongList = new List<SongInfo>();
        /// <summary>
        /// SetDiySongList makes the first search hit current, and SetCurrentPlayDiy moves it one
        /// row at a time. Its ID is what the Diy branch passes to OpenRing.
        /// </summary>
        public static SongInfo currentPlayDiySong = new SongInfo();

        /// <summary>
        /// Local and Web share localMusicList and currentPlayLocalSong, and Diy uses the ringtone
        /// rows. Empty is set by OpenRing while a setting panel is shown, and CheckMusicIsNull then
        /// refuses next and previous.
        /// </summary>
        public static MusicListType musicListType;

        /// <summary>
        /// Stores the local song records. ShowMusicWindow restores them with SelectList, and the
        /// Delete and Insert methods below pass through to it.
        /// </summary>
        MusicInfoManager musicInfoManager = new MusicInfoManager();

        /// <summary>
        /// Accumulator for GetAllDirSongList. SetMusicPlayList resets it before each scan, and
        /// every recursive call appends to this same list, so the whole scan's result ends up here.
        /// </summary>
        public List<SongInfo> musicList = new List<SongInfo>();//歌曲实体列表

        /// <summary>
        /// The ringtone being set. OpenRing picks it from diyRingSongList by ID, and GetOpt,
        /// SetRing and the panel texts read it.
        /// </summary>
        public SongInfo currentRing = new SongInfo();

        /// <summary>
        /// Operator labels built by GetOpt and shown on the company panel by OpenOptRing.
        /// </summary>
        public string optStr = string.Empty;
        /// <summary>
        /// Operator codes built by GetOpt, each followed by "|".
        /// </summary>
        public string opts = string.Empty;

        /// <summary>
        /// True while the current still period has no start time yet; secondTimerByHiddenMusic_Tick
        /// sets and clears it.
        /// </summary>
        public bool isMouseMoved = true;

        //主窗体操作接口
        private MainViewHandle mainViewHandle;

        /// <summary>
        /// 初始化对象
        /// </summary>
        private MusicViewHandle()
        {
            // The three views are fetched when Const.Patcher runs this queued action, not before
            // the constructor returns, so the fields stay null until then.
            Const.Patcher.BeginInvoke(new Action(() =>
                {
                    musicWindow = Music.GetInstance();
                    mainViewHandle = MainViewHandle.GetInstance();
                    engineView = EngineView.GetInstance(); 
                }));
        }

        /// <summary>
        /// 是否已打开过音乐窗体
        /// </summary>
        public static bool isAlreadyOpenMusic = false;

        /// <summary>
        /// Guards instance creation in GetInstance.
        /// </summary>
        static object _lock = new object();
        /// <summary>
        /// 实例化自身对象
        /// </summary>
        private static MusicViewHandle instance;
        /// <summary>
        /// 外部获取自身对象接口
        /// </summary>
        /// <returns></returns>
        public static MusicViewHandle GetInstance()
        {
            // Double-checked: once the instance exists the outer test skips the lock, and the
            // inner test stops a thread that waited on the lock from creating a second instance.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new MusicViewHandle();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 初始化音乐控件内容
        /// </summary>
        public void InitMediaState()
        {
            // Queued on the window's thread. It pauses the player, clears its Source, resets the
            // slider and both time labels, and shows the start icon. PlayOrPause later reads a
            // null Source as "nothing loaded" and picks a song afresh.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // CreateMediaElement inserts the player at Children[0]. If another element
                    // sits there the cast gives null and only the slider, label and icon resets
                    // run.
                    MediaElement me = musicWindow.musicPlayGrid.Children[0] as MediaElement;
                    if (null != me)
                    {
                        me.Pause();
                        me.Source = null;
                    }
                    musicWindow.sliderMedia.Value = 0;
                    musicWindow.txtSongStartTime.Text = "";
                    musicWindow.txtSongEndTime.Text = "";
                    musicWindow.mediaPlay.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/music_start.png", UriKind.RelativeOrAbsolute));
                }));
        }

        /// <summary>
        /// 定时器动态滚动音乐播放进度条
        /// </summary>
        private void SetMusicDispatcherTimer()
        {
            // 先停掉上一首的计时器，只留一个在走
            sliderTimer.Stop();
            // The old timer is stopped and a new one replaces it, so only one Tick handler
            // refreshes the progress. Each call restarts the one-second refresh.
            sliderTimer = new DispatcherTimer();//new一个timer对象，1秒时间间隔执行一次
            sliderTimer.Interval = new TimeSpan(0, 0, 1);
            sliderTimer.Tick += new EventHandler(SetDisplayMessage);
            sliderTimer.Start();//启动定时器
        }

        /// <summary>
        /// Runs on each sliderTimer tick. Until the media has opened, NaturalDuration has no
        /// TimeSpan and nothing is updated. Both labels use the Minutes and Seconds components as
        /// mm:ss; for example a position of 1:05:07 shows as 05:07. The slider takes the position's
        /// TotalSeconds.
        /// </summary>
        private void SetDisplayMessage(object sender, EventArgs e)//动态显示播放进度和时长
        {
            MediaElement media = musicWindow.musicPlayGrid.Children[0] as MediaElement;
            if (null == media)
            {
                return;
            }
            if (media.NaturalDuration.HasTimeSpan)
            {
                TimeSpan resultPosition = media.Position;

                TimeSpan resultNaturalDuration = media.NaturalDuration.TimeSpan;

                string startPosition = string.Format("{0:00}:{1:00}", resultPosition.Minutes, resultPosition.Seconds);

                string endNaturalDuration = string.Format("{0:00}:{1:00}", resultNaturalDuration.Minutes, resultNaturalDuration.Seconds);

                musicWindow.sliderMedia.Value = media.Position.TotalSeconds;
                musicWindow.txtSongStartTime.Text = startPosition;
                musicWindow.txtSongEndTime.Text = endNaturalDuration;
            }
        }

        /// <summary>
        /// 播放器播放下一首
        /// </summary>
        private void SetCurrentPlayLocal(bool isNext, UIElementCollection musicElementUIs, int index)
        {
            // Moves currentPlayLocalSong one row from index, wrapping at both ends. Row order
            // comes from the UI collection, and each row's Tag gives the ID looked up in
            // localSongList. Example: with 3 rows, index 2 going next wraps to localSongList[0],
            // while index 1 takes the ID in row 2's Tag. If no song has that ID, Find returns null
            // and the current song becomes null.
            if (isNext)
            {
                if (index == (musicElementUIs.Count - 1))
                {
                    currentPlayLocalSong = localSongList[0];
                }
                else
                {
                    Grid grid = musicElementUIs[index + 1] as Grid;
                    Guid nextGuid = new Guid(grid.Tag.ToString());
                    currentPlayLocalSong = localSongList.Find(c => c.ID == nextGuid);
                }
            }
            else
            {
                if (index == 0)
                {
                    currentPlayLocalSong = localSongList[localSongList.Count - 1];
                }
                else
                {
                    Grid grid = musicElementUIs[index - 1] as Grid;
                    Guid lastGuid = new Guid(grid.Tag.ToString());
                    currentPlayLocalSong = localSongList.Find(c => c.ID == lastGuid);
                }
            }
        }
        /// <summary>
        /// 播放器播放下一首
        /// </summary>
        private void SetCurrentPlayWeb(bool isNext, UIElementCollection musicElementUIs, int index)
        {
            // Same stepping as SetCurrentPlayLocal, over webSongList and currentPlayWebSong.
            if (isNext)
            {
                if (index == (musicElementUIs.Count - 1))
                {
                    currentPlayWebSong = webSongList[0];
                }
                else
                {
                    Grid grid = musicElementUIs[index + 1] as Grid;
                    Guid nextGuid = new Guid(grid.Tag.ToString());
                    currentPlayWebSong = webSongList.Find(c => c.ID == nextGuid);
                }
            }
            else
            {
                if (index == 0)
                {
                    currentPlayWebSong = webSongList[webSongList.Count - 1];
                }
                else
                {
                    Grid grid = musicElementUIs[index - 1] as Grid;
                    Guid lastGuid = new Guid(grid.Tag.ToString());
                    currentPlayWebSong = webSongList.Find(c => c.ID == lastGuid);
                }
            }
        }
        /// <summary>
        /// 播放器播放下一首
        /// </summary>
        private void SetCurrentPlayDiy(bool isNext, UIElementCollection musicElementUIs, int index)
        {
            // Same stepping as SetCurrentPlayLocal, over diyRingSongList and currentPlayDiySong.
            // Both wrap cases index the list directly.
            if (isNext)
            {
                if (index == (musicElementUIs.Count - 1))
                {
                    currentPlayDiySong = diyRingSongList[0];
                }
                else
                {
                    Grid grid = musicElementUIs[index + 1] as Grid;
                    Guid nextGuid = new Guid(grid.Tag.ToString());
                    currentPlayDiySong = diyRingSongList.Find(c => c.ID == nextGuid);
                }
            }
            else
            {
                if (index == 0)
                {
                    currentPlayDiySong = diyRingSongList[diyRingSongList.Count - 1];
                }
                else
                {
                    Grid grid = musicElementUIs[index - 1] as Grid;
                    Guid lastGuid = new Guid(grid.Tag.ToString());
                    currentPlayDiySong = diyRingSongList.Find(c => c.ID == lastGuid);
                }
            }
        }

        /// <summary>
        /// 上一首
        /// </summary>
        public void PlayBack()
        {
            // InitMediaState queues its reset first, and PlayNextOrLast then queues its own work
            // on the same dispatcher. The reset therefore runs before the previous song's Source
            // is set.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    InitMediaState();
                    PlayNextOrLast(false);
                }));
        }
        /// <summary>
        /// 下一首
        /// </summary>
        public void PlayNext()
        {
            // Forward counterpart of PlayBack, with the same ordering of the reset before the
            // load.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    InitMediaState();
                    PlayNextOrLast(true);
                }));
        }

        /// <summary>
        /// 停止歌曲
        /// </summary>
        public void StopMusic()
        {
            // Stop rewinds the player but keeps its Source, so a later PlayOrPause plays the same
            // song again without reloading it. Only the slider and the start label go back to
            // zero; the end label keeps the song length.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                musicWindow.mediaPlay.ToolTip = "播放";
                musicWindow.mediaPlay.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/music_start.png", UriKind.RelativeOrAbsolute));
                MediaElement me = musicWindow.musicPlayGrid.Children[0] as MediaElement;
                if (null != me)
                {
                    me.Stop();
                }
                sliderTimer.Stop();
                // 停止后再按播放走播放分支，从头播放
                isPlayMusic = false;
                // Uses the same format as SetDisplayMessage and gives "00:00".
                string startPosition = string.Format("{0:00}:{1:00}", 0, 0);
                musicWindow.sliderMedia.Value = 0;
                musicWindow.txtSongStartTime.Text = startPosition;
            }));
        }

        /// <summary>
        /// 播放器播放暂停 
        /// </summary>
        public void PlayOrPause()
        {
            // Toggles on isPlayMusic rather than on the player's own state. Pausing stops the
            // progress timer. Playing with a Source already loaded only flips the icon and the
            // flag. Either way of playing starts a new progress timer and calls Play on the
            // player.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                MediaElement me = musicWindow.musicPlayGrid.Children[0] as MediaElement;
                if (null == me)
                {
                    return;
                }
                if (isPlayMusic)
                {
                    musicWindow.mediaPlay.ToolTip = "播放";
                    musicWindow.mediaPlay.Source =new BitmapImage(new Uri("../../Skin/defaultSkin/Music/music_start.png", UriKind.RelativeOrAbsolute));
                    if (null != me)
                    {
                        me.Pause();
                    }
                    //暂停
                    sliderTimer.Stop();
                    isPlayMusic = false;
                }
                else
                {
                    // A null Source means nothing is loaded, as after InitMediaState.
                    // SetCurrentMusicByPlay then loads the current song for musicListType; only
                    // its local/web path sets isPlayMusic.
                    if (null == me.Source)
                    {
                        SetCurrentMusicByPlay();
                        musicWindow.sliderMedia.Value = 0;
                    }
                    else
                    {
                        musicWindow.mediaPlay.ToolTip = "暂停";
                        musicWindow.mediaPlay.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/music_stop.png", UriKind.RelativeOrAbsolute));
                        isPlayMusic = true;
                    }
                    //开始
                    SetMusicDispatcherTimer();
                    me.Play();
                }
            }));
        }

        /// <summary>
        /// 创建多媒体控件
        /// </summary>
        public void CreateMediaElement()
        {
            // Uses Invoke, not BeginInvoke, so the player exists before the caller goes on. A
            // player is added only when Children[0] is not one, and it goes to index 0, the slot
            // every other method reads. Manual LoadedBehavior leaves Play, Pause and Stop to this
            // class, and the window's MediaOpened and MediaEnded handlers are attached.
            musicWindow.Dispatcher.Invoke(new Action(() =>
            {
                MediaElement me = musicWindow.musicPlayGrid.Children[0] as MediaElement;
                if (null == me)
                {
                    me = new MediaElement();
                    me.Visibility = System.Windows.Visibility.Collapsed;
                    me.Name = "musicMediaElement";
                    me.LoadedBehavior = MediaState.Manual;
                    me.MediaOpened += new System.Windows.RoutedEventHandler(musicWindow.Element_MediaOpened);
                    me.MediaEnded += new System.Windows.RoutedEventHandler(musicWindow.Element_MediaEnded);
                    musicWindow.musicPlayGrid.Children.Insert(0, me);
                }
            }));
        }

        /// <summary>
        /// 删除全部音乐
        /// </summary>
        public void DeleteAll()
        {
            // Removes the stored records only. ClearMusicListAndUI clears the list and the rows
            // itself.
            musicInfoManager.DeleteAll();
        }

        /// <summary>
        /// 根据ID删除
        /// </summary>
        /// <param name="guid"></param>
        public void DeleteById(string guid)
        {
            musicInfoManager.DeleteById(guid);
        }
        /// <summary>
        /// 删除除了当前播放和正在播放的记录
        /// </summary>
        public void DeleteOtherById()
        {

            // The window removes every row except the current one, returns the removed IDs and
            // fills guidStr, which is passed on to MusicInfoManager. The removed IDs are then
            // dropped from localSongList so the list and the rows match. An ID with no matching
            // song gives null to Remove, which removes nothing.
            string guidStr = string.Empty;
            List<Guid> lists = musicWindow.ClearAllMusicUIButCurrentPlay(out guidStr);
            foreach (Guid item in lists)
            {
                SongInfo findSongInfo = localSongList.Find(c => c.ID == item);
                localSongList.Remove(findSongInfo);
            }
            musicInfoManager.DeleteOtherById(guidStr);
        }

        /// <summary>
        /// 插入本地音乐实体
        /// </summary>
        /// <param name="songInfo"></param>
        public void Insert(SongInfo songInfo)
        {
            // Copies the SongInfo fields into the stored MusicInfo shape; Title is saved as
            // SongName.
            MusicInfo musicInfo = new MusicInfo();
            musicInfo.ID = songInfo.ID;
            musicInfo.Artist = songInfo.Artist;
            musicInfo.SongName = songInfo.Title;
            musicInfo.SongPath = songInfo.SongPath;
            musicInfo.MusicType = songInfo.MusicType;
            musicInfoManager.Insert(musicInfo);
        }

        /// <summary>
        /// 批量插入音乐记录
        /// </summary>
        /// <param name="songInfoList"></param>
        public void BatchInsertMusic(List<SongInfo> songInfoList)
        {
            // Uses the same field mapping as Insert, one record per song, and saves all of them in
            // a single call.
            List<MusicInfo> musicInfoList = new List<MusicInfo>();
            foreach (SongInfo mp3Info in songInfoList)
            {
                MusicInfo musicInfo = new MusicInfo();
                musicInfo.ID = mp3Info.ID;
                musicInfo.Artist = mp3Info.Artist;
                musicInfo.SongName = mp3Info.Title;
                musicInfo.SongPath = mp3Info.SongPath;
                musicInfo.MusicType = mp3Info.MusicType;
                musicInfoList.Add(musicInfo);
            }
            musicInfoManager.BatchInsertMusic(musicInfoList);
        }

        /// <summary>
        /// 添加彩铃UI
        /// </summary>
        public void LoadDiySongUI()
        {
            // Rebuilds the ringtone rows in diyRingSongList order, which is the order
            // SetCurrentPlayDiy steps through.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                musicWindow.musicCaiLingList.Children.Clear();
                foreach (SongInfo songInfo in diyRingSongList)
                {
                    musicWindow.LoadCalLingMusicUI(songInfo);
                }
            }));
        }


        /// <summary>
        /// 清空list和ui
        /// </summary>
        public void ClearLocalWebAndDiyRingListUI()
        {
            // Clears the rows of all three lists and hides musicMin on the main view. The song
            // lists themselves are not touched.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    musicWindow.localMusicList.Children.Clear();
                    musicWindow.webMusicList.Children.Clear();
                    musicWindow.musicCaiLingList.Children.Clear();
                    MainView.GetInstance().musicMin.Visibility = System.Windows.Visibility.Collapsed;
                }));
        }

        /// <summary>
        /// 清空list和ui
        /// </summary>
        public void ClearLocalListUI()
        {
            // Clears the local and web rows only, leaving the ringtone rows and all song lists.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                musicWindow.localMusicList.Children.Clear();
                musicWindow.webMusicList.Children.Clear();
            }));

        }

        /// <summary>
        /// 添加一首本地或歌曲
        /// </summary>
        public void LoadMusicList(SongInfo songInfo, bool isLocal, bool isTop, bool isInsertFirst)
        {
            // Queues one row and passes the three flags through to LoadMusicListUI. Rows queued in
            // a loop are added in call order.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                musicWindow.LoadMusicListUI(songInfo, isLocal, isTop, isInsertFirst);
            }));
        }

        /// <summary>
        /// 设置头部内容
        /// </summary>
        public void SetMusicHeaderUI()
        {
            // Local shows the add and clear buttons and highlights the list tab in
            // RGB(214,119,255). Web hides both buttons and highlights the web tab instead. Diy and
            // Empty leave the header as it was.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    switch (musicListType)
                    {
                        case MusicListType.Local:
                            musicWindow.addMusic.Visibility = System.Windows.Visibility.Visible;
                            musicWindow.clearMusic.Visibility = System.Windows.Visibility.Visible;
                            musicWindow.imgWebSelect.Visibility = Visibility.Collapsed;
                            musicWindow.imgListSelect.Visibility = System.Windows.Visibility.Visible;
                            musicWindow.lblList.FontWeight = FontWeights.Bold;
                            musicWindow.lblList.Foreground = new SolidColorBrush(Color.FromRgb(214, 119, 255));
                            
                            musicWindow.lblWeb.FontWeight = FontWeights.Normal;
                            musicWindow.lblWeb.Foreground = new SolidColorBrush(Colors.Black);
                            break;
                        case MusicListType.Web:
                            musicWindow.addMusic.Visibility = System.Windows.Visibility.Collapsed;
                            musicWindow.clearMusic.Visibility = System.Windows.Visibility.Collapsed;
                            musicWindow.imgWebSelect.Visibility = System.Windows.Visibility.Visible;
                            musicWindow.imgListSelect.Visibility = System.Windows.Visibility.Collapsed;
                            musicWindow.lblList.FontWeight = FontWeights.Normal;
                            musicWindow.lblList.Foreground = new SolidColorBrush(Colors.Black);
                            musicWindow.lblWeb.FontWeight = FontWeights.Bold;
                            musicWindow.lblWeb.Foreground = new SolidColorBrush(Color.FromRgb(214, 119, 255));
                            break;
                        default:
                            break;
                    }
                }));
        }

        /// <summary>
        /// 隐藏所有的grid
        /// </summary>
        public void HiddenMusicAllGrid()
        {
            // Collapses all seven panels so the caller can show just one. It touches the window
            // directly without dispatching, so it has to run on the window's thread, because WPF
            // elements throw when touched from another thread.
            musicWindow.musicListGrid.Visibility = System.Windows.Visibility.Collapsed;
            musicWindow.musicCaiLingListGrid.Visibility = System.Windows.Visibility.Collapsed;
            musicWindow.setPersonCailingGrid.Visibility = System.Windows.Visibility.Collapsed;
            musicWindow.surePersonCailingGrid.Visibility = System.Windows.Visibility.Collapsed;
            musicWindow.setPersonCailingResultGrid.Visibility = System.Windows.Visibility.Collapsed;
            musicWindow.setCompanyCailingGrid.Visibility = System.Windows.Visibility.Collapsed;
            musicWindow.setCompanyCailingResultGrid.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 根据音乐列表类型切换显示音乐列表
        /// </summary>
        public void SetShowMusicGrid()
        {
            // Local and Web show the music list with the matching scroller, and Diy shows the
            // ringtone list. With Empty every panel stays hidden.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                HiddenMusicAllGrid();
                switch (musicListType)
                {
                    case MusicListType.Local:
                    case MusicListType.Web:
                        //音乐列表
                        musicWindow.musicListGrid.Visibility = System.Windows.Visibility.Visible;
                        if (musicListType == MusicListType.Local)
                        {
                            musicWindow.localMusicScroll.Visibility = System.Windows.Visibility.Visible;
                            musicWindow.webMusicScroll.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            musicWindow.localMusicScroll.Visibility = System.Windows.Visibility.Collapsed;
                            musicWindow.webMusicScroll.Visibility = System.Windows.Visibility.Visible;
                        }
                        break;
                    case MusicListType.Diy:
                        //彩铃设置
                        musicWindow.musicCaiLingListGrid.Visibility = System.Windows.Visibility.Visible;
                        break;
                    default:
                        break;
                }
            }));
        }

        /// <summary>
        /// 首次打开音乐界面，默认为显示模式
        /// </summary>
        public void ShowMusicWindow()
        {
            // 关闭时移除了试听媒体控件，再次显示前补回
            CreateMediaElement();
            // 重新启动后本地列表为空：从数据库补回保存的歌曲和列表行
            if (localSongList.Count == 0)
            {
                // The restored songs replace the list object, and each gets a row with the same
                // flags SetMusicPlayList uses, in stored order. Here this runs on the caller's
                // thread; only the rows and the UI updates are queued.
                localSongList = musicInfoManager.SelectList();
                localSongList.ForEach(song => LoadMusicList(song, true, true, false));
                // 同添加歌曲：当前歌曲为第一行（列表为空时为空）；头部和列表同点击本地列表
                currentPlayLocalSong = localSongList.FirstOrDefault();
                // The header and panel updates are queued after the rows, so the local list is
                // shown once its rows are in.
                SetMusicHeaderUI();
                SetShowMusicGrid();
            }
            // Queued behind the rows and panel updates. isAlreadyOpenMusic tells SetMusicPlayList
            // to add rows live. Showing the window also restarts the idle timers that minimize it.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    isAlreadyOpenMusic = true;
                    musicWindow.ShowInTaskbar = false;
                    //隐藏其他窗体
                    mainViewHandle.ShowWindow(WindowType.Music);
                    HiddenMusicWindowByTimer();
                    mainViewHandle.TopMostAllWindow();
                }));
        }

        /// <summary>
        /// 隐藏音乐窗体
        /// </summary>
        public void HiddenMusicWindowByTimer()
        {
            // 在界面线程上重建两个计时器：首个记下鼠标位置，第二个每秒比较，鼠标静止 10 秒即最小化
            StopTimerByHiddenMusic();
            firstTimerByHiddenMusic = new DispatcherTimer();
            firstTimerByHiddenMusic.Interval = TimeSpan.FromMilliseconds(500);
            firstTimerByHiddenMusic.Tick += new EventHandler(firstTimerByHiddenMusic_Tick);
            secondTimerByHiddenMusic = new DispatcherTimer();
            secondTimerByHiddenMusic.Interval = TimeSpan.FromSeconds(1);
            secondTimerByHiddenMusic.Tick += new EventHandler(secondTimerByHiddenMusic_Tick);
            // Starting with isMouseMoved true makes the first still tick reset the start time, so
            // the window minimizes about ten seconds after that tick rather than after this call.
            startByHiddenMusic = DateTime.Now;
            isMouseMoved = true;
            firstTimerByHiddenMusic.Start();
            secondTimerByHiddenMusic.Start();
        }
        /// <summary>
        /// Fires once, 500 ms after start: it stops itself and records the mouse position relative
        /// to the window as the baseline for the one-second ticks.
        /// </summary>
        private void firstTimerByHiddenMusic_Tick(object sender, EventArgs e)
        {
            firstTimerByHiddenMusic.Stop();
            x = (int)Mouse.GetPosition(musicWindow).X;
            y = (int)Mouse.GetPosition(musicWindow).Y;
        }
        private void secondTimerByHiddenMusic_Tick(object sender, EventArgs e)
        {
            Point point = Mouse.GetPosition(musicWindow);
            int x1 = (int)point.X;
            int y1 = (int)Mouse.GetPosition(musicWindow).Y;
            if (x == x1 && y == y1 && isMouseMoved)
            {
                // While isMouseMoved is true, the still period has no start time yet. The first
                // tick with an unchanged position sets it and clears isMouseMoved, so later still
                // ticks do not restart the count.
                startByHiddenMusic = DateTime.Now;
                isMouseMoved = false;
            }
            // Any movement restarts the count from now and re-arms isMouseMoved.
            if (x != x1 || y != y1)
            {
                x = x1;
                y = y1;
                startByHiddenMusic = DateTime.Now;
                isMouseMoved = true;// 鼠标移动，清空开始时间
            }

            // Seconds is the seconds component of the elapsed TimeSpan, not TotalSeconds. Example:
            // still since 12 s ago gives 12, so MinMusicWindow runs and stops both timers.
            TimeSpan endByHiddenMusic = DateTime.Now.Subtract(startByHiddenMusic);
            if (endByHiddenMusic.Seconds >= 10)
            {
                MinMusicWindow();
            }
        }

        /// <summary>
        /// 隐藏音乐窗体
        /// </summary>
        public void HiddenMusicWindow()
        {
            // A full close, unlike MinMusicWindow. It clears isAlreadyOpenMusic so later scans
            // stop adding rows, stops the idle timers, resets the player and hides the minimized
            // indicator.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    isAlreadyOpenMusic = false;
                    //隐藏
                    mainViewHandle.HideWindow(WindowType.Music, WindowHideType.Hide);
                    StopTimerByHiddenMusic();
                    InitMediaState();
                    MainView.GetInstance().musicMin.Visibility = System.Windows.Visibility.Collapsed;

                    // When the guide runs on first open and stands at step 5, the guide page
                    // switches to Guide/4.png and shows startUserImg.
                    if (CommonUtils.isFristOpen && CommonUtils.stepCount == 5)
                    {
                        View.Guide.GuidTipPage guidTipPage = View.Guide.GuidTipPage.GetInstance();
                        guidTipPage.guideImg.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Guide/4.png", UriKind.RelativeOrAbsolute));
                        guidTipPage.startUserImg.Visibility = System.Windows.Visibility.Visible;
                    }
                }));
        }

        /// <summary>
        /// Hides the window but keeps isAlreadyOpenMusic and playback, and shows the main view's
        /// musicMin element instead. It runs from the idle timer's tick, on the thread that created
        /// the timers.
        /// </summary>
        public void MinMusicWindow()
        {
            //隐藏
            mainViewHandle.HideWindow(WindowType.Music, WindowHideType.Hide);
            MainView.GetInstance().musicMin.Visibility = System.Windows.Visibility.Visible;
            StopTimerByHiddenMusic();
        }

        /// <summary>
        /// 终止隐藏计时器
        /// </summary>
        public void StopTimerByHiddenMusic()
        {
            // Stopping a timer that is not running has no effect, so this can be called whether or
            // not the timers were started.
            firstTimerByHiddenMusic.Stop();
            secondTimerByHiddenMusic.Stop();
        }

        /// <summary>
        /// 设置当前彩铃列表
        /// </summary>
        public void SetDiySongList(string keyword)
        {
            // Replaces the ringtone list with the search results. On an empty result the list
            // stays empty and neither the current ringtone nor musicListType changes. Otherwise
            // the first hit becomes current and the type switches to Diy.
            diyRingSongList = GetDiyRingList(keyword);
            if (null == diyRingSongList || diyRingSongList.Count == 0)
            {
                return;
            }
            currentPlayDiySong = diyRingSongList[0];
            musicListType = MusicListType.Diy;
        }

        /// <summary>
        /// 获取彩铃列表
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public List<SongInfo> GetDiyRingList(string keyword)
        {
            // Each returned song gets a fresh Guid over whatever ID the service sent, because rows
            // and Find lookups here key on this ID. A new search therefore yields new IDs, and IDs
            // from an earlier search match nothing. A null songInfos gives an empty list.
            List<SongInfo> diyRingInfoList = new List<SongInfo>();
            RingSearchResult ringSearchResult = iDiyRingService.SearchRing(keyword);
            if (null == ringSearchResult.songInfos)
            {
                return diyRingInfoList;
            }
            foreach (SongInfo songInfo in ringSearchResult.songInfos)
            {
                songInfo.ID = Guid.NewGuid();
                diyRingInfoList.Add(songInfo);
            }
            return diyRingInfoList;
        }


        /// <summary>
        /// 播放操作(设置当前彩铃音乐为彩铃)
        /// </summary>
        public void PlayCurrentDiyRingByVoice()
        {
            // Queued on the window's thread because ShowMusicWindow and the row walk below touch
            // UI elements.
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                // 先显示窗体：重新启动后由它补回列表和当前歌曲。列表为空时当前本地歌曲为空
                // （ClearMusicListAndUI之后，或补回的列表为空）。
                ShowMusicWindow();
                // Inside this action the list restore in ShowMusicWindow runs at once
                // (CreateMediaElement's Invoke runs directly on the same thread), so
                // currentPlayLocalSong is already set when tested here.
                if (null == currentPlayLocalSong)
                {
                    engineView.PlayTip("当前不存在该操作", ChatType.error, true, ChatShowType.While, true, true);
                    return;
                }
                SongInfo songInfo = new SongInfo();
                Image diyRingImg = new Image();

                switch (musicListType)
                {
                    case MusicListType.Local:
                    case MusicListType.Web:
                        songInfo = currentPlayLocalSong;
                        UIElementCollection musicElementUIs = musicWindow.localMusicList.Children;
                        foreach (object musicElementObj in musicElementUIs)
                        {
                            Grid grid = musicElementObj as Grid;
                            // Rows are matched by the string form of the Guid in Tag. The Image at
                            // Children[0] of the row's second child Grid is taken, and if no row
                            // matches, diyRingImg stays the new empty Image.
                            if (grid.Tag.ToString() == songInfo.ID.ToString())
                            {
                                Grid grid2 = grid.Children[1] as Grid;
                                diyRingImg = grid2.Children[0] as Image;
                                break;
                            }
                        }
                        PlayCurrentDiyRing(songInfo, true, diyRingImg);
                        break;
                    case MusicListType.Diy:
                        //播放设置彩铃提示
                        engineView.PlayTip("设置彩铃", ChatType.error, true, ChatShowType.While, true, true);
                        songInfo = currentPlayDiySong;
                        OpenRing(songInfo.ID);
                        break;
                    default:
                        engineView.PlayTip("当前不存在该操作", ChatType.error, true, ChatShowType.While, true, true);
                        break;
                }
            }));
        }

        /// <summary>
        /// 设置当前彩铃列表
        /// </summary>
        public void PlayCurrentDiyRing(SongInfo songInfo, bool isPlayTip, Image diyRingImg)
        {
            // Searches ringtones with the artist and title joined without a separator; for example
            // artist "A" and title "B" search "AB", and a null Artist joins as empty. On hits, the
            // local song's playback is dropped and the ringtone panel and rows are queued.
            // PlayOrPause, queued last, then finds no Source and plays the first ringtone, which
            // SetDiySongList made current along with the Diy type.
            string keyword = songInfo.Artist + songInfo.Title;
            SetDiySongList(keyword);
            if (diyRingSongList.Count <= 0 || null == diyRingSongList)
            {
                new AlertMsgBox("提示", "没有彩铃", Music.GetInstance());
                if (isPlayTip)
                {
                    engineView.PlayTip("设置彩铃", ChatType.error, true, ChatShowType.While, true, true);
                }
            }
            else
            {
                //隐藏音乐为暂停
                isPlayMusic = false;
                InitMediaState();
                SetShowMusicGrid();
                LoadDiySongUI();
                if (isPlayTip)
                {
                    engineView.PlayTip("设置彩铃", ChatType.error, true, ChatShowType.While, true, true);
                }
                PlayOrPause();
            }
        }

        /// <summary>
        /// 音乐目录改变后重新加载列表（同设置页SetMusicDataUI：播放中保留当前歌曲）
        /// </summary>
        public void ReLoadMusicList(string path)
        {
            // Both branches finish clearing before the scan starts: DeleteOtherById calls the
            // window directly, and ClearMusicListAndUI uses Invoke.
            if (isPlayMusic)
            {
                DeleteOtherById();
            }
            else
            {
                ClearMusicListAndUI();
            }
            SetMusicPlayList(path);
        }

        /// <summary>
        /// 清空列表和ui
        /// </summary>
        public void ClearMusicListAndUI()
        {
            // Invoke blocks until the clear is done, so rows queued by a scan started afterwards
            // are not removed by it. With both current songs null, SetMusicPlayList takes the
            // first scanned song, and SetCurrentMusicByPlay falls to PlayWebMusic, which does
            // nothing while currentPlayWebSong is null.
            musicWindow.Dispatcher.Invoke(new Action(() =>
                {
                    DeleteAll();
                    localSongList.Clear();
                    currentPlayLocalSong = null;
                    currentPlayWebSong = null;
                    InitMediaState();
                    musicWindow.localMusicList.Children.Clear();
                }));
        }

        /// <summary>
        /// 设置列表
        /// </summary>
        public void SetMusicPlayList(string path)
        {
            // The scan runs on a new thread. Each file's tags are read, one row per song is queued
            // only if the window has been opened, and all songs are saved in one batch after the
            // loop. With the window open, the scanned songs become localSongList. While playing,
            // the current song is appended. Otherwise the first song becomes current, the local
            // list is shown, and PlayOrPause starts it.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                // Reset here because GetAllDirSongList appends to this field on every call.
                musicList = new List<SongInfo>();
                List<SongInfo> songInfoList = GetAllDirSongList(path);
                if (songInfoList.Count > 0)
                {
                    List<SongInfo> songs = new List<SongInfo>();
                    foreach (SongInfo songInfo in songInfoList)
                    {
                        // Reading tags returns a new SongInfo, so the scan's ID, type and path are
                        // copied onto it; the row and the stored record then share that ID.
                        SongInfo newSongInfo = GetMp3Info(songInfo.SongPath);
                        newSongInfo.ID = songInfo.ID;
                        newSongInfo.MusicType = songInfo.MusicType;
                        newSongInfo.SongPath = songInfo.SongPath;
                        songs.Add(newSongInfo);
                        if (isAlreadyOpenMusic)
                        {
                            // This loop runs on the background thread, so the row is queued to the
                            // window's thread. LoadMusicList queues once more, and both queues are
                            // first in, first out, so row order matches file order.
                            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                LoadMusicList(newSongInfo, true, true, false);
                            }));
                        }
                    }
                    // Records are saved even when the window was never opened. In that case
                    // localSongList stays as it was, and ShowMusicWindow later restores the songs
                    // from these records if the list is empty.
                    BatchInsertMusic(songs);
                    if (isAlreadyOpenMusic)
                    {
                        //保存记录
                        if (isPlayMusic)
                        {
                            localSongList = songs;
                            // 清空列表后（如正在试听彩铃）没有当前本地歌曲：不补空项，第一首为当前歌曲
                            if (null != currentPlayLocalSong)
                            {
                                // DeleteOtherById kept the playing row, so its song is added back
                                // at the end, and that row's Tag still finds a song. The list
                                // object is songs itself, so songs grows too.
                                localSongList.Add(currentPlayLocalSong);
                            }
                            else
                            {
                                currentPlayLocalSong = songs[0];
                            }
                        }
                        else
                        {
                            localSongList = songs;
                            // songs has at least one entry here, because the outer test needs a
                            // non-empty scan and each file adds one song.
                            currentPlayLocalSong = songs[0];
                            if (null != currentPlayLocalSong)
                            {
                                musicListType = MusicListType.Local;
                            }
                            SetMusicHeaderUI();
                            SetShowMusicGrid();
                            // With isPlayMusic false, PlayOrPause takes its play branch; after
                            // ClearMusicListAndUI the player has no Source, so the first song is
                            // loaded and started.
                            PlayOrPause();
                        }
                    }
                }
            }));
            thread.Start();
        }

        /// <summary>
        /// 得到ss文件夹下的所有.mp3文件
        /// </summary>
        /// <param name="rootPath"></param>
        /// <returns></returns>
        public List<SongInfo> GetAllDirSongList(string rootPath)
        {
            // Depth-first: subfolders are scanned before the files of rootPath, so deeper files
            // come first in musicList. Only the lower-cased extension is checked, so "A.MP3"
            // counts and "a.mp3.bak" does not. Each hit gets a new Guid and the GENERAL type, and
            // every call returns the same shared musicList.
            string[] directs;
            try
            {
                directs = Directory.GetDirectories(rootPath);//得到
            }
            catch (UnauthorizedAccessException)
            {
                // 无权读取的目录（如盘符根下的系统目录）跳过，其余目录照常扫描
                return musicList;
            }
            foreach (string d in directs)
            {
                GetAllDirSongList(d);

            }
            string[] filenames = Directory.GetFiles(rootPath);
            foreach (string filename in filenames)
            {
                string extension = Path.GetExtension(filename).ToLower();
                if (extension != ".mp3")
                {
                    continue;
                }
                SongInfo songInfo = new SongInfo();
                songInfo.SongPath = filename;
                songInfo.ID = Guid.NewGuid();
                songInfo.MusicType = MusicType.GENERAL;
                musicList.Add(songInfo);
            }
            return musicList;
        }

        /// <summary>
        /// 根据地址得到音乐对象
        /// </summary>
        /// <param name="fullFilePath"></param>
        /// <returns></returns>
        public SongInfo GetMp3Info(string fullFilePath)
        {
            // Reads file details through the Windows Shell COM object. The folder is opened by
            // path and the file parsed by name, then GetDetailsOf fills objArtist, objAlbum and
            // objTitle from columns 13, 14 and 21. A missing title falls back to the file name
            // without extension, so "song.mp3" with no title gives "song".
            SongInfo songInfo = new SongInfo();
            ShellClass sh = new ShellClass();
            Folder dir = sh.NameSpace(Path.GetDirectoryName(fullFilePath));
            FolderItem item = dir.ParseName(Path.GetFileName(fullFilePath));
            Object objArtist = dir.GetDetailsOf(item, 13);
            Object objAlbum = dir.GetDetailsOf(item, 14);
            Object objTitle = dir.GetDetailsOf(item, 21);//21单曲title
            string Artist = objArtist as string;
            string Album = objAlbum as string;
            string Title = objTitle as string;
            if (string.IsNullOrEmpty(Title))
            {
                Title = Path.GetFileNameWithoutExtension(fullFilePath);
            }
            //歌名
            songInfo.Title = Title;
            //歌手
            songInfo.Artist = Artist;
            // filePath and SongPath both get the full path.
            songInfo.filePath = fullFilePath;
            //歌曲地址
            songInfo.SongPath = fullFilePath;
            return songInfo;
        }

        /// <summary>
        /// 判断对应的音乐列表是否有记录，如果没有给出提示
        /// </summary>
        /// <returns></returns>
        private bool CheckMusicIsNull()
        {
            // True when the list for musicListType has songs, with Local and Web both counting
            // localSongList. False makes PlayNextOrLast return before it touches the player.
            switch (musicListType)
            {
                case MusicListType.Local:
                case MusicListType.Web:
                    if (localSongList.Count == 0)
                    {
                        return false;
                    }
                    break;
                case MusicListType.Diy:
                    if (diyRingSongList.Count == 0)
                    {
                        return false;
                    }
                    break;
                default:
                    // 彩铃设置面板打开时（Empty）没有可走的列表
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 得到对应的音乐UI容器
        /// </summary>
        /// <returns></returns>
        private UIElementCollection GetMusicGrid()
        {
            // Null for Empty or any other type. PlayNextOrLast calls this only after
            // CheckMusicIsNull has ruled those out.
            UIElementCollection musicElementUIs = null;
            switch (musicListType)
            {
                case MusicListType.Local:
                case MusicListType.Web:
                    musicElementUIs = musicWindow.localMusicList.Children;
                    break;
                case MusicListType.Diy:
                    musicElementUIs = musicWindow.musicCaiLingList.Children;
                    break;
            }
            return musicElementUIs;
        }

        /// <summary>
        /// 播放本地和网络歌曲
        /// </summary>
        private void PlayLocalAndWebMusic()
        {
            //优先本地歌曲
            string musicSongPath = currentPlayLocalSong.SongPath;
            // A GENERAL song whose file is gone can still play when the current web song has the
            // same Title, and that song's path is used instead. Otherwise the user is alerted and
            // nothing else changes, including isPlayMusic.
            int musicType = currentPlayLocalSong.MusicType;
            if (musicType == MusicType.GENERAL && !File.Exists(musicSongPath))
            {
                if (null == currentPlayWebSong || currentPlayLocalSong.Title != currentPlayWebSong.Title)
                {
                    new AlertMsgBox("提示", "本地不存在该歌曲", Music.GetInstance());
                    return;
                }
                else
                {
                    musicSongPath = currentPlayWebSong.SongPath;
                }
            }
            // In the Web list type, a song with a path is saved as a record with MusicType 1.
            if (!string.IsNullOrEmpty(musicSongPath) && musicListType == MusicListType.Web)
            {
                //保存记录到历史记录
                SongInfo songInfo = new SongInfo();
                songInfo.ID = currentPlayLocalSong.ID;
                songInfo.Artist = currentPlayLocalSong.Artist;
                songInfo.Title = currentPlayLocalSong.Title;
                songInfo.SongPath = currentPlayLocalSong.SongPath;
                songInfo.MusicType = 1;
                Insert(songInfo);
            }
            //清除ui
            musicWindow.ClearPlayMusicUIIcon(musicWindow.localMusicList);
            //设置当前正在播放的歌曲  
            musicWindow.SetCurrentMusicUI(currentPlayLocalSong.ID, musicWindow.localMusicList);
            //设置播放文本
            musicWindow.mediaPlay.ToolTip = "暂停";
            musicWindow.mediaPlay.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/music_stop.png", UriKind.RelativeOrAbsolute));
            //播放音乐
            MediaElement me = musicWindow.musicPlayGrid.Children[0] as MediaElement;
            if (null != me)
            {
                // new Uri with a single string needs an absolute path or URI; a relative path
                // throws UriFormatException.
                me.Source = new Uri(musicSongPath);
            }
            // Only the Source is set here; Play is left to the caller.
            isPlayMusic = true;
        }
        /// <summary>
        /// 播放网络
        /// </summary>
        private void PlayWebMusic()
        {
            //备份网络搜索出来的结果
            if (currentPlayWebSong != null)
            {
                //得到 当前 歌曲信息
                SongInfo findInfo = webSongList.Find(c => c.ID == currentPlayWebSong.ID);
                // The ID lookup ends the method when the current web song is not in webSongList.
                if (findInfo == null)
                {
                    return;
                }
                // The copy gets a new Guid so its local row and entry differ from the web row and
                // entry. The copy then becomes the current local song with MusicType 1 at the top
                // of localSongList.
                SongInfo newInfo = new SongInfo();
                newInfo.ID = Guid.NewGuid();
                newInfo.Artist = findInfo.Artist;
                newInfo.Title = findInfo.Title;
                newInfo.SongPath = findInfo.SongPath;
                currentPlayWebSong = newInfo;
                musicWindow.webMusicList.Children.Clear();
                foreach (SongInfo songInfo in webSongList)
                {
                    LoadMusicList(songInfo, false, false, false);
                }
                currentPlayLocalSong = currentPlayWebSong;
                currentPlayLocalSong.MusicType = 1;
                localSongList.Insert(0, currentPlayLocalSong);
                musicWindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Queued so the row exists before PlayLocalAndWebMusic marks it by ID. The
                        // list type is still unchanged while the song loads, so in Web mode it is
                        // saved as a record before the switch to Local.
                        musicWindow.LoadMusicListUI(currentPlayLocalSong, true, true, true);
                        PlayLocalAndWebMusic();
                        musicListType = MusicListType.Local;
                        SetMusicHeaderUI();
                        SetShowMusicGrid();
                    }));
            }
        }
        /// <summary>
        /// 播放单条彩铃
        /// </summary>
        private void PlayDiySong()
        {
            // Clears both kinds of marks in the ringtone rows, marks the current ringtone as
            // playing and as the ringtone, and loads its path; a ringtone without a path is
            // skipped. Play and isPlayMusic are left to the caller.
            if (currentPlayDiySong != null)
            {
                string musicSongPath = currentPlayDiySong.SongPath;
                if (string.IsNullOrEmpty(musicSongPath))
                {
                    return;
                }
                //清除ui
                musicWindow.ClearPlayMusicUIIcon(musicWindow.musicCaiLingList);
                musicWindow.ClearPlayDiyMusicUIIcon(musicWindow.musicCaiLingList);
                //设置播放文本
                musicWindow.mediaPlay.ToolTip = "暂停";
                musicWindow.mediaPlay.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/music_stop.png", UriKind.RelativeOrAbsolute));
                //设置当前正在播放的歌曲  
                musicWindow.SetCurrentMusicUI(currentPlayDiySong.ID, musicWindow.musicCaiLingList);
                //设置当前正在播放的彩铃歌曲
                musicWindow.SetCurrentDiyMusicUI(currentPlayDiySong.ID, musicWindow.musicCaiLingList);
                //播放音乐
                MediaElement me = musicWindow.musicPlayGrid.Children[0] as MediaElement;
                if (null != me)
                {
                    me.Source = new Uri(musicSongPath);
                }
            }
        }
        /// <summary>
        /// 播放当前音乐
        /// </summary>
        private void SetCurrentMusicByPlay()
        {
            // A null current local song, as after ClearMusicListAndUI, falls to PlayWebMusic,
            // which acts only when a web song is current. Empty loads nothing.
            switch (musicListType)
            {
                case MusicListType.Local:
                case MusicListType.Web:
                    if (null != currentPlayLocalSong)
                    {
                        PlayLocalAndWebMusic();
                    }
                    else
                    {
                        PlayWebMusic();
                    }
                    break;
                case MusicListType.Diy:
                    PlayDiySong();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 根据上一首与下一首实际音乐列表找到当前播放音乐
        /// </summary>
        private void FindCurrentMusicByNextAndLast(UIElementCollection musicElementUIs, bool isNext)
        {

            // Scans the rows for the current song's ID, steps to the neighbour with wrap-around,
            // marks it, loads it and stops. Example: rows A, B, C with C current and next loads A.
            // If the neighbour has no path, result stays true and the scan goes on; going next,
            // the loop then meets that neighbour's row and steps past it. A missing local file
            // alerts and still ends the scan.
            for (int i = 0; i < musicElementUIs.Count; i++)
            {
                Grid grid = musicElementUIs[i] as Grid;
                // Every row's Tag has to hold a Guid string; new Guid throws FormatException
                // otherwise.
                Guid findGuid = new Guid(grid.Tag.ToString());
                bool result = true;
                switch (musicListType)
                {
                    case MusicListType.Local:
                    case MusicListType.Web:
                        if (findGuid == currentPlayLocalSong.ID)
                        {
                            //清空播放标记
                            musicWindow.ClearPlayMusicUIIcon(musicWindow.localMusicList);
                            SetCurrentPlayLocal(isNext, musicElementUIs, i);
                            //设置当前正在播放的歌曲  
                            string musicSongPath = currentPlayLocalSong.SongPath;
                            if (string.IsNullOrEmpty(musicSongPath))
                            {
                                result = true;
                            }
                            else
                            {
                                musicWindow.SetCurrentMusicUI(currentPlayLocalSong.ID, musicWindow.localMusicList);
                                int musicType = currentPlayLocalSong.MusicType;
                                if (musicType == MusicType.GENERAL && !File.Exists(musicSongPath))
                                {
                                    new AlertMsgBox("提示", "本地不存在该歌曲", Music.GetInstance());
                                }
                                else
                                {
                                    //播放音乐
                                    MediaElement me = musicWindow.musicPlayGrid.Children[0] as MediaElement;
                                    if (null != me)
                                    {
                                        me.Source = new Uri(musicSongPath);
                                    }
                                }
                                result = false;
                            }
                        }
                        break;
                    case MusicListType.Diy:
                        if (findGuid == currentPlayDiySong.ID)
                        {
                            //清空播放标记
                            musicWindow.ClearPlayMusicUIIcon(musicWindow.musicCaiLingList);
                            musicWindow.ClearPlayDiyMusicUIIcon(musicWindow.musicCaiLingList);
                            SetCurrentPlayDiy(isNext, musicElementUIs, i);
                            //设置当前正在播放的歌曲  
                            string musicSongPath = currentPlayDiySong.SongPath;
                            if (string.IsNullOrEmpty(musicSongPath))
                            {
                                result = true;
                            }
                            else
                            {
                                //设置当前正在播放的歌曲  
                                musicWindow.SetCurrentMusicUI(currentPlayDiySong.ID, musicWindow.musicCaiLingList);
                                //设置当前正在播放的彩铃歌曲
                                musicWindow.SetCurrentDiyMusicUI(currentPlayDiySong.ID, musicWindow.musicCaiLingList);
                                //播放音乐
                                MediaElement me = musicWindow.musicPlayGrid.Children[0] as MediaElement;
                                if (null != me)
                                {
                                    me.Source = new Uri(musicSongPath);
                                }
                                result = false;
                            }
                        }
                        break;
                    default:
                        break;
                }
                if (!result)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 播放器播放下一首或上一首
        /// </summary>
        private void PlayNextOrLast(bool isNext)
        {
            musicWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Queued again although PlayBack and PlayNext already run on the window's thread,
                // which puts this behind InitMediaState's queued reset. An empty list or the Empty
                // type returns here with the player already reset.
                if (!CheckMusicIsNull())
                {
                    return;
                }
                //设置播放文本
                musicWindow.mediaPlay.ToolTip = "暂停";
                musicWindow.mediaPlay.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/music_stop.png", UriKind.RelativeOrAbsolute));
                musicWindow.sliderMedia.Value = 0;
                //得到音乐UI容器
                UIElementCollection musicElementUIs = GetMusicGrid();
                //查找当前的音乐实体
                FindCurrentMusicByNextAndLast(musicElementUIs, isNext);
                //开始
                SetMusicDispatcherTimer();
                MediaElement me = musicWindow.musicPlayGrid.Children[0] as MediaElement;
                if (null != me)
                {
                    me.Play();
                }
                isPlayMusic = true;
            }));
        }

        /// <summary>
        /// 开通彩铃
        /// </summary>
        /// <param name="songId"></param>
        public void OpenRing(Guid songId)
        {
            // Looks up the ringtone by ID, builds the operator text, resets the window's code
            // entry, and then routes by ringtype. RingSet goes to the company panel and Personal
            // to the personal flow, and both set musicListType to Empty. CanNotSet keeps Diy and
            // alerts. Any exception, including a null currentRing from a failed lookup reaching
            // GetOpt, shows the failure panel.
            try
            {
                currentRing = diyRingSongList.Find(c => c.ID == songId);
                GetOpt();

                musicWindow.InitYanZhengMa();

                //个人彩铃设置
                switch (currentRing.ringtype)
                {
                    case RingType.RingSet:
                        musicListType = MusicListType.Empty;
                        OpenOptRing();
                        break;
                    case RingType.Personal:
                        musicListType = MusicListType.Empty;
                        OpenPersonRing();
                        break;
                    case RingType.CanNotSet:
                        musicListType = MusicListType.Diy;
                        new AlertMsgBox("提示", "没有版权,不能设置彩铃", Music.GetInstance());
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                SetRingResult(false);
            }
        }

        /// <summary>
        /// 获取密码
        /// </summary>
        /// <param name="phoneNo"></param>
        /// <returns></returns>
        public bool IsGetPasswordSuccess(string phoneNo)
        {
            // Asks the service to send a random code for login. On failure the service's
            // returndesc is shown and false returned.
            BaseResp response = iDiyRingService.Randomcode(phoneNo, RandomcodeUseType.Login);
            if (!response.IsSucess())
            {
                new AlertMsgBox("提示", response.returndesc, Music.GetInstance());
                return false;
            }
            return true;
        }

        /// <summary>
        /// 登陆个人彩铃
        /// </summary>
        public void LoginPersonRing(string phoneNo, string yanzhengma)
        {
            // A successful login goes on to OpenPersonRing; any failed login is reported as a
            // wrong code.
            AccountInfo accountInfo = iDiyRingService.Login(phoneNo, yanzhengma);
            if (accountInfo.IsSucess())
            {
                OpenPersonRing();
            }
            else
            {
                new AlertMsgBox("提示", "验证码错误，请重新输入", Music.GetInstance());
            }
        }

        /// <summary>
        /// 个人彩铃设置
        /// </summary>
        public void OpenPersonRing()
        {
            // Three outcomes: a failed status call shows setPersonCailingGrid with "title-artist";
            // a diyringstatus of exactly "1" goes straight to SetRing; any other status shows
            // surePersonCailingGrid.
            RingStatus ringStatus = iDiyRingService.GetRingStatus();
            if (!ringStatus.IsSucess())
            {
                HiddenMusicAllGrid();
                musicWindow.setPersonCailingGrid.Visibility = System.Windows.Visibility.Visible;
                musicWindow.personCailingTextBlockRun.Text = currentRing.Title + "-" + currentRing.Artist;
                return;
            }

            if (ringStatus.diyringstatus == "1")
            {
                SetRing();
                return;
            }
            //1开通彩铃
            HiddenMusicAllGrid();
            musicWindow.surePersonCailingGrid.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Opens the business with the Person register type and then calls SetRing. A failure shows
        /// the shared failure panel, which is the company result grid.
        /// </summary>
        public void OpenRingBussiness()
        {
            BaseResp baseResp = iDiyRingService.OpenRingBusiness(Registertype.Person);
            if (baseResp.IsSucess())
            {
                // The shared SetRing() picks the result panel from currentRing.ringtype.
                SetRing();//开通完成后，判断是哪个类型在调起开通彩铃
                return;
            }
            //失败
            SetRingResult(false);
        }

        /// <summary>
        /// 登陆企业彩铃
        /// </summary>
        public void LoginOptRing(string phoneNo, string yanzhengma)
        {
            // After login, a ringstatus of exactly "1" goes straight to SetRing. A failed status
            // call or any other value opens the business first through OpenOptBussiness, which
            // calls SetRing on success.
            AccountInfo accountInfo = iDiyRingService.Login(phoneNo, yanzhengma);
            if (accountInfo.IsSucess())
            {
                RingStatus ringStatus = iDiyRingService.GetRingStatus();
                if (ringStatus.IsSucess() && ringStatus.ringstatus == "1")
                {
                    SetRing();
                }
                else
                {
                    OpenOptBussiness();
                }
            }
            else
            {
                new AlertMsgBox("提示", "验证码错误，请重新输入", Music.GetInstance());
            }
        }

        /// <summary>
        /// 企业彩铃设置
        /// </summary>
        public void OpenOptRing()
        {
            // Shows the company panel with "title-artist", cut to 21 characters plus "..." when
            // longer than 22; a 30-character name shows its first 21 characters, and the tooltip
            // holds the full name. optStr from GetOpt supplies the operators. A null account
            // leaves the phone text unchanged.
            AccountInfo accountInfo = iDiyRingService.GetAccountInfo();
            HiddenMusicAllGrid();
            musicWindow.setCompanyCailingGrid.Visibility = System.Windows.Visibility.Visible;
            string name = currentRing.Title + "-" + currentRing.Artist;
            string str = name;
            if (name.Length > 22)
            {
                str = name.Substring(0, 21) + "...";
            }
            musicWindow.companyCailingTextBlockRun.Text = str;
            musicWindow.companyCailingTextBlockRun.ToolTip = name;
            musicWindow.companyNameTextBlock.Text = optStr.Trim();
            if (null != accountInfo)
            {
                musicWindow.companyCailingPhone.Text = accountInfo.phoneNo;
            }
        }

        /// <summary>
        /// Company counterpart of OpenRingBussiness, using the Company register type.
        /// </summary>
        public void OpenOptBussiness()
        {
            BaseResp baseResp = iDiyRingService.OpenRingBusiness(Registertype.Company);

            if (baseResp.IsSucess())
            {
                SetRing();
                return;
            }
            //失败
            SetRingResult(false);
        }

        /// <summary>
        /// 设置彩铃
        /// </summary>
        private void SetRing()
        {
            // Submits currentRing. A RingSet success shows the success result, and a success for
            // any other type shows the personal result panel with "title-artist". A failed
            // response or any exception shows the failure panel.
            try
            {
                BaseResp baseResp = iDiyRingService.SetRing(currentRing);
                if (baseResp.IsSucess())
                {
                    if (currentRing.ringtype == RingType.RingSet)
                    {
                        SetRingResult(true);
                    }
                    else
                    {
                        HiddenMusicAllGrid();
                        musicWindow.setPersonCailingResultGrid.Visibility = System.Windows.Visibility.Visible;
                        musicWindow.personCailingResultTextBlockRun.Text = currentRing.Title + "-" + currentRing.Artist;
                        return;
                    }
                }
                else
                {
                    SetRingResult(false);
                }
            }
            catch (Exception)
            {
                SetRingResult(false);
            }
        }
        /// <summary>
        /// One panel serves both outcomes, and only its image and text differ between success and
        /// failure.
        /// </summary>
        private void SetRingResult(bool isSucess)
        {
            HiddenMusicAllGrid();
            musicWindow.setCompanyCailingResultGrid.Visibility = System.Windows.Visibility.Visible;
            if (isSucess)
            {
                musicWindow.setCompanyCailingResultImage.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/setSuccess.png", UriKind.RelativeOrAbsolute));
                musicWindow.setCompanyCailingResultTextBlock.Text = "设置成功";
            }
            else
            {
                musicWindow.setCompanyCailingResultImage.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/setFail.png", UriKind.RelativeOrAbsolute));
                musicWindow.setCompanyCailingResultTextBlock.Text = "设置失败";
            }
        }

        /// <summary>
        /// Reads currentRing.opt as "|"-separated flags in a fixed order, one flag per operator.
        /// Only the exact value "1" counts, and missing positions count as off. For example,
        /// "1|0|1" puts the first and third labels into optStr, and puts their codes, each followed
        /// by "|", into opts. An empty opt gives the label " 未知 ". If currentRing is null this
        /// throws, and the catch in OpenRing(Guid) turns that into the failure panel.
        /// </summary>
        private void GetOpt()
        {
            optStr = currentRing.opt;
            if (string.IsNullOrEmpty(optStr))
            {
                optStr = " 未知 ";
                opts = "Unkonw|";
                return;
            }
            // Split keeps empty parts, so "||1" gives three parts and only the third flag counts.
            string[] temp = optStr.Split('|');
            int countOpt = temp.Count();
            optStr = "";
            opts = "";
            if (countOpt > 0 && temp[0] == "1")
            {
                optStr = optStr + " 移动 ";
                opts += "ChinaMobile|";
            }
            if (countOpt > 1 && temp[1] == "1")
            {
                optStr = optStr + " 联通 ";
                opts += "ChinaUnicom|";
            }
            if (countOpt > 2 && temp[2] == "1")
            {
                optStr = optStr + " 电信 ";
                opts += "Chinatelecom|";
            }
        }
    }
}
