/*
 * Code-behind for a single shared music window: it builds song rows for the local, web and ring
 * lists, marks the row that is playing, and passes clicks and media events on to MusicViewHandle.
 * Each row is a Grid tagged with its song ID string, and its children sit at fixed indexes: text
 * panel, icon grid, then border. The lookup, highlight and delete helpers all rely on that layout.
 * Playback and list state live in static MusicViewHandle fields (musicListType, isPlayMusic, the
 * song lists and the current songs), which the handlers set before calling the handle. Two phone
 * login forms share one validation path, each with its own 60-step countdown timer, and closing
 * the window only hides it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Threading;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Main.ImplViewHandle;
using Main.View.Alert;

namespace Main.View.Music
{
    /// <summary>
    /// Music.xaml 的交互逻辑
    /// </summary>
    public partial class Music : BaseChildWindow
    {
        #region 成员变量
        /// <summary>
        /// Both handles come from GetInstance, so this window and any other caller work against the
        /// same handle objects.
        /// </summary>
        private MusicViewHandle musicViewHandle;
        private MainViewHandle mainViewHandle;

        //异步锁
        private static object _lock = new object();
        //定时器时间
        private static TimeSpan timeSpan = TimeSpan.Zero;
        //单例类
        private static Music instance;
        //倒计时
        private int personNum = 60;
        //倒计时
        private int companyNum = 60;
        //获取验证码定时器
        DispatcherTimer personTimer;
        /// <summary>
        /// A successful code request creates a fresh timer for its form. InitYanZhengMa stops
        /// whichever timer is current, and the tick handlers stop it when the count passes zero.
        /// </summary>
        DispatcherTimer companyTimer;
        //个人铃音变量
        private bool isMyWindowPress = false;
        #endregion
        #region 构造
        /// <summary>
        /// The constructor is private, so GetInstance is the only way to create the window, and
        /// every caller shares one window and its lists.
        /// </summary>
        private Music()
        {
            InitializeComponent();
            musicViewHandle = MusicViewHandle.GetInstance();
            mainViewHandle = MainViewHandle.GetInstance();
            // One service instance serves every search made from this window.
            mediaMusicService = new Main.ImplViewHandle.MediaViewHandle.MediaMusicService();
            // The MusicPage player is hosted first, because the volume binding below reads
            // musicPage.mediaElement.
            musicPageHost.Content = musicPage;
            // 头部的音量条调节放着歌的 MusicPage 播放器
            volumeSlider.Maximum = 1;
            // With Maximum at 1, the slider covers the MediaElement Volume range of 0 to 1
            // directly through a two-way binding, so no scaling code is needed.
            volumeSlider.SetBinding(Slider.ValueProperty, new System.Windows.Data.Binding("Volume") { Source = musicPage.mediaElement });
            //加载取消按钮的测试函数
            btnSetPersonCailingCancel.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(cancelButton_MouseLeftButtonDown), true);
            btnSurePersonCailingCancel.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(cancelButton_MouseLeftButtonDown), true);
            btnSetCompanyCailingCancel.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(cancelButton_MouseLeftButtonDown), true);
            //加载进入确认按钮函数
            btnSetPersonCailingSure.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(sureEnterLogin_MouseLeftButtonDown), true);
            btnSurePersonCailingSure.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(sureEnterPersonRing_MouseLeftButtonDown), true);
            // The result-confirm buttons share the cancel handler, so confirming a result just
            // returns to the DIY ring list.
            btnSetPersonCailingResultSure.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(cancelButton_MouseLeftButtonDown), true);
            btnSetCompanyCailingSure.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(sureEnterOptRingLogin_MouseLeftButtonDown), true);
            btnSetCompanyCailingResultSure.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(cancelButton_MouseLeftButtonDown), true);
        }
        #endregion
        #region 单例获取
        /// <summary>
        /// The null check is repeated inside the lock, so two threads that both see null create
        /// only one window.
        /// </summary>
        public static Music GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new Music();
                    }
                }
            }
            return instance;
        }
        #endregion
        #region 加载歌曲列表（歌曲结构体、是否为本地歌曲、是否置顶、是否变化顺序）
        /// <summary>
        /// 继续歌曲列表UI
        /// </summary>
        /// <param name="songInfo"></param>
        /// <param name="isLocal"></param>
        /// <param name="isTop"></param>
        /// <param name="isInsertFirst"></param>
        public void LoadMusicListUI(SongInfo songInfo, bool isLocal, bool isTop, bool isInsertFirst)
        {
            //grid
            Grid grid = new Grid();
            // The ID is stored as a string in Tag, and every lookup parses it back with new
            // Guid(Tag.ToString()), so rows without a GUID tag must not be added to these panels.
            grid.Tag = songInfo.ID.ToString();
            grid.MouseEnter += new System.Windows.Input.MouseEventHandler(Grid_MouseEnter);
            grid.MouseLeave += new System.Windows.Input.MouseEventHandler(Grid_MouseLeave);
            grid.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Grid_MouseLeftButtonDown);
            // The row layout built here is relied on elsewhere: Children[0] is the title/artist
            // StackPanel, Children[1] is the icon Grid, and Children[2] is the Border.
            grid.Style = Resources["musicGrid"] as Style;
            //stackPanel
            StackPanel stackPanel = new StackPanel();
            stackPanel.Style = Resources["musicStackPanel"] as Style;

            // The title goes first in the StackPanel. SetCurrentMusicUI later inserts a play icon
            // ahead of it, which pushes it to index 1.
            TextBlock textBlockgq = new TextBlock();
            textBlockgq.Style = Resources["musicgqTextBlock"] as Style;
            textBlockgq.ToolTip = songInfo.Title;
            textBlockgq.Text = songInfo.Title;
            TextBlock textBlockgs = new TextBlock();
            textBlockgs.Style = Resources["musicgsTextBlock"] as Style;
            textBlockgs.ToolTip = songInfo.Artist;
            textBlockgs.Text = songInfo.Artist;
            stackPanel.Children.Add(textBlockgq);
            stackPanel.Children.Add(textBlockgs);
            //Grid
            Grid musicGrid = new Grid();
            musicGrid.Style = Resources["musicoperGrid"] as Style;

            //ringImage
            Image ringImage = new Image();
            ringImage.ToolTip = "彩铃";
            ringImage.Style = Resources["musiccailingImage"] as Style;
            ringImage.MouseEnter += new System.Windows.Input.MouseEventHandler(musiccailing_MouseEnter);
            ringImage.MouseLeave += new System.Windows.Input.MouseEventHandler(musiccailing_MouseLeave);
            ringImage.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(musicCailing_MouseLeftButtonDown);
            // The ring image is always the first icon, so for local rows the delete image lands at
            // index 1, where ShowMusicDeleteImage and HiddenMusicDeleteImage look for it.
            musicGrid.Children.Add(ringImage);
            //deleteImage
            if (isLocal)
            {
                Image deleteImage = new Image();
                deleteImage.ToolTip = "删除";
                deleteImage.Style = Resources["musicdeleteImage"] as Style;
                deleteImage.MouseEnter += new System.Windows.Input.MouseEventHandler(musicdelete_MouseEnter);
                deleteImage.MouseLeave += new System.Windows.Input.MouseEventHandler(musicdelete_MouseLeave);
                deleteImage.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(musicDelete_MouseLeftButtonDown);
                // The delete icon starts out Hidden rather than Collapsed, so the row layout does
                // not shift when Grid_MouseEnter shows it.
                deleteImage.Visibility = Visibility.Hidden;
                musicGrid.Children.Add(deleteImage);
            }

            //border
            Border border = new Border();
            border.Style = Resources["musicBorder"] as Style;

            grid.Children.Add(stackPanel);
            grid.Children.Add(musicGrid);
            grid.Children.Add(border);
            // Web rows have no delete icon and are always appended. Local rows can instead go to
            // the top, so newly added files appear first.
            if (isLocal)
            {
                if (isTop)
                {
                    // The scroll is reset before the insert, so a row placed at index 0 is in
                    // view.
                    localMusicScroll.ScrollToTop();
                }
                if (isInsertFirst)
                {
                    localMusicList.Children.Insert(0, grid);
                }
                else
                {
                    localMusicList.Children.Add(grid);
                }
            }
            else
            {
                webMusicList.Children.Add(grid);
            }
        }

        /// <summary>
        /// 加载彩铃歌曲列表数据
        /// </summary>
        /// <param name="songInfo"></param>
        public void LoadCalLingMusicUI(SongInfo songInfo)
        {
            //grid
            Grid grid = new Grid();
            // Ring rows use the same Tag, hover and click wiring as the music rows, so
            // Grid_MouseLeftButtonDown handles them too.
            grid.Tag = songInfo.ID.ToString();
            grid.MouseEnter += new System.Windows.Input.MouseEventHandler(Grid_MouseEnter);
            grid.MouseLeave += new System.Windows.Input.MouseEventHandler(Grid_MouseLeave);
            grid.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Grid_MouseLeftButtonDown);
            grid.Style = Resources["musicGrid"] as Style;
            //stackPanel
            StackPanel stackPanel = new StackPanel();
            stackPanel.Style = Resources["musicStackPanel"] as Style;

            TextBlock textBlockgq = new TextBlock();
            textBlockgq.Style = Resources["musicgqTextBlock"] as Style;
            textBlockgq.ToolTip = songInfo.Title;
            textBlockgq.Text = songInfo.Title;
            TextBlock textBlockgs = new TextBlock();
            textBlockgs.Style = Resources["musicgsTextBlock"] as Style;
            textBlockgs.ToolTip = songInfo.Artist;
            textBlockgs.Text = songInfo.Artist;
            stackPanel.Children.Add(textBlockgq);
            stackPanel.Children.Add(textBlockgs);
            //Grid
            Grid musicGrid = new Grid();
            musicGrid.Style = Resources["musicoperGrid"] as Style;

            //geCaiImage
            if (songInfo.ringtype == RingType.GE_CAI)
            {
                Image geCaiImage = new Image();
                geCaiImage.ToolTip = "个彩";
                geCaiImage.Style = Resources["musicCaiLingGeCaiImage"] as Style;
                musicGrid.Children.Add(geCaiImage);
            }
            //setRingImage
            Image setRingImage = new Image();
            setRingImage.ToolTip = "设置彩铃";
            setRingImage.Style = Resources["musicCaiNextImage"] as Style;
            // The set-ring image is the only clickable icon on a ring row. It passes the row ID to
            // OpenRing through musicCaiNextImage_MouseLeftButtonDown.
            setRingImage.MouseLeftButtonDown += new MouseButtonEventHandler(musicCaiNextImage_MouseLeftButtonDown);
            musicGrid.Children.Add(setRingImage);
            
            //border
            Border border = new Border();
            border.Style = Resources["musicBorder"] as Style;

            grid.Children.Add(stackPanel);
            grid.Children.Add(musicGrid);
            grid.Children.Add(border);
            musicCaiLingList.Children.Add(grid);
        }

        #endregion
        #region 清除和歌曲列表元素播放图标
        /// <summary>
        /// 清除正在播放意义的UI标识
        /// </summary>
        /// <param name="panel"></param>
        public void ClearPlayMusicUIIcon(StackPanel panel)
        {
            // A play icon is present when the row StackPanel's first child is an Image. The method
            // removes the first icon it finds and restores the 18-unit left indent that
            // SetCurrentMusicUI set to 0.
            UIElementCollection objList = panel.Children;
            foreach (object o in objList)
            {
                Grid grid = o as Grid;
                StackPanel stacke = grid.Children[0] as StackPanel;
                Image image = stacke.Children[0] as Image;
                if (image != null)
                {
                    stacke.Children.Remove(image);
                    TextBlock textBlock = stacke.Children[0] as TextBlock;
                    textBlock.Margin = new Thickness(18, 0, 0, 0);
                    // The loop stops after the first marked row, so at most one icon is cleared
                    // per call.
                    return;
                }
            }
        }

        /// <summary>
        /// 清除自制铃声播放图标
        /// </summary>
        /// <param name="panel"></param>
        public void ClearPlayDiyMusicUIIcon(StackPanel panel)
        {
            // Every row in the panel is restyled, so any set-ring image that was switched to a
            // playing style goes back to the normal musicCaiNextImage style.
            UIElementCollection objList = panel.Children;
            foreach (object o in objList)
            {
                Grid grid = o as Grid;
                Grid gridone = grid.Children[1] as Grid;
                // Restyles the last child of each row's musicGrid, the set-ring image (个彩 rows
                // have the badge first).
                Image image = gridone.Children[gridone.Children.Count - 1] as Image;
                image.Style = Resources["musicCaiNextImage"] as Style;
            }
        }
        /// <summary>
        /// 设置正在播放的歌曲UI
        /// </summary>
        /// <param name="SongId"></param>
        /// <param name="panel"></param>
        public void SetCurrentMusicUI(Guid SongId, StackPanel panel)
        {
            // The matching row gets a play image at index 0 of its StackPanel. The title then
            // moves to index 1 and loses its indent, which keeps icon and title aligned.
            UIElementCollection objList = panel.Children;
            foreach (object o in objList)
            {
                Grid grid = o as Grid;
                if (new Guid(grid.Tag.ToString()) == SongId)
                {
                    StackPanel stacke = grid.Children[0] as StackPanel;
                    Image image = new Image();
                    image.Style = Resources["musicplayImage"] as Style;
                    stacke.Children.Insert(0, image);
                    TextBlock textBlock = stacke.Children[1] as TextBlock;
                    textBlock.Margin = new Thickness(0, 0, 0, 0);
                    return;
                }
            }
        }

        /// <summary>
        /// 设置正在播放自制铃声UI
        /// </summary>
        /// <param name="SongId"></param>
        /// <param name="panel"></param>
        public void SetCurrentDiyMusicUI(Guid SongId, StackPanel panel)
        {
            
        }

        #endregion

        #region 清除和删除歌曲列表元素
        /// <summary>
        /// 按ID删除对应UI显示，返回是否删除成功
        /// </summary>
        /// <param name="SongId"></param>
        /// <returns></returns>
        private bool ClearMusicUIByID(Guid SongId, out bool isAllowSetNextMusic)
        {
            // Removing the row inside the loop is fine, because each removal path returns at once
            // and the enumeration is never resumed.
            UIElementCollection objList = localMusicList.Children;
            foreach (object o in objList)
            {
                Grid grid = o as Grid;
                if (new Guid(grid.Tag.ToString()) == SongId)
                {
                    //判断是否是正在播放的歌曲
                    if (null != MusicViewHandle.currentPlayLocalSong && SongId == MusicViewHandle.currentPlayLocalSong.ID)
                    {
                        if (MusicViewHandle.isPlayMusic)
                        {
                            isAllowSetNextMusic = false;
                            //正在播放歌曲不允许删除
                            new AlertMsgBox("提示", "正在播放的歌曲无法进行删除",this);
                            return false;
                        }
                        else
                        {
                            //可以播放下一首歌曲
                            isAllowSetNextMusic = true;
                            localMusicList.Children.Remove(grid);
                            return true;
                        }
                    }
                    else
                    {
                        isAllowSetNextMusic = false;
                        localMusicList.Children.Remove(grid);
                        return true;
                    }
                }
            }
            // If no row has the ID, nothing is removed, the method returns false, and the caller
            // leaves the database and list alone.
            isAllowSetNextMusic = false;
            return false;
        }
        /// <summary>
        /// 清除除了正在播放的所有本地列表UI
        /// </summary>
        /// <returns></returns>
        public List<Guid> ClearAllMusicUIButCurrentPlay(out String currentPlayId)
        {
            // The row that still carries the play icon is kept and its Tag is reported through
            // currentPlayId. When no row is marked, currentPlayId is String.Empty.
            String playingId = String.Empty;
            List<Guid> idList = new List<Guid>();
            UIElementCollection objList = localMusicList.Children;
            List<UIElement> list = new List<UIElement>();
            foreach (object o in objList)
            {
                Grid grid = o as Grid;
                StackPanel stackPanel = grid.Children[0] as StackPanel;
                Image tempImg = stackPanel.Children[0] as Image;
                if (tempImg == null)
                {
                    list.Add(grid);
                    idList.Add(new Guid(grid.Tag.ToString()));
                }
                else
                {
                    playingId = grid.Tag.ToString();
                }
            }
            // Rows are removed in a second pass, so the panel is not modified while it is being
            // enumerated.
            foreach (UIElement ut in list)
            {
                localMusicList.Children.Remove(ut);
            }
            currentPlayId = playingId;
            return idList;
        }
        /// <summary>
        /// 显示删除图标
        /// </summary>
        /// <param name="grid"></param>
        private void ShowMusicDeleteImage(Grid grid)
        {
            // This relies on the local row layout, where the delete image is the second child of
            // the icon Grid.
            Grid gridOne = grid.Children[1] as Grid;
            Image image = gridOne.Children[1] as Image;
            image.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 隐藏删除图标
        /// </summary>
        private void HiddenMusicDeleteImage()
        {
            // Only the first visible delete icon is hidden. This works because Grid_MouseEnter
            // shows at most one at a time.
            UIElementCollection objList = localMusicList.Children;
            foreach (object o in objList)
            {
                Grid grid = o as Grid;
                Grid gridOne = grid.Children[1] as Grid;
                Image image = gridOne.Children[1] as Image;
                if (image.Visibility == Visibility.Visible)
                {
                    image.Visibility = Visibility.Hidden;
                    return;
                }
            }
        }
        #endregion
        #region 登陆按钮函数

        #region 倒计时回掉函数
        /// <summary>
        /// 验证码倒计时回掉函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PersonDjsUI(object sender,EventArgs e)
        {
            // The label shows the current count, then the count is decremented. Starting from 60,
            // the ticks show 60 down to 0, and on the 61st tick the count reaches -1, the timer
            // stops, the count resets to 60 and the label returns to the clickable 重新获取 text.
            personYanzhenmaTextBlock.Text = personNum + "s后重新发送";
            personYanzhenmaTextBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bababa"));
            personYanzhenmaTextBlock.FontSize = 14;
            personYanzhenmaTextBlock.Cursor = Cursors.Arrow;
            personNum--;
            if (personNum < 0)
            {
                personTimer.Stop();
                personNum = 60;
                // The click handler accepts a request only when the label text is exactly 重新获取 or
                // 发送验证码, so the countdown text itself blocks repeated requests.
                personYanzhenmaTextBlock.Text = "重新获取";
                personYanzhenmaTextBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5FABE6"));
                personYanzhenmaTextBlock.FontSize = 15;
                personYanzhenmaTextBlock.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Works the same way as PersonDjsUI, but drives the company form's label, counter and
        /// timer.
        /// </summary>
        private void CompanyDjsUI(object sender, EventArgs e)
        {
            companyYanzhenmaTextBlock.Text = companyNum + "s后重新发送";
            companyYanzhenmaTextBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bababa"));
            companyYanzhenmaTextBlock.FontSize = 14;
            companyYanzhenmaTextBlock.Cursor = Cursors.Arrow;
            companyNum--;
            if (companyNum < 0)
            {
                companyTimer.Stop();
                companyNum = 60;
                companyYanzhenmaTextBlock.Text = "重新获取";
                companyYanzhenmaTextBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5FABE6"));
                companyYanzhenmaTextBlock.FontSize = 15;
                companyYanzhenmaTextBlock.Cursor = Cursors.Hand;
            }
        }
        #endregion
        #region 校验手机号
        /// <summary>
        /// An empty value and a malformed value each show their own alert. The pattern needs 11
        /// digits: a 1, then 3, 5, 7 or 8, then nine more digits. A number starting with 16, or one
        /// with 10 digits, fails.
        /// </summary>
        private bool CheckPhone(String phone)
        {
            if (String.IsNullOrEmpty(phone))
            {
                new AlertMsgBox("提示","请输入手机号",this);
                return false;
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(phone, @"^1[3578][0-9]{9}$"))
            {
                new AlertMsgBox("提示", "该手机号无效", this);
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitYanZhengMa()
        {
            // The boxes are emptied, so they show their hints (Mask in Music.xaml) until typed
            // into. The send-code labels are reset to the exact strings the click handlers accept,
            // and the countdowns go back to 60 so a reopened form can request a code at once.
            personCailingPhone.Text = "";
            // The two forms are reset independently, so both can be reopened cleanly no matter
            // which one was used last.
            personCailingyanzhengma.Text = "";

            companyCailingPhone.Text = "";
            companyCailingyanzhengma.Text = "";

            companyYanzhenmaTextBlock.Text = "发送验证码";
            companyYanzhenmaTextBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5FABE6"));
            companyYanzhenmaTextBlock.FontSize = 15;
            companyYanzhenmaTextBlock.Cursor = Cursors.Hand;

            personYanzhenmaTextBlock.Text = "发送验证码";
            personYanzhenmaTextBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5FABE6"));
            personYanzhenmaTextBlock.FontSize = 15;
            personYanzhenmaTextBlock.Cursor = Cursors.Hand;

            // The timers are created only after a successful request, so either one can still be
            // null here.
            if (personTimer != null)
            {
                personTimer.Stop();
            }
            if (companyTimer != null)
            {
                companyTimer.Stop();
            }
            personNum = 60;
            companyNum = 60;
        }

        #region 鼠标移入移出效果
        /// <summary>
        /// 鼠标移出歌曲行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // MouseLeave is a direct event raised on the row itself, so Source is the row Grid.
            Grid grid = e.Source as Grid;
            grid.Background = Brushes.White;
            HiddenMusicDeleteImage();
        }

        /// <summary>
        /// 鼠标移入歌曲行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Grid grid = e.Source as Grid;
            // The row is highlighted on enter. The delete icon is shown only while the local list
            // is active, because only local rows have one at index 1.
            grid.Background = new SolidColorBrush(Color.FromRgb(233, 233, 233));
            //本地列表显示删除图标
            if (MusicViewHandle.musicListType == MusicListType.LOCAL_LIST)
            {
                ShowMusicDeleteImage(grid);
            }
        }

        /// <summary>
        /// The ring and delete icons swap their bitmap on hover using relative skin paths. Their
        /// leave handlers restore the normal image.
        /// </summary>
        private void musiccailing_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (e.Source as Image).Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/musiccailingenter.png", UriKind.RelativeOrAbsolute));
        }

        private void musiccailing_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (e.Source as Image).Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/musiccailing.png", UriKind.RelativeOrAbsolute));
        }

        private void musicdelete_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (e.Source as Image).Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/musiccloseenter.png", UriKind.RelativeOrAbsolute));
        }

        private void musicdelete_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (e.Source as Image).Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Music/musicclose.png", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// The confirm and cancel buttons switch between their normal and hover styles from this
        /// window's resources.
        /// </summary>
        private void sure_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (e.Source as Button).Style = Resources["sureEnterButton"] as Style;
        }

        private void sure_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (e.Source as Button).Style = Resources["sureButton"] as Style;
        }

        private void cancel_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (e.Source as Button).Style = Resources["cancelEnterButton"] as Style;
        }

        private void cancel_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (e.Source as Button).Style = Resources["cancelButton"] as Style;
        }
        #endregion
        
        #region 获取验证码函数
        /// <summary>
        /// 获取验证码函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void getyanzhengma_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The phone number is checked first, then the label gate, and only then is a code
            // requested. The countdown starts only when the handle reports success, so a failed
            // request leaves the label clickable.
            String phone = personCailingPhone.Text.Trim();
            //首先校验手机号
            if (!CheckPhone(phone))
            {
                return;
            }
            String content = personYanzhenmaTextBlock.Text;
            if ((content != "重新获取") && (content != "发送验证码"))
            {
                return;
            }
            Boolean isSuccess = musicViewHandle.IsGetPasswordSuccess(phone);
            if(isSuccess)
            {
                //获取验证码成功，开启定时器
                personTimer = new DispatcherTimer();
                // Each one-second tick runs PersonDjsUI on the UI thread, because a
                // DispatcherTimer raises Tick on its dispatcher.
                personTimer.Interval = new TimeSpan(0, 0, 1);
                personTimer.Tick += new EventHandler(PersonDjsUI);
                personTimer.Start();
            }
        }

        /// <summary>
        /// 企业铃音请求验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void getyanzhengmaOpt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Follows the same steps as the personal form, but uses the company phone box, label
            // and timer.
            String phone = companyCailingPhone.Text.Trim();
            //首先校验手机号
            if (!CheckPhone(phone))
            {
                return;
            }
            String content = companyYanzhenmaTextBlock.Text;
            if ((content != "重新获取") && (content != "发送验证码"))
            {
                return;
            }
            Boolean isSuccess = musicViewHandle.IsGetPasswordSuccess(phone);
            if (isSuccess)
            {
                //获取验证码成功，开启定时器
                companyTimer = new DispatcherTimer();
                companyTimer.Interval = new TimeSpan(0, 0, 1);
                companyTimer.Tick += new EventHandler(CompanyDjsUI);
                companyTimer.Start();
            }
        }
        #endregion
        #region 确认登陆个人铃音
        /// <summary>
        /// 确认登陆个人铃音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sureEnterLogin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //校验手机号和验证码
            String phone = personCailingPhone.Text.Trim();
            // Only emptiness is checked here. The phone format is not checked again, so CheckPhone
            // runs only when a code is requested.
            String yanzhengma = personCailingyanzhengma.Text.Trim();
            if ((String.IsNullOrEmpty(phone)) || (String.IsNullOrEmpty(yanzhengma)))
            {
                new AlertMsgBox("提示", "手机号码或验证码不能为空",this);
                return;
            }
            musicViewHandle.LoginPersonRing(phone,yanzhengma);
        }

        /// <summary>
        ///  点击登陆事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sureEnterOptRingLogin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same empty check as the personal login, but it logs in through LoginOptRing.
            String phone = companyCailingPhone.Text.Trim();
            String yanzhengma = companyCailingyanzhengma.Text.Trim();
            if ((String.IsNullOrEmpty(phone)) || (String.IsNullOrEmpty(yanzhengma)))
            {
                new AlertMsgBox("提示", "手机号码或验证码不能为空", this);
                return;
            }
            musicViewHandle.LoginOptRing(phone, yanzhengma);
        }

        /// <summary>
        /// 提交订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sureEnterPersonRing_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This confirm button submits the order directly and reads no fields from the form.
            musicViewHandle.OpenRingBussiness();
        }

        #endregion
        #region 取消
        /// <summary>
        /// Every cancel and result button comes back here, which puts the window back on the DIY
        /// ring list view.
        /// </summary>
        private void cancelButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //设置显示彩铃列表
            MusicViewHandle.musicListType = MusicListType.DIY_RING_LIST;
            musicViewHandle.SetShowMusicGrid();
        }
        #endregion
        #endregion
        #region 窗口UI函数
        #region 关闭窗口
        //最小化窗口
        private void musicMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Minimizing and hiding are both handled by MusicViewHandle, so this window keeps no
            // visibility state of its own.
            musicViewHandle.MinMusicWindow();
        }

        //关闭窗口
        private void musicClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The window is hidden, not closed, so the single instance can be shown again.
            musicViewHandle.HiddenMusicWindow();
            //移除试听媒体
            MediaElement element = musicPlayGrid.Children[0] as MediaElement;
            // After this removal, musicPlayGrid.Children[0] is the controls StackPanel until
            // MusicViewHandle.ShowMusicWindow puts a new element back with CreateMediaElement.
            // Window_Closing does not remove the element.
            if (element != null)
            {
                musicPlayGrid.Children.Remove(element);
            }
        }

        #endregion
        #region 增加按钮
        /// <summary>
        /// 添加本地音乐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addmusic_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //停止隐藏界面定时器
            musicViewHandle.StopTimerByHiddenMusic();
            // The auto-hide timer is stopped before the dialog opens, so the window stays up while
            // the user picks files. It is restarted at the end of the worker thread.
            Microsoft.Win32.OpenFileDialog open = new Microsoft.Win32.OpenFileDialog();
            open.Title = "打开文件";
            open.Filter = "文件（.mp3）|*.mp3";
            open.Multiselect = true;
            if (open.ShowDialog() == true)
            {
                //判断当前列表中是否已存在播放歌曲
                Thread t = new Thread(delegate()
                {
                    // Whether the list was empty is captured before any insert, so that the
                    // current song is set only when nothing was there before.
                    bool isExistCurrentSong = false;
                    if (MusicViewHandle.localSongList.Count != 0)
                    {
                        isExistCurrentSong = true;
                    }
                    List<SongInfo> songList = new List<SongInfo>();
                    for (int i = 0; i < open.FileNames.Length; i++)
                    {
                        // Reading MP3 tags runs on the worker thread. Each song gets a fresh GUID,
                        // and that GUID becomes its row Tag and its lookup key.
                        SongInfo songInfo = musicViewHandle.GetMp3Info(open.FileNames[i]);
                        songInfo.ID = Guid.NewGuid();
                        songInfo.MusicType = MusicType.GENERAL;
                        songList.Add(songInfo);
                        // songInfo is declared inside the loop, so each queued lambda builds the
                        // row for its own song. Rows must be created on the UI thread, which is
                        // why BeginInvoke is used here.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            LoadMusicListUI(songInfo, true, true, true);
                        }));
                        // Each file goes to the front of the list, which matches the row inserted
                        // at index 0. Picking A, B and C leaves the order C, B, A, and C becomes
                        // current when the list was empty.
                        MusicViewHandle.localSongList.Insert(0, songInfo);
                    }
                    // The database receives the songs in the order they were selected, in one
                    // batch after the loop.
                    musicViewHandle.BatchInsertMusic(songList);
                    //没有播放的歌曲
                    if (!isExistCurrentSong)
                    {
                        //设置当前歌曲为UI第一个歌曲
                        MusicViewHandle.currentPlayLocalSong = MusicViewHandle.localSongList[0];
                    }
                    //开启界面隐藏定时器
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        musicViewHandle.HiddenMusicWindowByTimer();
                    }));
                });
                t.Start();
            }
        }
        #endregion
        #region 本地列表按钮和网络列表按钮
        /// <summary>
        /// 点击本地列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void list_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the tab that is already active does nothing. Otherwise the list type is
            // switched first, because SetMusicHeaderUI and SetShowMusicGrid read it.
            if (MusicViewHandle.musicListType == MusicListType.LOCAL_LIST)
            {
                return;
            }
            //设置列表
            MusicViewHandle.musicListType = MusicListType.LOCAL_LIST;
            //UI跳转
            musicViewHandle.SetMusicHeaderUI();
            //设置显示固定网格
            musicViewHandle.SetShowMusicGrid();
        }
        /// <summary>
        /// 点击网络列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void web_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mirrors the local tab handler, but switches to WEB_LIST.
            if (MusicViewHandle.musicListType == MusicListType.WEB_LIST)
            {
                return;
            }
            //设置列表
            MusicViewHandle.musicListType = MusicListType.WEB_LIST;
            //UI跳转
            musicViewHandle.SetMusicHeaderUI();
            //设置显示固定网格
            musicViewHandle.SetShowMusicGrid();
        }

        #endregion
        #region 彩铃列表播放按钮
        /// <summary>
        /// This acts only while a ring list is shown. It resets the media, returns to the local
        /// list with isPlayMusic cleared, and then calls PlayOrPause.
        /// </summary>
        private void mediaList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((MusicViewHandle.musicListType == MusicListType.DIY_RING_LIST) ||
                (MusicViewHandle.musicListType == MusicListType.OPT_RING_LIST))
            {
                //重置独立铃音状态
                musicViewHandle.InitMediaState();
                MusicViewHandle.musicListType = MusicListType.LOCAL_LIST;
                MusicViewHandle.isPlayMusic = false;
                //UI渲染成暂停状态
                musicViewHandle.SetMusicHeaderUI();
                musicViewHandle.SetShowMusicGrid();
                //按本地为暂停
                musicViewHandle.PlayOrPause();
            }
        }
        #endregion
        #region 回退播放列表
        /// <summary>
        /// Unlike mediaList_MouseLeftButtonDown, this runs from any list type: the same reset is
        /// followed by PlayOrPause on the local list.
        /// </summary>
        private void lblPlayList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            musicViewHandle.InitMediaState();
            MusicViewHandle.musicListType = MusicListType.LOCAL_LIST;
            MusicViewHandle.isPlayMusic = false;
            //UI渲染成暂停状态
            musicViewHandle.SetMusicHeaderUI();
            musicViewHandle.SetShowMusicGrid();
            //按本地逻辑播放
            musicViewHandle.PlayOrPause();
        }
        #endregion
        #region 同步试听与播放冲突逻辑
        /// <summary>
        /// 播放试听与播放点击逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void musicCailing_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The handler walks from the icon to the icon Grid to the row Grid to get the song ID.
            // This depends on the row layout built in LoadMusicListUI.
            Image image = e.Source as Image;
            Grid gridOne = image.Parent as Grid;
            Grid grid = gridOne.Parent as Grid;
            Guid guid = new Guid(grid.Tag.ToString());
            //查找歌曲Info
            SongInfo songInfo = new SongInfo();
            if (MusicViewHandle.musicListType == MusicListType.LOCAL_LIST)
            {
                // List.Find returns null when no song has the ID, and that null is passed straight
                // to PlayCurrentDiyRing.
                songInfo = MusicViewHandle.localSongList.Find(c => c.ID == guid);
            }
            else
            {
                songInfo = MusicViewHandle.webSongList.Find(c => c.ID == guid);
            }
            // The clicked image is handed over, so the handle can change that exact icon while the
            // preview plays.
            musicViewHandle.PlayCurrentDiyRing(songInfo, false, image);

        }
        /// <summary>
        /// 设置个性铃音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void musicCaiNextImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ring rows have the same icon-to-row nesting, so the same parent walk gives the song
            // ID for OpenRing.
            Image image = e.Source as Image;
            Grid gridOne = image.Parent as Grid;
            Grid grid = gridOne.Parent as Grid;
            Guid guid = new Guid(grid.Tag.ToString());
            musicViewHandle.OpenRing(guid);
        }
        #endregion
        #region 选中一首歌曲(鼠标左键双击，播放音乐)
        /// <summary>
        /// 选中一首歌
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //获取鼠标它点击的元素
            object src = e.Source;
            // The click can come from the row itself, its text or its border. Images are ignored,
            // so a click on the ring, delete or play icon does not also start a song.
            Grid gird = src as Grid;
            Image image = src as Image;
            TextBlock textBlock = src as TextBlock;
            Border border = src as Border;
            //如果点击的是图片则不进行播放
            if (image != null)
            {
                return;
            }
            //如果点击的是文本，则它的上一级为grid
            if (textBlock != null)
            {
                StackPanel stackPanel = textBlock.Parent as StackPanel;
                // A TextBlock sits inside the StackPanel, so the row is two levels up, while a
                // Border is a direct child of the row.
                gird = stackPanel.Parent as Grid;
            }
            else if (border != null)
            {
                gird = border.Parent as Grid;
            }
            //初始化状态
            musicViewHandle.InitMediaState();
            Guid guid = new Guid(gird.Tag.ToString());
            MusicViewHandle.isPlayMusic = false;
            //解决歌曲瞬间在播放
            MediaElement med = musicPlayGrid.Children[0] as MediaElement;
            if (med != null)
            {
                med.Source = null;
            }
            // The song is looked up only in the list that matches the active type. Picking a web
            // song also clears the current local song, and any other list type leaves the current
            // songs unchanged.
            switch (MusicViewHandle.musicListType)
            {
                case MusicListType.LOCAL_LIST:
                    MusicViewHandle.currentPlayLocalSong = MusicViewHandle.localSongList.Find(c => c.ID == guid);
                    break;
                case MusicListType.WEB_LIST:
                    MusicViewHandle.currentPlayLocalSong = null;
                    MusicViewHandle.currentPlayWebSong = MusicViewHandle.webSongList.Find(c => c.ID == guid);
                    break;
                case MusicListType.DIY_RING_LIST:
                    MusicViewHandle.currentPlayDiySong = MusicViewHandle.diyRingSongList.Find(c => c.ID == guid);
                    break;
            }
            musicViewHandle.PlayOrPause();
        }
        #endregion
        #region 删除一首歌曲
        /// <summary>
        /// 删除一首歌曲
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void musicDelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The UI row goes first. ClearMusicUIByID refuses to remove the song that is playing,
            // and the database and list are changed only if that row was actually removed.
            Image image = e.Source as Image;
            Grid gridOne = image.Parent as Grid;
            Grid grid = gridOne.Parent as Grid;
            Guid guid = new Guid(grid.Tag.ToString());
            bool isAllowSetNextMusic = false;
            //删除对应行的UI显示
            if (ClearMusicUIByID(guid, out isAllowSetNextMusic))
            {
                //删除数据库
                musicViewHandle.DeleteById(guid.ToString());
                // 当前集合中是否还存在歌曲
                int index = MusicViewHandle.localSongList.FindIndex(c => c.ID == guid);
                // A new current song is chosen only when the deleted song was current but not
                // playing. Deleting the only song clears everything; deleting the last of several
                // wraps to the first.
                if (isAllowSetNextMusic)
                {
                    //是否删除列表的是最后一个歌曲
                    if ((index == MusicViewHandle.localSongList.Count - 1) && (MusicViewHandle.localSongList.Count == 1))
                    {
                        //已经删除完最后一首歌曲
                        musicViewHandle.ClearMusicListAndUI();
                    }
                    else
                    {
                        //是否删除的是最后一首
                        if (index == MusicViewHandle.localSongList.Count-1)
                        {
                            //回到第一首
                            MusicViewHandle.localSongList.RemoveAt(index);
                            MusicViewHandle.currentPlayLocalSong = MusicViewHandle.localSongList[0];
                            musicViewHandle.InitMediaState();
                        }
                        else
                        {
                            //删除数据对象
                            MusicViewHandle.localSongList.RemoveAt(index);
                            // After RemoveAt, the next song shifts into the same index. Deleting
                            // index 1 of A, B, C makes C current.
                            MusicViewHandle.currentPlayLocalSong = MusicViewHandle.localSongList[index];
                            musicViewHandle.InitMediaState();
                        }
                    }
                }
                else
                {
                    //删除数据对象
                    MusicViewHandle.localSongList.RemoveAt(index);
                }
            }
        }
        #endregion
        #region 清空列表
        /// <summary>
        /// 清空列表的后続逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clearmusic_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //是否在播放正在
            if (MusicViewHandle.isPlayMusic)
            {
                // While music plays, the playing song is kept and the rest are deleted. Otherwise
                // the whole list and its UI are cleared.
                musicViewHandle.DeleteOtherById();
            }
            else
            {
                musicViewHandle.ClearMusicListAndUI();
            }
        }
        #endregion

        #endregion
        #region 播放器UI函数

        #region 试听媒体播放器
        /// <summary>
        /// 媒体初始化函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Element_MediaOpened(object sender, RoutedEventArgs e)
        {
            // The progress slider is set from 0 to the length in seconds, so a 3:30 track gives a
            // Maximum of 210. Media without a known duration leave the range unchanged.
            MediaElement element = musicPlayGrid.Children[0] as MediaElement;
            if (element != null)
            {
                Duration duration = element.NaturalDuration;
                if (duration.HasTimeSpan)
                {
                    sliderMedia.Minimum = 0;
                    sliderMedia.Maximum = element.NaturalDuration.TimeSpan.TotalSeconds;
                }
            }
        }
        /// <summary>
        /// 当一首播放完成后的事情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Element_MediaEnded(object sender, RoutedEventArgs e)
        {
            
            //播放下一首
            musicViewHandle.InitMediaState();
            // After the media state is reset, the local list advances to the next song, and a
            // finished DIY ring only clears isPlayMusic. Other list types just stop.
            switch (MusicViewHandle.musicListType)
            {
                case MusicListType.LOCAL_LIST:
                    musicViewHandle.PlayNext();
                    break;
                case MusicListType.DIY_RING_LIST:
                    MusicViewHandle.isPlayMusic = false;
                    break;
            }
        }
        /// <summary>
        /// 设置TimeSpan的所用变量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The value is only stored here, so dragging the slider does not seek. A value of 95.5
            // becomes 1 minute 35.5 seconds.
            timeSpan = TimeSpan.FromSeconds(e.NewValue);
        }

        /// <summary>
        /// 当鼠标抬起的时候设置播放媒体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The seek happens once, on mouse release, using the last value stored by
            // MediaSlider_ValueChanged.
            MediaElement element = musicPlayGrid.Children[0] as MediaElement;
            if (element != null)
            {
                element.Position = timeSpan;
            }
        }
        #endregion
        #region 音乐播放按钮逻辑

        /// <summary>
        /// 回退按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void back_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Back, next and play pass straight to the handle, which picks the song based on the
            // current list state.
            musicViewHandle.PlayBack();
        }

        /// <summary>
        /// 下一曲按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void next_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            musicViewHandle.PlayNext();
        }

        /// <summary>
        /// 播放按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void play_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            musicViewHandle.PlayOrPause();
        }
        #endregion

        #endregion 播放器UI函数

        #region 窗体函数

        #region 窗口移动事件
        //窗口位置发生改变
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // Only moves made while this window is being dragged are reported to the main handle,
            // so other changes of position are not passed on.
            if (isMyWindowPress)
            {
                mainViewHandle.ChangeViewLocation(WindowType.RING, this.Left, this.Top);
            }
        }
        //窗口左键抬起
        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button ends the drag and asks the main handle to check the window
            // position.
            isMyWindowPress = false;
            mainViewHandle.CheckLocation();
        }
        //窗口左键按下
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The flag is set before DragMove, so the LocationChanged events raised during the
            // drag are reported.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                isMyWindowPress = true;
                this.DragMove();
            }
        }
        /// <summary>
        /// On leave, the drag flag is reset too, and the scroll bars of all three lists are hidden.
        /// Window_MouseEnter shows them again.
        /// </summary>
        private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            isMyWindowPress = false;
            mainViewHandle.CheckLocation();
            localMusicScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            webMusicScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            CaiLingListScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }
        private void Window_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            localMusicScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            webMusicScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            CaiLingListScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
        #endregion

        #region 关闭窗口
        /// <summary>
        /// Cancelling the close keeps the single instance alive, because a WPF window cannot be
        /// shown again once it has closed. It is hidden instead.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            musicViewHandle.HiddenMusicWindow();
            e.Cancel = true;
        }
        #endregion

        #endregion

    }
}
