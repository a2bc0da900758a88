/*
 * Code-behind for the single main window, which is created only through GetInstance. Once the
 * native handle exists, it hooks the message loop and turns WM_HOTKEY messages for two registered
 * ids into recognition and SMS actions. Drags, button clicks and close requests are forwarded to
 * MainViewHandle. The text box handles Enter, the arrow keys and Escape itself, sending text and
 * stepping through at most five recent entries. ExitApplication and the guide methods coordinate
 * the tray icon, the engine and the guide page at shutdown and on first launch.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Com.Milefen.Common;
using Com.Milefen.Main.ImplViewHandle;
using Main.ImplViewHandle;
using Main.View.Guide;
using Main.View.Tray;

namespace Main
{
    /// <summary>
    /// 主窗口：麦克风、文字命令输入框、全局热键
    /// </summary>
    public partial class MainView : Window
    {
        #region 定义字段
        private static string TAG = "MainView";

        /// <summary>
        /// Double-checked locking in GetInstance creates this window once; like any WPF window it
        /// has to be created on the UI thread.
        /// </summary>
        private static MainView instance;
        private static object _lock = new object();

        /// <summary>
        /// 只有麦克风时主窗口的高度，音乐窗口据此显示底部logo
        /// </summary>
        public double bottomMircHeight;

        /// <summary>
        /// 拖动由本窗口开始时为true，其他原因的移动不通知面板
        /// </summary>
        private bool isMyWindowPress;

        /// <summary>
        /// 输入框中方向键选中的历史行，-1为未选中
        /// </summary>
        private int historyIndex = -1;

        /// <summary>
        /// The two ids below tag which registered hotkey fired, and the MOD_ values are the
        /// modifier flags that RegisterHotKey combines.
        /// </summary>
        private const int WM_HOTKEY = 0x0312;
        private const int HOTKEY_REC = 0xB001;
        private const int HOTKEY_SMS = 0xB002;
        private const uint MOD_ALT = 0x1;
        private const uint MOD_CONTROL = 0x2;
        private const uint MOD_SHIFT = 0x4;
        private const uint MOD_WIN = 0x8;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);
        #endregion

        #region 单例模式
        public static MainView GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new MainView();
                    }
                }
            }
            return instance;
        }

        private MainView()
        {
            InitializeComponent();
            // Read right after InitializeComponent, so this is the height set in the XAML, with
            // only the microphone showing.
            bottomMircHeight = Height;
            // 初始位置：工作区右下角，右边留出叠在主窗口左边起的最宽面板（聊天面板宽480），下边留出最近输入弹出框（高100）
            Left = SystemParameters.WorkArea.Width - 480 - 40;
            // With a 1080-pixel work area and a 100-pixel window, Top is 1080 - 100 - 100 - 40 =
            // 840.
            Top = SystemParameters.WorkArea.Height - Height - 100 - 40;
        }
        #endregion

        #region 消息钩子与热键
        /// <summary>
        /// 窗口句柄建立后挂上MainViewHandle的消息处理（WM_COPYDATA）和热键处理
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // The native handle exists from SourceInitialized onward; both hooks receive every
            // message, and MainViewHandle's hook runs first.
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            source.AddHook(MainViewHandle.GetInstance().WndProc);
            source.AddHook(HotKeyHook);
        }

        private IntPtr HotKeyHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_HOTKEY)
            {
                // wParam carries the id given at registration, which is why it is compared with
                // HOTKEY_REC and HOTKEY_SMS.
                int id = wParam.ToInt32();
                if (id == HOTKEY_REC)
                {
                    // Marks the coming command as spoken rather than typed, as the microphone
                    // click does.
                    EngineView.GetInstance().SetSearchText(false);
                    MainViewHandle.GetInstance().HotKey_OnHotKey();
                    handled = true;
                }
                else if (id == HOTKEY_SMS)
                {
                    MainViewHandle.GetInstance().SMSKey_OnHotKey();
                    handled = true;
                }
            }
            // Always returns zero; the handled flag alone tells WPF whether the message was
            // consumed.
            return IntPtr.Zero;
        }

        /// <summary>
        /// 注册识别和短信热键（如"F5"、"Ctrl+F1"），先注销之前注册的
        /// </summary>
        public void RegisterHotKey(string startRec, string startSms)
        {
            // The bool result is discarded; use the three-argument overload when a failed
            // registration matters.
            RegisterHotKeys(startRec, startSms);
        }

        /// <summary>
        /// 注册新的热键；注册失败时恢复原来的两个热键并返回false
        /// </summary>
        /// <param name="oldKeys">原来的识别、短信热键</param>
        public bool RegisterHotKey(string startRec, string startSms, string[] oldKeys)
        {
            // Registering first removes both current keys, so after a failure nothing may be
            // active until the old pair is restored. Restoring happens only when exactly two old
            // keys are given, and its own result is not checked.
            if (RegisterHotKeys(startRec, startSms))
            {
                return true;
            }
            if (oldKeys != null && oldKeys.Length == 2)
            {
                RegisterHotKeys(oldKeys[0], oldKeys[1]);
            }
            return false;
        }

        private bool RegisterHotKeys(string startRec, string startSms)
        {
            // EnsureHandle creates the native window if needed, so hotkeys can be registered
            // before the window is shown.
            IntPtr handle = new WindowInteropHelper(this).EnsureHandle();
            UnregisterHotKeys();
            bool recOk = RegisterKey(handle, HOTKEY_REC, startRec);
            bool smsOk = RegisterKey(handle, HOTKEY_SMS, startSms);
            Log.Info(TAG + " | RegisterHotKey | " + startRec + ":" + recOk + " " + startSms + ":" + smsOk);
            // Both keys are always attempted, and the result is true only if both succeed, so one
            // key can stay registered while false is returned.
            return recOk && smsOk;
        }

        private void UnregisterHotKeys()
        {
            // Handle rather than EnsureHandle: with no native window yet there is nothing
            // registered to remove.
            IntPtr handle = new WindowInteropHelper(this).Handle;
            if (handle != IntPtr.Zero)
            {
                UnregisterHotKey(handle, HOTKEY_REC);
                UnregisterHotKey(handle, HOTKEY_SMS);
            }
        }

        /// <summary>
        /// 解析"Ctrl+Alt+Shift+键"形式的热键并注册
        /// </summary>
        private bool RegisterKey(IntPtr handle, int id, string hotKey)
        {
            if (string.IsNullOrEmpty(hotKey))
            {
                return false;
            }
            uint modifiers = 0;
            Key key = Key.None;
            // "Ctrl + F1" splits into "Ctrl" and "F1": Ctrl sets MOD_CONTROL and F1 parses as
            // Key.F1. Names are case-insensitive. If several non-modifier parts appear, the last
            // one wins, and any part that does not parse fails the whole key.
            foreach (string part in hotKey.Split('+'))
            {
                string name = part.Trim();
                if (name.Equals("Ctrl", StringComparison.OrdinalIgnoreCase)) modifiers |= MOD_CONTROL;
                else if (name.Equals("Alt", StringComparison.OrdinalIgnoreCase)) modifiers |= MOD_ALT;
                else if (name.Equals("Shift", StringComparison.OrdinalIgnoreCase)) modifiers |= MOD_SHIFT;
                else if (name.Equals("Win", StringComparison.OrdinalIgnoreCase)) modifiers |= MOD_WIN;
                else if (!Enum.TryParse(name, true, out key)) return false;
            }
            // A string made only of modifiers, such as "Ctrl+Alt", leaves key at None and is
            // rejected.
            if (key == Key.None)
            {
                return false;
            }
            // The WPF Key is converted to the virtual-key code that the Win32 call expects.
            return RegisterHotKey(handle, id, modifiers, (uint)KeyInterop.VirtualKeyFromKey(key));
        }
        #endregion

        #region 窗口事件
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Set before DragMove so that LocationChanged during the drag moves the other
                // windows along with this one.
                isMyWindowPress = true;
                MainViewHandle.GetInstance().HidenHistory();
                // DragMove在松开鼠标时返回，拖动中LocationChanged通知其他面板跟随
                DragMove();
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (isMyWindowPress)
            {
                MainViewHandle.GetInstance().ChangeViewLocation(WindowType.Main, Left, Top);
            }
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ending the press clears the drag flag and lets MainViewHandle check the final
            // position.
            isMyWindowPress = false;
            MainViewHandle.GetInstance().CheckLocation();
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            // If the pointer leaves during a press, the drag state is cleared and the position
            // checked, just as on release.
            if (isMyWindowPress)
            {
                isMyWindowPress = false;
                MainViewHandle.GetInstance().CheckLocation();
            }
        }

        /// <summary>
        /// 关闭按关闭方式处理（询问、隐藏或退出），窗口本身不关闭
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the singleton window alive; ExitApp decides whether the application
            // actually ends.
            e.Cancel = true;
            MainViewHandle.GetInstance().ExitApp();
        }

        private void micGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from bubbling to Window_MouseLeftButtonDown, so
            // clicking the microphone does not start a window drag; the other buttons below do the
            // same.
            e.Handled = true;
            // 语音命令，不是输入框的文字
            EngineView.GetInstance().SetSearchText(false);
            MainViewHandle.GetInstance().ClickMicro();
        }

        private void min_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            MainViewHandle.GetInstance().HiddenMainWindow();
        }

        private void close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            MainViewHandle.GetInstance().ExitApp();
        }

        private void musicMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            MusicViewHandle.GetInstance().ShowMusicWindow();
        }
        #endregion

        #region 文字命令输入框
        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // Clears the history selection so the next arrow key starts from the beginning again.
            historyIndex = -1;
            MainViewHandle.GetInstance().SendTxt();
        }

        private void txtContent_GotFocus(object sender, RoutedEventArgs e)
        {
            historyIndex = -1;
            MainViewHandle.GetInstance().HidenOrShowHistory();
        }

        /// <summary>
        /// 回车发送，上下键在最近输入中选择，Esc关闭最近输入
        /// </summary>
        private void txtContent_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            MainViewHandle mainViewHandle = MainViewHandle.GetInstance();
            switch (e.Key)
            {
                case Key.Enter:
                    e.Handled = true;
                    // Enter is swallowed even while sending is disabled, so the text box never
                    // receives it.
                    if (btnSend.IsEnabled)
                    {
                        historyIndex = -1;
                        mainViewHandle.SendTxt();
                    }
                    break;
                case Key.Up:
                case Key.Down:
                    e.Handled = true;
                    // Only the first five history entries can be reached, and a null history
                    // counts as zero.
                    int count = mainViewHandle.historist == null ? 0 : Math.Min(mainViewHandle.historist.Count, 5);
                    if (count == 0)
                    {
                        break;
                    }
                    if (historyIndex < 0)
                    {
                        // The history popup is positioned only on the first arrow press of a
                        // selection run.
                        mainViewHandle.ChangeHistoryViewLocation();
                        // With three entries, Down first selects 0 and Up selects 2. After that,
                        // Down stops at 2 and Up stops at 0, with no wrap-around.
                        historyIndex = e.Key == Key.Down ? 0 : count - 1;
                    }
                    else
                    {
                        historyIndex = e.Key == Key.Down ? Math.Min(historyIndex + 1, count - 1) : Math.Max(historyIndex - 1, 0);
                    }
                    mainViewHandle.KeyDownEvent(historyIndex);
                    break;
                case Key.Escape:
                    historyIndex = -1;
                    mainViewHandle.HidenHistory();
                    break;
            }
        }
        #endregion

        #region 退出与首次引导
        /// <summary>
        /// 退出程序：注销热键、移除托盘图标、释放引擎后结束进程
        /// </summary>
        public void ExitApplication()
        {
            Log.Info(TAG + " | ExitApplication | Begin");
            // Hotkeys are removed and the tray icon disposed before the engine is destroyed; the
            // engine's ExitApplication runs last.
            UnregisterHotKeys();
            TrayIcon.GetInstance().Dispose();
            EngineView engineView = EngineView.GetInstance();
            engineView.DestroyEngine();
            engineView.ExitApplication();
        }

        /// <summary>
        /// 首次打开：在主窗口上方显示引导页（第0步，点击麦克风）
        /// </summary>
        public void ShowGuide()
        {
            // Resets the guide to step 0 before it is shown.
            CommonUtils.stepCount = 0;
            GuidTipPage guide = GuidTipPage.GetInstance();
            guide.guideImg.Source = new BitmapImage(new Uri(@"../../Skin/defaultSkin/Guide/0.png", UriKind.RelativeOrAbsolute));
            guide.timeRunGrid.Visibility = Visibility.Collapsed;
            guide.Show();
            // Show comes first so that ActualHeight has been measured. The page is then placed
            // above the main window, overlapping it by 19 pixels and shifted 8 pixels left.
            guide.Top = Top - guide.ActualHeight + 19;
            guide.Left = Left - 8;
            imgClickHand.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 引导页"开始体验"：结束首次引导
        /// </summary>
        public void startApp()
        {
            // Clearing the first-open flag ends guide mode, after which MainViewHandle makes all
            // windows topmost again.
            CommonUtils.isFristOpen = false;
            GuidTipPage guide = GuidTipPage.GetInstance();
            guide.StopTimer();
            guide.Hide();
            imgClickHand.Visibility = Visibility.Hidden;
            MainViewHandle.GetInstance().TopMostAllWindow();
        }
        #endregion
    }
}
