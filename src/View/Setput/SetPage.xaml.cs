/*
 * A settings window that slides in from the right edge of the work area and is reached through a
 * lazily created single instance. Clicking a section header works like an accordion: only one
 * second-level pane is open at a time, and opening one asks SetView to fill it with stored values.
 * Changes in the panes are saved through SetView as they happen. ComboBox handlers ignore the
 * first selection change after their init flag is set. The reminder list for the date in showTime
 * is held in RemindListStackPanel as pairs of a row followed by a border, and the edit, delete and
 * form handlers rely on that pairing and on each row Grid's Tag holding the reminder ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Com.Milefen.Common;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;
using Main.View.Alert;
using Main.View.Music;
using System.Timers;
namespace Main.View.Setput
{
    /// <summary>
    /// SetPage.xaml 的交互逻辑
    /// </summary>
    public partial class SetPage : Window
    {
        /// <summary>
        /// Facade that every pane uses to load and save its settings; several handlers fetch it
        /// again from GetInstance before saving.
        /// </summary>
        private Main.ImplViewHandle.SetView setView;
        private Main.ImplViewHandle.MainViewHandle mainViewHandle;
        private Main.ImplViewHandle.MusicViewHandle musicViewHandle;
        private Main.ImplViewHandle.RemindViewHandle remindViewHandle;

        /// <summary>
        /// Held for the life of the process, because Window_Closing cancels the close and the
        /// window is only ever hidden.
        /// </summary>
        private static SetPage instance;
        private static readonly object _lock = new object();

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the window exists, and
        /// the inner test stops a second thread that was waiting on the lock from building another
        /// window.
        /// </summary>
        public static SetPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                        instance = new SetPage();
                }
            }

            return instance;
        }

        #region 设置共有方法和变量

        /// <summary>
        /// Used here only by editOkImg_MouseLeftButtonDown, to count how many reminders already
        /// fall on a given minute.
        /// </summary>
        private RemindInfoManager remindInfoManager = new RemindInfoManager();
        /// <summary>
        /// 初始化设置唤醒词ComboBox的ChangeEvent 是否发生改变
        /// </summary>
        public bool isInitChange = true;
        /// <summary>
        /// Same one-shot skip as isInitChange, but for the wake-up name ComboBox.
        /// </summary>
        public bool isInitWakeNameChange = true;
        /// <summary>
        /// 初始化提醒设置ComboBox的ChangeEvent是否发生改变
        /// </summary>
        public bool isInitRemindChange = true;
        /// <summary>
        /// Day whose reminders are listed, as yyyy-MM-dd. It starts as the day the window was
        /// built, changes when a calendar date is picked, and is the date part joined to the
        /// entered time when a reminder is saved.
        /// </summary>
        string showTime = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// Sizes the window to the full work-area height and parks it 80 pixels past the work
        /// area's right edge, hidden. ShowSetPage compares Left against exactly WorkArea.Width + 80
        /// to tell that the window is already parked.
        /// </summary>
        public SetPage()
        {
            InitializeComponent();
            Height = SystemParameters.WorkArea.Height;
            this.Top = 0;
            this.Left = SystemParameters.WorkArea.Width + 80;
            setView = Main.ImplViewHandle.SetView.GetInstance();
            this.Visibility = Visibility.Hidden;
            mainViewHandle = Main.ImplViewHandle.MainViewHandle.GetInstance();
            musicViewHandle = Main.ImplViewHandle.MusicViewHandle.GetInstance();
            remindViewHandle = Main.ImplViewHandle.RemindViewHandle.GetInstance();
        }

        /// <summary>
        /// 隐藏设置窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closeSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Slides the panel out and brings the main window back.
            ShowSetPage(false);
            mainViewHandle.ShowWindow();
        }

        /// <summary>
        /// Cancelling the close keeps the single instance usable: a closed WPF Window cannot be
        /// shown again, so it is hidden instead, just as the close button does.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ShowSetPage(false);
            mainViewHandle.ShowWindow();
            e.Cancel = true;
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            // The scroll bar shows only while the pointer is over the window.
            SetScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            SetScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        /// <summary>
        /// 隐藏所有二级设置界面
        /// </summary>
        public void HiddenAllSet()
        {
            this.wakeUpAreaSet.Visibility = Visibility.Hidden;
            this.nameAreaSet.Visibility = Visibility.Hidden;
            this.voiceAreaSet.Visibility = Visibility.Hidden;
            this.resourceAreaSet.Visibility = Visibility.Hidden;
            this.systemAreaSet.Visibility = Visibility.Hidden;
            this.messageAreaSet.Visibility = Visibility.Hidden;
            this.remindAreaSet.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 隐藏所有图片区
        /// </summary>
        public void HiddenAllImage()
        {
            BitmapImage bimg = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/down.png", UriKind.RelativeOrAbsolute));
            this.wakeUpAreaImage.Source = bimg;
            this.nameAreaImage.Source = bimg;
            this.voiceAreaImage.Source = bimg;
            this.resourceAreaImage.Source = bimg;
            this.systemAreaImage.Source = bimg;
            this.messageAreaImage.Source = bimg;
        }

        /// <summary>
        /// Relies on the XAML layout: the clicked header is a StackPanel whose second child is the
        /// arrow image, and its parent area holds the pane as its second child, or as its third
        /// child in messageArea.
        /// </summary>
        private void areaItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StackPanel header = sender as StackPanel;
            Image img = header.Children[1] as Image;
            StackPanel area = header.Parent as StackPanel;
            StackPanel areaSet = area.Children[1] as StackPanel;
            if ("messageArea".Equals(area.Name))
            {
                areaSet = area.Children[2] as StackPanel;
            }

            // Reset every arrow first, so at most the clicked header can end up pointing up.
            HiddenAllImage();

            // A second click on an open section closes it. Opening one closes all others and has
            // SetView load data for the area by its XAML name.
            if (areaSet.Visibility == Visibility.Visible)
            {
                img.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/down.png", UriKind.RelativeOrAbsolute));
                areaSet.Visibility = Visibility.Hidden;
            }
            else
            {
                HiddenAllSet();
                areaSet.Visibility = Visibility.Visible;
                img.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/up.png", UriKind.RelativeOrAbsolute));
                setView.ShowSetDataUI(area.Name);
            }
        }

        /// <summary>
        /// 唤醒开关设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wakeUpImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The on/off state is read back from the image's own source path, so the picture is
            // both display and state. Turning the switch on shows the wake-up choices and saves
            // true; turning it off hides them and saves false.
            Image img = e.Source as Image;
            bool isWake = false;
            if (img.Source.ToString().Contains("on.png"))
            {
                img.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/off.png", UriKind.RelativeOrAbsolute));
                this.isWakeSelectGrid.Visibility = Visibility.Hidden;
            }
            else
            {
                img.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/on.png", UriKind.RelativeOrAbsolute));
                this.isWakeSelectGrid.Visibility = Visibility.Visible;
                isWake = true;
            }

            setView.SaveWakeUpByIsWake(isWake);
        }

        /// <summary>
        /// 设置开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only toggles the nickname input box; nothing is stored here, since SaveAreaSet does
            // the saving.
            Image img = e.Source as Image;
            if (img.Source.ToString().Contains("on.png"))
            {
                img.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/off.png", UriKind.RelativeOrAbsolute));
                this.nameAreaInput.Visibility = Visibility.Hidden;
            }
            else
            {
                img.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/on.png", UriKind.RelativeOrAbsolute));
                this.nameAreaInput.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 昵称保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Shows how many of 10 characters remain, so a 3-character nickname displays 7. It
            // updates only while the window is visible.
            if (Visibility == Visibility.Visible)
            {
                int length = nameTextBox.Text.ToString().Length;
                this.textBlockNum.Text = (10 - length) + "";
            }
        }

        #endregion 公共方法和函数

        #region 提醒方法

        /// <summary>
        /// 加载设置日程信息
        /// </summary>
        /// <param name="messageInfos"></param>
        public void LoadMessageListUI(List<MessageInfo> messageInfos)
        {
            // The pane is cleared only when new items arrive, so an empty list leaves earlier
            // messages on screen.
            if (messageInfos.Count > 0)
            {
                messageAreaSet.Children.Clear();
            }
            foreach (var info in messageInfos)
            {
                // Each message becomes a small stack of content text, time text and a separator
                // border, all styled from window resources.
                StackPanel stackPanel = new StackPanel();
                TextBlock titleTextBlock = new TextBlock();
                //// 内容
                titleTextBlock.Style = this.Resources["MessageItemTitle"] as Style;
                titleTextBlock.Text = info.Content;

                //// 时间
                TextBlock timeTextBlock = new TextBlock();
                timeTextBlock.Style = this.Resources["MessageItemTime"] as Style;
                timeTextBlock.Text = info.Time;

                Border border = new Border();
                border.Style = this.Resources["MessageItemBorder"] as Style;

                stackPanel.Children.Add(titleTextBlock);
                stackPanel.Children.Add(timeTextBlock);
                stackPanel.Children.Add(border);
                messageAreaSet.Children.Add(stackPanel);
            }
            // Scrolls to the end so the newest entries, added last, are in view.
            this.SetScroll.ScrollToEnd();
            messageAreaSet.Visibility = Visibility.Visible;
        }

        #endregion

        #region 界面动画弹出处理

        /// <summary>
        /// 设置页面显示方法
        /// </summary>
        /// <param name="isShow">true显示;false隐藏</param>
        public void ShowSetPage(bool isShow)
        {
            // Slides Left over one second. The animation's held end value is what Left reports
            // afterwards, which is what the early-return tests compare. With a 1920-wide work area
            // and a 400-wide window, the panel rests at 1520 when shown and at 2000 when hidden.
            DoubleAnimation animation = new DoubleAnimation();

            if (isShow)
            {
                mainViewHandle.HideTwoLeftPage(WindowType.SetWin);
                // Setting Topmost on and then off raises the window above others without leaving
                // it permanently topmost.
                this.Topmost = true;
                this.Topmost = false;
                mainViewHandle.TopMostAllWindow();
                // Already at the shown position, so animating again would only replay the slide.
                if (Left == SystemParameters.WorkArea.Width - Width)
                {
                    return;
                }

                animation.From = SystemParameters.WorkArea.Width;
                animation.To = SystemParameters.WorkArea.Width - Width;
                Visibility = Visibility.Visible;
            }
            else
            {
                if (Left == SystemParameters.WorkArea.Width + 80)
                {
                    return;
                }

                animation.From = SystemParameters.WorkArea.Width - Width;
                animation.To = SystemParameters.WorkArea.Width + 80;
                // Visibility is set before the slide-out starts, so the window disappears at once
                // and the animation only moves it back to the parked position.
                Visibility = Visibility.Hidden;
            }

            animation.Duration = new Duration(TimeSpan.Parse("0:0:1"));
            BeginAnimation(Window.LeftProperty, animation);
        }

        #endregion

        #region 二级设置界面数据处理

        /// <summary>
        /// 保存唤醒词设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WakeUpNameSetEvent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves only for real user changes: the window and the wake-up pane must be visible,
            // the box must have items, and the first change after isInitWakeNameChange is set is
            // skipped.
            if (Visibility != Visibility.Visible || this.wakeUpAreaSet.Visibility != Visibility.Visible)
            {
                return;
            }
            if (wakeUpName.Items.Count == 0)
            {
                return;
            }

            if (isInitWakeNameChange)
            {
                isInitWakeNameChange = false;
                return;
            }
            setView = Main.ImplViewHandle.SetView.GetInstance();
            string wakeName = wakeUpName.SelectedValue.ToString();
            ResultMessage<bool, string> result = setView.SaveWakeUpName(wakeName);
            // On success the user is told that a restart is needed before the new wake-up word
            // takes effect.
            if (result.Result)
            {
                new AlertMsgBox("提示", "重启小睿后即可体验新唤醒词", this);
            }
        }

        /// <summary>
        /// 保存热键设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WakeUpHotKeySetEvent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guards as the wake-up name handler, using isInitChange.
            if (Visibility != Visibility.Visible || this.wakeUpAreaSet.Visibility != Visibility.Visible)
            {
                return;
            }
            if (wakeUpHotKey.Items.Count == 0)
            {
                return;
            }

            if (isInitChange)
            {
                isInitChange = false;
                return;
            }
            setView = Main.ImplViewHandle.SetView.GetInstance();
            string hotkey = wakeUpHotKey.SelectedValue.ToString();
            ResultMessage<bool, string> result = setView.SaveWakeUpByHotKey(hotkey);
            // Unlike the wake-up name, success is silent and only a failure shows SetView's
            // message.
            if (!result.Result)
            {
                new AlertMsgBox("提示", result.Message, this);
            }
        }

        /// <summary>
        /// 昵称设置保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveAreaSet(object sender, MouseEventArgs e)
        {
            // Runs on a mouse event and saves the text as it stands whenever the nickname pane is
            // open, so it may save the same value many times.
            if (this.nameAreaSet.Visibility == Visibility.Visible)
            {
                setView.SaveNameSet(nameTextBox.Text.ToString());
            }
        }

        /// <summary>
        /// 语音播报设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VoiceSetEvent_Click(object sender, RoutedEventArgs e)
        {
            // The radio button whose content is "静音" saves broadcasting as off; any other radio
            // button saves it as on, always with the currently selected speaker.
            string personName = voicePersonName.SelectedValue.ToString();
            if ((sender as RadioButton).Content.ToString() == "静音")
            {
                setView.SaveVoiceSet(personName, false);
            }
            else
            {
                setView.SaveVoiceSet(personName, true);
            }
        }

        /// <summary>
        /// 播报人改变时保存播报设置数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VoiceSetEvent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking a speaker saves it with broadcasting on and checks rbtVoice so the radio
            // buttons agree with what was saved.
            if (Visibility == Visibility.Visible && this.voiceAreaSet.Visibility == Visibility.Visible)
            {
                setView = Main.ImplViewHandle.SetView.GetInstance();
                string personName = voicePersonName.SelectedValue.ToString();
                setView.SaveVoiceSet(personName, true);
                rbtVoice.IsChecked = true;
            }
        }

        /// <summary>
        /// 打开资源文件路径设置
        /// </summary>
        public void txtPath(TextBlock textBlock, ResourceType type)
        {

            // An empty path means the dialog gave no folder, so nothing changes.
            string path = getPath();
            if (!string.IsNullOrEmpty(path))
            {
                if (type == ResourceType.Music) //音乐
                {
                    // For music, a drive root such as C:\ is refused, compared case-insensitively
                    // against each drive's root name. Otherwise the music list is rebuilt before
                    // the path is shown and saved.
                    string[] drives = System.IO.DriveInfo.GetDrives().Select(p => p.Name).ToArray();
                    foreach (var v in drives)
                    {
                        if (path.ToLower().Equals(v.ToLower()))
                        {
                            new AlertMsgBox("提示", "不能选择根盘符", this);
                            return;
                        }
                    }
                    SetMusicDataUI(path);
                }
                textBlock.Text = path;
                setView.SaveResourceSet(path, type);
            }
        }

        /// <summary>
        /// Picking the folder already in use leaves the playlist alone. Otherwise the current list
        /// is dropped, using DeleteOtherById while music is playing and ClearMusicListAndUI when it
        /// is not, and the playlist is rebuilt from the new folder.
        /// </summary>
        private void SetMusicDataUI(object path)
        {
            string musicPath = mainViewHandle.GetMusicPath();
            if (!string.IsNullOrEmpty(musicPath) && path.Equals(musicPath))
            {
                return;
            }

            if (Main.ImplViewHandle.MusicViewHandle.isPlayMusic)
            {
                musicViewHandle.DeleteOtherById();
            }
            else
            {
                musicViewHandle.ClearMusicListAndUI();
            }
            musicViewHandle.SetMusicPlayList(path.ToString());
        }

        /// <summary>
        /// The dialog result is not checked; an empty SelectedPath is what signals that no folder
        /// was chosen, and the method then returns an empty string.
        /// </summary>
        private string getPath()
        {
            string path = string.Empty;
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.ShowDialog();
            if (folderBrowserDialog.SelectedPath != string.Empty)
                path = folderBrowserDialog.SelectedPath;
            folderBrowserDialog.Dispose();
            return path;
        }

        /// <summary>
        /// Pen and mouse handlers for the same picker call the same code and mark the event
        /// handled, so the press does not route on to parent elements.
        /// </summary>
        private void imgAppFile_StylusDown(object sender, StylusDownEventArgs e)
        {
            txtPath(txtLocalApp, ResourceType.App);
            e.Handled = true;
        }

        private void imgAppFile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPath(txtLocalApp, ResourceType.App);
            e.Handled = true;
        }

        private void imgMusicFile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPath(txtLocalMusic, ResourceType.Music);
            e.Handled = true;
        }


        private void imgMusicFile_StylusDown(object sender, StylusDownEventArgs e)
        {
            txtPath(txtLocalMusic, ResourceType.Music);
            e.Handled = true;
        }


        private void imgVideoFile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPath(txtLocalVideo, ResourceType.Video);
            e.Handled = true;
        }

        private void imgVideoFile_StylusDown(object sender, StylusDownEventArgs e)
        {
            txtPath(txtLocalVideo, ResourceType.Video);
            e.Handled = true;
        }


        /// <summary>
        /// 启动项设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SystemSetEvent_Click(object sender, RoutedEventArgs e)
        {
            // closeMode stays 0 when neither close option is checked. isStart defaults to 1 and
            // becomes 0 only when the no-autostart option is checked.
            int closeMode = 0;
            if (rbtSystemHide.IsChecked == true) //隐藏
            {
                closeMode = (int)EnumClass.MinWinExitContral.hide;
            }
            else if (rbtSystemExit.IsChecked == true) //退出
            {
                closeMode = (int)EnumClass.MinWinExitContral.exit;
            }

            int isStart = 1; //开机启动
            if (rbtSystemStart.IsChecked == true)
            {
                isStart = 1;
            }

            if (rbtSystemNoStart.IsChecked == true)
            {
                isStart = 0;
            }

            setView.SaveSystemSet(closeMode, isStart);
        }

        #endregion

        #region 提醒设置保存处理

        private void remindBroadcastImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Uses the same image-path toggle as the wake-up switch and shows or hides
            // isWakeSelectGrid the same way. Only isBroadcast is set on the new config before it
            // is saved.
            Image img = e.Source as Image;
            bool isBroadcast = false;
            if (img.Source.ToString().Contains("on.png"))
            {
                img.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/off.png", UriKind.RelativeOrAbsolute));
                this.isWakeSelectGrid.Visibility = Visibility.Hidden;
            }
            else
            {
                img.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/on.png", UriKind.RelativeOrAbsolute));
                this.isWakeSelectGrid.Visibility = Visibility.Visible;
                isBroadcast = true;
            }
            ReminderConfig reminderConfig = new ReminderConfig();
            reminderConfig.isBroadcast = isBroadcast;
            setView.SaveReminderConfig(reminderConfig);
        }

        private void remindCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same visibility, empty-box and one-shot init guards as the other ComboBoxes, using
            // isInitRemindChange.
            if (Visibility != Visibility.Visible || this.remindAreaSet.Visibility != Visibility.Visible)
            {
                return;
            }
            if (remindCount.Items.Count == 0)
            {
                return;
            }

            if (isInitRemindChange)
            {
                isInitRemindChange = false;
                return;
            }
            ReminderConfig reminderConfig = new ReminderConfig();
            // "一次" maps to "1" and "两次" to "2"; any other choice leaves broadcastTimes unset in
            // the saved config.
            if (remindCount.SelectedValue.ToString() == "一次")
            {
                reminderConfig.broadcastTimes = "1";
            }
            else if (remindCount.SelectedValue.ToString() == "两次")
            {
                reminderConfig.broadcastTimes = "2";
            }
            setView.SaveReminderConfig(reminderConfig);
        }

        private void ImageMain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hides this panel, hides the top pages, toggles the main window and then triggers the
            // microphone, in that order.
            ShowSetPage(false);
            mainViewHandle.HideAllTopPage();
            mainViewHandle.ShowAndHideWindow();
            mainViewHandle.ClickMicro();

        }

        private void remindCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Calendar.ToString() gives the selected date, which is reformatted as the new
            // showTime. The list is then reloaded in read-only form for that day.
            this.showTime = Convert.ToDateTime(sender.ToString()).ToString("yyyy-MM-dd");
            List<RemindInfo> remindInfos = remindViewHandle.GetSelectCalendarRemindList(showTime);
            LoadRemindList(remindInfos);
        }

        #endregion

        #region 设置Reminder的显示与逻辑

        private void AddRemind_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Both buttons are disabled while the form is open, so a second form cannot be
            // stacked. A new RemindInfo has no ID, so the form gets a fresh one.
            SetIsDisableAddRemind(true);
            SetIsDisableEditRemind(true);
            RemindListStackPanel.Children.Insert(0, GetRemindAddItemUI(new RemindInfo()));
        }

        private void EditRemind_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The button's own text holds the mode. "编辑" switches to edit rows and disables Add;
            // "完成" reloads read-only rows and enables Add again.
            TextBlock tb = sender as TextBlock;
            if (tb.Text == "编辑")
            {
                LoadRemindList(null);
                tb.Text = "完成";
                SetIsDisableAddRemind(true);
            }
            else
            {
                List<RemindInfo> remindInfos = remindViewHandle.GetSelectCalendarRemindList(showTime);
                LoadRemindList(remindInfos);
                tb.Text = "编辑";
                SetIsDisableAddRemind(false);
            }
        }

        /// <summary>
        /// The handler is always removed before it might be added again. Removing one that is not
        /// attached does nothing, so repeated enable calls never attach it twice and a click never
        /// runs twice. Grey means disabled; blue means active.
        /// </summary>
        private void SetIsDisableAddRemind(bool isDisable)
        {
            AddRemind.Cursor = Cursors.Arrow;
            AddRemind.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this.AddRemind_MouseLeftButtonDown);
            AddRemind.Foreground = new SolidColorBrush(Color.FromRgb((byte)141, (byte)141, (byte)141));
            AddRemindImg.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/addDisableRemind.png", UriKind.RelativeOrAbsolute));
            AddRemindImg.Cursor = Cursors.Arrow;
            AddRemindImg.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this.AddRemind_MouseLeftButtonDown);
            if (!isDisable)
            {
                AddRemind.Cursor = Cursors.Hand;
                AddRemind.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.AddRemind_MouseLeftButtonDown);
                AddRemind.Foreground = new SolidColorBrush(Color.FromRgb((byte)44, (byte)155, (byte)251));
                AddRemindImg.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/addRemind.png", UriKind.RelativeOrAbsolute));
                AddRemindImg.Cursor = Cursors.Hand;
                AddRemindImg.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.AddRemind_MouseLeftButtonDown);
            }

        }

        /// <summary>
        /// Same remove-then-re-add pattern as SetIsDisableAddRemind, for the Edit button.
        /// </summary>
        public void SetIsDisableEditRemind(bool isDisable)
        {
            EditRemind.Cursor = Cursors.Arrow;
            EditRemind.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this.EditRemind_MouseLeftButtonDown);
            EditRemind.Foreground = new SolidColorBrush(Color.FromRgb((byte)141, (byte)141, (byte)141));
            if (!isDisable)
            {
                EditRemind.Cursor = Cursors.Hand;
                EditRemind.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.EditRemind_MouseLeftButtonDown);
                EditRemind.Foreground = new SolidColorBrush(Color.FromRgb((byte)44, (byte)155, (byte)251));
            }
        }

        private void RemindDeleteLogoImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Rebuilding the edit rows first returns any other row still showing its delete prompt
            // to normal.
            LoadRemindList(null);
            Image editImg = sender as Image;
            Grid grid = editImg.Parent as Grid;
            string id = grid.Tag.ToString();
            List<RemindInfo> remindInfos = remindViewHandle.GetSelectCalendarRemindList(showTime);
            // The grid Tag holds the reminder ID. First throws if the stored list no longer
            // contains it.
            RemindInfo info = remindInfos.First(c => c.ID == id);
            UIElementCollection uIElementCollection = RemindListStackPanel.Children;
            // Borders and other non-Grid children give null from the cast, and reading Tag then
            // throws into the empty catch; that is how the loop steps past them. The matched row
            // is swapped for a delete-prompt row, and the border after it, at i + 1, for the edit
            // border.
            for (int i = 0; i < uIElementCollection.Count; i++)
            {
                try
                {
                    Grid clildGrid = uIElementCollection[i] as Grid;
                    if (id == clildGrid.Tag.ToString())
                    {
                        uIElementCollection.RemoveAt(i);
                        uIElementCollection.Insert(i, GetRemindDeleteItemUI(info));
                        uIElementCollection.RemoveAt(i + 1);
                        uIElementCollection.Insert(i + 1, GetRemindBorderUI(true));
                        break;
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        private void RemindEditImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens a form filled with this reminder at index 0. The form's grid carries the same
            // ID, so the OK handler can match it back to the stored reminder.
            Image editImg = sender as Image;
            Grid grid = editImg.Parent as Grid;
            string id = grid.Tag.ToString();
            List<RemindInfo> remindInfos = remindViewHandle.GetSelectCalendarRemindList(showTime);
            RemindInfo info = remindInfos.FirstOrDefault(c => c.ID == id);
            UIElementCollection uIElementCollection = RemindListStackPanel.Children;
            uIElementCollection.Insert(0, GetRemindAddItemUI(info));
            // The form is a StackPanel, so the search skips it. RemoveAt(i) twice drops the row
            // and then the border that moved up into its place.
            for (int i = 0; i < uIElementCollection.Count; i++)
            {
                try
                {
                    Grid clildGrid = uIElementCollection[i] as Grid;
                    if (id == clildGrid.Tag.ToString())
                    {
                        uIElementCollection.RemoveAt(i);
                        uIElementCollection.RemoveAt(i);
                        break;
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        private void RemindDeleteImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Deletes from the store first, then removes the row and its following border from the
            // list in the same way.
            Image editImg = sender as Image;
            Grid grid = editImg.Parent as Grid;
            string id = grid.Tag.ToString();
            remindViewHandle.DeleteRemind(id);
            UIElementCollection uIElementCollection = RemindListStackPanel.Children;
            for (int i = 0; i < uIElementCollection.Count; i++)
            {
                try
                {
                    Grid clildGrid = uIElementCollection[i] as Grid;
                    if (id == clildGrid.Tag.ToString())
                    {
                        uIElementCollection.RemoveAt(i);
                        uIElementCollection.RemoveAt(i);
                        break;
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        private void editCancelImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Index 0 is always the form inserted by the add or edit click. An edit form (edit
            // mode, "完成") took the reminder's row out, so the edit list is rebuilt instead.
            if (EditRemind.Text == "完成")
            {
                LoadRemindList(null);
            }
            else
            {
                RemindListStackPanel.Children.RemoveAt(0);
            }
            // Closing the form, either way, makes Add and Edit usable again.
            SetIsDisableAddRemind(false);
            SetIsDisableEditRemind(false);
        }

        private void editOkImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The form's grid Tag gives the ID under which GetRemindAddItemUI registered the two
            // input controls.
            Image editImg = sender as Image;
            Grid grid = editImg.Parent as Grid;
            string id = grid.Tag.ToString();
            MaskedTextBox maskedTextBox = this.FindName("NewRemindTime" + id) as MaskedTextBox;
            MaskTextBox maskTextBox = this.FindName("NewRemindContent" + id) as MaskTextBox;
            // The entered HH:mm is joined to showTime, so the reminder always falls on the day
            // being viewed.
            string time = string.Format("{0} {1}", this.showTime, maskedTextBox.Text);
            string content = maskTextBox.Text;
            DateTime dateTime;
            // Checks run in order: the time must parse, the content must not be blank, the moment
            // must lie in the future, and the minute must have room. Each failure shows a message
            // and saves nothing.
            try
            {
                dateTime = DateTime.Parse(time);
            }
            catch (Exception ex)
            {
                new AlertMsgBox("提示", "请重新设置提醒时间", this);
                return;
            }
            if (String.IsNullOrEmpty(content.Trim()))
            {
                new AlertMsgBox("提示", "提醒内容不能为空，请重新设置", this);
                return;
            }
            if (dateTime <= DateTime.Now)
            {
                new AlertMsgBox("提示", "过期消息无法提醒", this);
                return;
            }
            int count = remindInfoManager.GetReminderCount(time);
            // 修改的提醒原本就在这一分钟时，不算它自己
            RemindInfo edited = remindViewHandle.GetSelectCalendarRemindList(showTime).FirstOrDefault(c => c.ID == id);
            // Compared to the minute on both sides. With a maximum of 3 and three reminders at
            // 09:00 including the one being edited, count drops from 3 to 2, and 2 + 1 is not
            // above 3, so the edit is accepted.
            if (edited != null && Convert.ToDateTime(edited.Time).ToString("yyyy-MM-dd HH:mm") == dateTime.ToString("yyyy-MM-dd HH:mm"))
            {
                count--;
            }

            // With ReminderMaxCount of N, a time that already holds N other reminders is rejected.
            if ((count + 1) > Const.ReminderMaxCount)
            {
                //提示界面
                new AlertMsgBox("提示", $"已在此时间有过{Const.ReminderMaxCount}条提醒，建议更换提醒时间", this);
                return;
            }

            List<RemindInfo> remindInfos = remindViewHandle.GetSelectCalendarRemindList(showTime);
            RemindInfo remindInfo = remindInfos.FirstOrDefault(c => c.ID == id);
            // No stored reminder has the form's ID, so this is an add; otherwise it is an edit of
            // that reminder.
            if (remindInfo == null)
            {
                //添加
                remindInfo = new RemindInfo();
                // A new ID is made here; the form's ID only served to find its controls.
                remindInfo.ID = Guid.NewGuid().ToString("N");
                remindInfo.Time = time;
                remindInfo.Content = content;
                remindInfo.InsertCreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                remindViewHandle.InsertRemind(remindInfo);
                remindInfos = remindViewHandle.GetSelectCalendarRemindList(showTime);
                // After an add the read-only list is reloaded, which also enables Add and Edit
                // again.
                LoadRemindList(remindInfos);
            }
            else
            {
                //修改
                remindInfo.Time = time;
                remindInfo.Content = content;
                // An edited reminder has HasReminder reset to false. The editable list is rebuilt,
                // since edits happen in edit mode.
                remindInfo.HasReminder = false;
                remindViewHandle.UpdateRemind(remindInfo);
                LoadRemindList(null);
            }
        }

        /// <summary>
        /// 加载日程信息
        /// </summary>
        /// <param name="reminds"></param>
        public void LoadRemindList(List<RemindInfo> reminds)
        {
            // Null means edit mode: rows are read fresh from the store for showTime as editable
            // Grids, and button states are left as they are. A list gives read-only rows. Either
            // way each row is followed by one border, which keeps the row-and-border pairing the
            // other handlers need.
            RemindListStackPanel.Children.Clear();
            if (reminds == null)
            {
                List<RemindInfo> remindInfos = remindViewHandle.GetSelectCalendarRemindList(showTime);
                foreach (var info in remindInfos)
                {
                    RemindListStackPanel.Children.Add(GetRemindEditItemUI(info));
                    RemindListStackPanel.Children.Add(GetRemindBorderUI(false));
                }
            }
            else
            {
                foreach (var info in reminds)
                {
                    RemindListStackPanel.Children.Add(GetRemindItemUI(info));
                    RemindListStackPanel.Children.Add(GetRemindBorderUI(false));
                }
                // An empty day disables Edit and leaves Add as it was; a non-empty day enables
                // both.
                if (reminds.Count == 0)
                {
                    SetIsDisableEditRemind(true);
                }
                else
                {
                    SetIsDisableAddRemind(false);
                    SetIsDisableEditRemind(false);
                }
            }
        }

        /// <summary>
        /// Read-only row: a StackPanel with no Tag, so the ID searches never match it. Only the
        /// HH:mm part of the time is shown.
        /// </summary>
        private StackPanel GetRemindItemUI(RemindInfo info)
        {
            StackPanel stackPanel = new StackPanel();
            stackPanel.Style = this.Resources["RemindItem"] as Style;
            TextBlock tbTime = new TextBlock();
            tbTime.Style = this.Resources["RemindTimeItem"] as Style;
            tbTime.Text = Convert.ToDateTime(info.Time).ToString("HH:mm");
            stackPanel.Children.Add(tbTime);
            TextBlock tbContent = new TextBlock();
            tbContent.Style = this.Resources["RemindContentItem"] as Style;
            tbContent.Text = info.Content;
            stackPanel.Children.Add(tbContent);
            return stackPanel;
        }
        /// <summary>
        /// Editable row: a Grid tagged with the ID, holding the delete-prompt image, the text and
        /// the edit image. Each image finds the ID through its Parent grid.
        /// </summary>
        private Grid GetRemindEditItemUI(RemindInfo info)
        {
            Grid grid = new Grid();
            grid.Tag = info.ID;
            Image img = new Image();
            img.Style = this.Resources["RemindDeleteLogoImg"] as Style;
            img.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.RemindDeleteLogoImg_MouseLeftButtonDown);
            grid.Children.Add(img);
            StackPanel stackPanel = new StackPanel();
            stackPanel.Style = this.Resources["RemindEditItem"] as Style;
            TextBlock tbTime = new TextBlock();
            tbTime.Style = this.Resources["RemindTimeItem"] as Style;
            tbTime.Text = Convert.ToDateTime(info.Time).ToString("HH:mm");
            stackPanel.Children.Add(tbTime);
            TextBlock tbContent = new TextBlock();
            tbContent.Style = this.Resources["RemindEditContentItem"] as Style;
            tbContent.Text = info.Content;
            stackPanel.Children.Add(tbContent);
            grid.Children.Add(stackPanel);
            Image editImg = new Image();
            editImg.Style = this.Resources["RemindEditImg"] as Style;
            editImg.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.RemindEditImg_MouseLeftButtonDown);
            grid.Children.Add(editImg);
            return grid;
        }
        /// <summary>
        /// Delete-prompt row, shown in place of an editable row. It keeps the same ID Tag so the
        /// delete handler can find and remove it.
        /// </summary>
        private Grid GetRemindDeleteItemUI(RemindInfo info)
        {
            Grid grid = new Grid();
            grid.Tag = info.ID;
            StackPanel stackPanel = new StackPanel();
            stackPanel.Style = this.Resources["RemindItem"] as Style;
            TextBlock tbTime = new TextBlock();
            tbTime.Style = this.Resources["RemindTimeItem"] as Style;
            tbTime.Text = Convert.ToDateTime(info.Time).ToString("HH:mm");
            stackPanel.Children.Add(tbTime);
            TextBlock tbContent = new TextBlock();
            tbContent.Style = this.Resources["RemindEditContentItem"] as Style;
            tbContent.Text = info.Content;
            stackPanel.Children.Add(tbContent);
            grid.Children.Add(stackPanel);
            Image deleteImg = new Image();
            deleteImg.Style = this.Resources["RemindDeleteImg"] as Style;
            deleteImg.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.RemindDeleteImg_MouseLeftButtonDown);
            grid.Children.Add(deleteImg);
            return grid;
        }
        /// <summary>
        /// Builds the add/edit form. Its ID comes from the reminder, or is new when the reminder
        /// has none.
        /// </summary>
        private StackPanel GetRemindAddItemUI(RemindInfo info)
        {
            string id = info.ID == null ? Guid.NewGuid().ToString("N") : info.ID;
            StackPanel addRemindSP = new StackPanel();
            addRemindSP.Style = this.Resources["AddRemindSP"] as Style;
            StackPanel stackPanel = new StackPanel();
            stackPanel.Style = this.Resources["AddRemindTimeSP"] as Style;
            TextBlock tbTime = new TextBlock();
            tbTime.Style = this.Resources["AddRemindTextBlock"] as Style;
            tbTime.Text = "提醒时间：";
            stackPanel.Children.Add(tbTime);
            MaskedTextBox inputTime = new MaskedTextBox();
            inputTime.Style = this.Resources["NewRemindTime"] as Style;
            // RegisterName throws if the name is already registered, so any earlier control under
            // the same name is unregistered first. This lets the same reminder be opened for
            // editing more than once.
            if (this.FindName("NewRemindTime" + id) != null)
            {
                this.UnregisterName("NewRemindTime" + id);
            }
            this.RegisterName("NewRemindTime" + id, inputTime);
            // A new reminder starts at 00:00 with empty content.
            inputTime.Text = info.Time == null ? "00:00" : Convert.ToDateTime(info.Time).ToString("HH:mm");
            stackPanel.Children.Add(inputTime);
            addRemindSP.Children.Add(stackPanel);
            TextBlock contentTb = new TextBlock();
            contentTb.Style = this.Resources["AddRemindTextBlock"] as Style;
            contentTb.Text = "事件内容：";
            addRemindSP.Children.Add(contentTb);
            MaskTextBox inputContent = new MaskTextBox();
            inputContent.Style = this.Resources["NewRemindContent"] as Style;
            if (this.FindName("NewRemindContent" + id) != null)
            {
                this.UnregisterName("NewRemindContent" + id);
            }
            this.RegisterName("NewRemindContent" + id, inputContent);
            inputContent.Text = info.Content == null ? "" : info.Content;
            addRemindSP.Children.Add(inputContent);
            Grid grid = new Grid();
            // The Tag on the OK/Cancel grid carries the ID, which is how
            // editOkImg_MouseLeftButtonDown finds the registered inputs.
            grid.Tag = id;
            Image editOkImg = new Image();
            editOkImg.Style = this.Resources["editOkImg"] as Style;
            Image editCancelImg = new Image();
            editCancelImg.Style = this.Resources["editCancelImg"] as Style;
            editCancelImg.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.editCancelImg_MouseLeftButtonDown);
            editOkImg.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.editOkImg_MouseLeftButtonDown);
            grid.Children.Add(editOkImg);
            grid.Children.Add(editCancelImg);
            addRemindSP.Children.Add(grid);
            return addRemindSP;
        }
        /// <summary>
        /// The edit style is used for the border after a delete-prompt row; the plain style is used
        /// everywhere else.
        /// </summary>
        private Border GetRemindBorderUI(bool isEidt)
        {
            Border border = new Border();
            if (isEidt)
            {
                border.Style = this.Resources["RemindEditBorder"] as Style;
            }
            else
            {
                border.Style = this.Resources["RemindBorder"] as Style;
            }
            return border;
        }




        #endregion

    }
}
