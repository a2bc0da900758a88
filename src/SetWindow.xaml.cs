/*
 * Backs the settings window: a single shared instance that is hidden rather than closed, so the
 * same object keeps its field values between openings. The user-name box is checked as it is
 * typed. Three path boxes are filled from a folder picker, and they swap between a grey prompt and
 * black text on mouse and focus events. The close icon changes image on hover. Saving goes to the
 * shared set-view object, which OK and Apply call with saveFlag, and a timer prepared on load
 * hides the save-result text 2 s after something starts it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Com.Milefen.ViewHandle;
using Com.Milefen.Main.ImplViewHandle;
using Com.Milefen.Common;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Windows.Media;

using System.Timers;

namespace Main
{
    /// <summary>
    /// SetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SetWindow : Window
    {

        #region
        /// <summary>
        /// 设置窗口单例
        /// </summary>
        private static SetWindow instance;
        /// <summary>
        /// 单例创建锁
        /// </summary>
        private static object _lock = new object();
        //设置窗口单例
        public static SetWindow GetInstance()
        {
            // The unlocked check lets every call after the first return without taking the lock;
            // the second check inside the lock stops two threads that both saw null from each
            // creating a window.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        // Construction runs InitializeComponent and reads the login name, so the
                        // first caller pays that cost and, as with any WPF window, must be on an
                        // STA thread.
                        instance = new SetWindow();
                    }
                }
            }

            // Window_Closing turns every close into a hide, so later calls get back the same,
            // still usable window.
            return instance;
        }
        #endregion
        #region
        //定义系统操作对象
        /// <summary>
        /// EngineView 单例
        /// </summary>
        private EngineView enginView;
        //定义全局设置界面的静态变量
        /// <summary>
        /// 设置窗口界面单例
        /// </summary>
        private static ISetView setView = ImplViewHandle.SetView.GetInstance();
        //定义系统用户名
        private string UserName = string.Empty;
        //定义最后一次保存内容的标识
        public SetPageTabType saveFlag = SetPageTabType.userSetTab;
        //配置修改检查功能提醒保存的界面标识
        public string remindPage = string.Empty;
        //定义设置存储结果显示控制计时器
        public Timer hiddenSaveResultTimer = new Timer();

        #endregion
        #region
        /// <summary>
        ///设置窗体构造方法 
        /// </summary>
        public SetWindow()
        {
            // InitializeComponent has to run first, because the named controls such as txtUserName
            // are only assigned inside it and would be null before.
            InitializeComponent();
            //给界面对象赋值
            enginView = EngineView.GetInstance();
            //获取系统用户名
            UserName = Environment.UserName.ToString();
            // Setting Text raises txtUserName_TextChanged, so the voice and error icons start out
            // matching whether the login name is valid.
            txtUserName.Text = UserName;
        }


        // 加载设置界面
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //实例化设置结果隐藏计时器
            // The timer is fully configured here but left stopped. Something else must call Start
            // after a save to hide the result 2000 ms later. With AutoReset on, it keeps firing
            // every 2 s until it is stopped; repeats only collapse the text again.
            hiddenSaveResultTimer.Interval = 2000;
            hiddenSaveResultTimer.Elapsed += new ElapsedEventHandler(HiddenSaveReult);
            hiddenSaveResultTimer.AutoReset = true;
            hiddenSaveResultTimer.Enabled = true;
            hiddenSaveResultTimer.Stop();
        }


        // 设置界面保存结果时间控制方法
        private void HiddenSaveReult(object source, ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread, where WPF controls cannot be touched, so
            // the change is queued through Const.Patcher.BeginInvoke and this handler returns
            // without waiting.
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                setSaveResult.Visibility = Visibility.Collapsed;
            }));
        }

        //设置界面鼠标左键点击窗口方法
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the check guards it; the user can
            // then drag the window by any part that doesn't handle the press itself.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        #endregion
        #region
        //设置界面关闭事件
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 点击窗口的关闭图标只隐藏窗口
            e.Cancel = true;
            // Cancelling the close and hiding instead keeps the singleton usable, since a WPF
            // window that has really closed cannot be shown again.
            Visibility = Visibility.Hidden;
        }
        #endregion

        //鼠标触发设置界面关闭按钮
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //隐藏设置界面
            this.Visibility = Visibility.Hidden;

        }

        //设置图标事件
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering swaps in the red close icon, and MouseLeave puts the plain one back; both
            // URIs are relative to the application's base.
            imgClose.Source = new BitmapImage(new Uri("./Images/Chat/chatRedClose.png", UriKind.RelativeOrAbsolute));
        }

        //取消图标事件
        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            imgClose.Source = new BitmapImage(new Uri("./Images/Chat/chatclose.png", UriKind.RelativeOrAbsolute));

        }

        //名称校验
        private void txtUserName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only names fail because of Trim, but the length limit counts the
            // untrimmed text: 25 characters pass and 26 fail, even if some of them are spaces.
            if (String.IsNullOrEmpty(txtUserName.Text.Trim()))
            {
                imgVoice.Visibility = Visibility.Hidden;
                imgError.Visibility = Visibility.Visible;
            }
            else if (txtUserName.Text.Length > 25)
            {
                imgVoice.Visibility = Visibility.Hidden;
                imgError.Visibility = Visibility.Visible;
            }
            else
            {
                // The voice icon shows only while the name passes both checks, so speaking is
                // offered only for a valid name.
                imgVoice.Visibility = Visibility.Visible;
                imgError.Visibility = Visibility.Hidden;
            }
        }

        
        //点击播放语音
        private void imgVoice_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Speaking is left entirely to the shared set-view object; nothing from txtUserName is
            // passed to it here.
            setView.Speack();
        }

        //选择本地音乐
        private void imgMusicFile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // getPath returns an empty string when no folder is chosen, so a cancelled pick leaves
            // the box's text and colour as they were.
            string path = getPath();
            if (!String.IsNullOrEmpty(path))
            {
                txtLocalMusic.Text = path;
                // Opaque black replaces the grey (204, 204, 204) used for the prompt, which marks
                // the box as holding a real value.
                txtLocalMusic.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
            // Marking the event handled stops it from bubbling further up the element tree, so
            // ancestors don't react to the same click.
            e.Handled = true;

        }

        /// <summary>
        /// Pen input gets the same behaviour as the mouse handler above, so the two have to be
        /// changed together.
        /// </summary>
        private void imgMusicFile_StylusDown(object sender, StylusDownEventArgs e)
        {
            string path = getPath();
            if (!String.IsNullOrEmpty(path))
            {
                txtLocalMusic.Text = path;
                txtLocalMusic.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
            e.Handled = true;
        }

        //选择本地视频
        private void imgVideoFile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same picker flow as the music box, writing the chosen folder into the video box.
            string path = getPath();
            if (!String.IsNullOrEmpty(path))
            {
                txtVideoMemo.Text = path;
                txtVideoMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
                e.Handled = true;
        }
        /// <summary>
        /// Pen counterpart of the video mouse handler; keep both in step.
        /// </summary>
        private void imgVideoFile_StylusDown(object sender, StylusDownEventArgs e)
        {
            string path = getPath();
            if (!String.IsNullOrEmpty(path))
            {
                txtVideoMemo.Text = path;
                txtVideoMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
            e.Handled = true;
        }

        //选择本地图片
        private void imgImageFile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same picker flow again, for the image box.
            string path = getPath();
            if (!String.IsNullOrEmpty(path))
            {
                txtImageMemo.Text = path;
                txtImageMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
            e.Handled = true;
        }

        /// <summary>
        /// Pen counterpart of the image mouse handler.
        /// </summary>
        private void imgImageFile_StylusDown(object sender, StylusDownEventArgs e)
        {
            string path = getPath();
            if (!String.IsNullOrEmpty(path))
            {
                txtImageMemo.Text = path;
                txtImageMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
            e.Handled = true;
        }

        #region
        //鼠标进入控制
        private void txtLocalMusic_MouseEnter(object sender, MouseEventArgs e)
        {
            //当前文本框值为默认值时进行清空
            if (txtLocalMusic.Text.Equals("请选择音乐文件路径"))
            {
                // The prompt is cleared as soon as the mouse enters, even without focus, so a
                // hovered box looks empty and ready for input.
                txtLocalMusic.Text = string.Empty;
                txtLocalMusic.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
        }

        /// <summary>
        /// On leave, the prompt returns only if the box is blank and unfocused; a focused box stays
        /// empty so typing isn't interrupted, and LostFocus restores the prompt later.
        /// </summary>
        private void txtLocalMusic_MouseLeave(object sender, MouseEventArgs e)
        {
            //当前文本框值为默认值
            if (string.IsNullOrEmpty(txtLocalMusic.Text.Trim()) && !txtLocalMusic.IsFocused)
            {
                // This prompt string must match the one compared in MouseEnter and GotFocus
                // exactly, or a restored prompt would no longer be cleared and would look like a
                // real value.
                txtLocalMusic.Text = "请选择音乐文件路径";
                txtLocalMusic.Foreground = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
            }
        }
        //鼠标点击进入事件
        private void txtLocalMusic_GotFocus(object sender, RoutedEventArgs e)
        {
            // Unlike the video and image boxes, focusing the music box also collapses
            // localMusicBorder when it is showing.
            if (localMusicBorder.Visibility == Visibility.Visible)
            {
                localMusicBorder.Visibility = Visibility.Collapsed;
            }
            // Hover usually clears the prompt already, so this covers focus that arrives without
            // the mouse passing over the box, such as by Tab.
            if (txtLocalMusic.IsFocused && txtLocalMusic.Text.Equals("请选择音乐文件路径"))
            {
                txtLocalMusic.Text = string.Empty;
                txtLocalMusic.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
        }

        private void txtLocalMusic_LostFocus(object sender, RoutedEventArgs e)
        {
            // Blank or whitespace-only text on losing focus brings the grey prompt back.
            if (string.IsNullOrEmpty(txtLocalMusic.Text.Trim()))
            {
                txtLocalMusic.Text = "请选择音乐文件路径";
                txtLocalMusic.Foreground = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
            }
        }
            #endregion
       
        #region
        //鼠标进入控制
        private void txtVideoMemo_MouseEnter(object sender, MouseEventArgs e)
        {
            //当前文本框值为默认值时进行清空
            if (txtVideoMemo.Text.Equals("请选择视频文件路径"))
            {
                // The video box uses the same prompt handling as the music box, with its own
                // prompt text.
                txtVideoMemo.Text = string.Empty;
                txtVideoMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }

        }
        //鼠标出去进入控制
        private void txtVideoMemo_MouseLeave(object sender, MouseEventArgs e)
        {
            //当前文本框值为默认值
            if (string.IsNullOrEmpty(txtVideoMemo.Text.Trim()) && !txtVideoMemo.IsFocused)
            {
                txtVideoMemo.Text = "请选择视频文件路径";
                txtVideoMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
            }
        }


        private void txtVideoMemo_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtVideoMemo.Text.Trim()))
            {
                txtVideoMemo.Text = "请选择视频文件路径";
                txtVideoMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
            }
        }
        //鼠标点击进入事件
        private void txtVideoMemo_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clears the video prompt when focus arrives without a prior hover.
            if (txtVideoMemo.IsFocused && txtVideoMemo.Text.Equals("请选择视频文件路径"))
            {
                txtVideoMemo.Text = string.Empty;
                txtVideoMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
        }
        #endregion
        #region
        //鼠标进入控制
        private void txtImageMemo_MouseEnter(object sender, MouseEventArgs e)
        {
            //当前文本框值为默认值时进行清空
            if (txtImageMemo.Text.Equals("请选择图片文件路径"))
            {
                // The image box repeats the same prompt handling with its own prompt text.
                txtImageMemo.Text = string.Empty;
                txtImageMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }

        }
        //鼠标出去进入控制
        private void txtImageMemo_MouseLeave(object sender, MouseEventArgs e)
        {
            //当前文本框值为默认值
            if (string.IsNullOrEmpty(txtImageMemo.Text.Trim()) && !txtImageMemo.IsFocused)
            {
                txtImageMemo.Text = "请选择图片文件路径";
                txtImageMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
            }
        }


        private void txtImageMemo_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtImageMemo.Text.Trim()))
            {
                txtImageMemo.Text = "请选择图片文件路径";
                txtImageMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
            }
        }
        //鼠标点击进入事件
        private void txtImageMemo_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtImageMemo.IsFocused && txtImageMemo.Text.Equals("请选择图片文件路径"))
            {
                txtImageMemo.Text = string.Empty;
                txtImageMemo.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
        }
        #endregion
        //点击保存设置信息界面的标签页
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // OK and Apply differ only in the boolean passed along with saveFlag, and neither
            // handler hides the window itself.
            setView.SavaSetInfo(saveFlag, true);


        }
        //点击取消的时候，关闭设置界面
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only hides the window and resets nothing, so the fields keep their edits when
            // it is shown again.
            this.Visibility = Visibility.Hidden;

        }

        //点击应用后，保存功能点设置信息
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            //调用保存方法
            setView.SavaSetInfo(saveFlag, false);


        }

        //选择本地的文件夹路径
        private string getPath()
        {
            string path = string.Empty;//窗口选择文件路径
            // A Windows Forms folder picker is used, so callers get a folder path, not a file
            // path, even for the music, video and image boxes.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.ShowDialog();
            // A chosen folder is detected from SelectedPath, not from the dialog result; a new
            // dialog starts with it empty, so a cancel returns an empty string.
            if (dialog.SelectedPath != string.Empty)
            {
                path = dialog.SelectedPath;
            }

            return path;

        }
    }
}
