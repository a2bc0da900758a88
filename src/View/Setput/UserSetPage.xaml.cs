/*
 * Manages a settings panel that is kept as one shared instance and holds three path text boxes
 * (music, video, image), a folder picker icon for each, and a user name field. Each path box shows
 * its own prompt in grey while it is blank. Mouse enter and got focus clear the prompt through
 * txtPromptDis, and mouse leave (when not focused) and lost focus put it back through txtPrompt.
 * Clicking or tapping an icon runs txtPath, which opens a folder dialog through getPath and writes
 * the chosen folder in black. The user name handler switches between a voice icon and an error
 * icon, and clicking the voice icon calls the shared set view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Com.Milefen.ViewHandle;
using Main.ImplViewHandle;
namespace Main.View.Setput
{
    /// <summary>
    /// UserSetPage.xaml 的交互逻辑
    /// </summary>
    public partial class UserSetPage : UserControl
    {
        /// <summary>
        /// Created lazily by GetInstance; the constructor is private, so every caller gets this
        /// same control.
        /// </summary>
        private static UserSetPage instance;
        private static object _lock = new Object();
        /// <summary>
        /// Fetched once, when the type is first used, and shared by every handler in the class.
        /// </summary>
        private static ISetView setView = SetView.GetInstance();

        public static UserSetPage GetInstance()
        {

            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops two threads that both passed the outer test from each building
            // a control.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new UserSetPage();
                    }
                }
            }
            return instance;
        }
        private UserSetPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 提示
        /// </summary>
        /// <param name="textBox"></param>
        public void txtPrompt(TextBox textBox, string prompt)
        {
            // Trim makes whitespace-only text count as blank, so it is replaced by the prompt.
            if (string.IsNullOrEmpty(textBox.Text.Trim()))//为空时
            {
                textBox.Text = prompt;
                // The grey brush marks the text as a prompt rather than input; txtPromptDis and
                // txtPath set the colour back to black.
                textBox.Foreground = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
            }
        }

        /// <summary>
        /// 取消提示
        /// </summary>
        /// <param name="textBox"></param>
        public void txtPromptDis(TextBox textBox, string prompt)
        {
            // Only text exactly equal to the prompt is cleared, so anything the user typed stays,
            // even in the grey state.
            if (textBox.Text.Equals(prompt))
            {
                textBox.Text = string.Empty;
                textBox.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
        }

        /// <summary>
        /// 选择文件夹
        /// </summary>
        /// <param name="textBox"></param>
        public void txtPath(TextBox textBox)
        {
            // getPath returns an empty string when no folder was chosen, and the box then keeps
            // its current text and colour.
            string path = getPath();
            if (!string.IsNullOrEmpty(path))//不为空时
            {
                textBox.Text = path;
                textBox.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
        }
        private void txtLocalMusic_LostFocus(object sender, RoutedEventArgs e)
        {
            txtPrompt(txtLocalMusic, "请选择音乐文件路径");
        }

        private void txtLocalMusic_MouseEnter(object sender, MouseEventArgs e)
        {
            txtPromptDis(txtLocalMusic, "请选择音乐文件路径");
        }

        private void txtLocalMusic_MouseLeave(object sender, MouseEventArgs e)
        {
            // While the box has focus, moving the mouse away leaves it empty for typing; LostFocus
            // restores the prompt later.
            if (!txtLocalMusic.IsFocused)
            {
                txtPrompt(txtLocalMusic, "请选择音乐文件路径");
            }
        }

        private void txtLocalMusic_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only the music field collapses its border on focus, so the border stops taking
            // layout space.
            if (localMusicBorder.Visibility == Visibility.Visible)
            {
                localMusicBorder.Visibility = Visibility.Collapsed;
            }
            // GotFocus is a routed event, so this test makes sure the text box itself holds focus
            // before it clears the prompt.
            if (txtLocalMusic.IsFocused)
            {
                txtPromptDis(txtLocalMusic, "请选择音乐文件路径");
            }
        }


        private void imgMusicFile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPath(txtLocalMusic);
            // Marking the press handled stops it from routing further up the element tree.
            e.Handled = true;
        }

        private void imgMusicFile_StylusDown(object sender, StylusDownEventArgs e)
        {
            // Pen input takes the same path as the mouse click above.
            txtPath(txtLocalMusic);
            e.Handled = true;
        }

        private void txtVideoMemo_MouseEnter(object sender, MouseEventArgs e)
        {
            txtPromptDis(txtVideoMemo, "请选择视频文件路径");
        }

        private void txtVideoMemo_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!txtVideoMemo.IsFocused)
            {
                txtPrompt(txtVideoMemo, "请选择视频文件路径");
            }
        }

        private void txtVideoMemo_LostFocus(object sender, RoutedEventArgs e)
        {
            txtPrompt(txtVideoMemo, "请选择视频文件路径");
        }

        private void txtVideoMemo_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtVideoMemo.IsFocused)
            {
                txtPromptDis(txtVideoMemo, "请选择视频文件路径");
            }
        }

        private void imgVideoFile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPath(txtVideoMemo);
            e.Handled = true;
        }

        private void imgVideoFile_StylusDown(object sender, StylusDownEventArgs e)
        {
            txtPath(txtVideoMemo);
            e.Handled = true;
        }

        private void txtImageMemo_MouseEnter(object sender, MouseEventArgs e)
        {
            txtPromptDis(txtImageMemo, "请选择图片文件路径");
        }

        private void txtImageMemo_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!txtImageMemo.IsFocused)
            {
                txtPrompt(txtImageMemo, "请选择图片文件路径");
            }
        }

        private void txtImageMemo_LostFocus(object sender, RoutedEventArgs e)
        {
            txtPrompt(txtImageMemo, "请选择图片文件路径");
        }

        private void txtImageMemo_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtImageMemo.IsFocused)
            {
                txtPromptDis(txtImageMemo, "请选择图片文件路径");
            }
        }

        private void imgImageFile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPath(txtImageMemo);
            e.Handled = true;
        }

        private void imgImageFile_StylusDown(object sender, StylusDownEventArgs e)
        {
            txtPath(txtImageMemo);
            e.Handled = true;
        }

        private void imgVoice_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setView.Speack();
        }

        private void txtUserName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A name is valid when it is non-blank and at most 25 characters long; for example, 26
            // characters shows the error icon. The length test uses the untrimmed text, so leading
            // and trailing spaces count toward the 25.
            if (string.IsNullOrEmpty(txtUserName.Text.Trim()))
            {
                // Hidden, unlike Collapsed, keeps the icon's layout space, so the icons can swap
                // without moving the layout.
                imgVoice.Visibility = System.Windows.Visibility.Hidden;
                imgError.Visibility = System.Windows.Visibility.Visible;
            }
            else if (txtUserName.Text.Length > 25)
            {
                imgVoice.Visibility = System.Windows.Visibility.Hidden;
                imgError.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                imgVoice.Visibility = System.Windows.Visibility.Visible;
                imgError.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        #region 选择文件夹路径
        private string getPath()
        {
            string path = string.Empty;
            // The return value of ShowDialog is not checked; the result depends only on
            // SelectedPath being non-empty.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.ShowDialog();
            if (dialog.SelectedPath != string.Empty)
            {
                path = dialog.SelectedPath;
            }
            // A new dialog is made and disposed on each call, so no earlier selection carries over
            // between pickers.
            dialog.Dispose();
            return path;
        }
        #endregion
    }
}
