/*
 * Draws the Mask hint as a VisualBrush background instead of putting it in Text, so Text stays
 * empty while the hint shows. The hint is re-evaluated when Mask is set, when text changes and
 * when keyboard focus arrives or leaves.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Main.View.Music
{
    /// <summary>
    /// 输入框（手机号、验证码、昵称、提醒内容），外观由所在页面的样式决定；
    /// 有提示文字（Mask）时，只在框空着且没有焦点时以灰字显示提示，提示不算输入的文字
    /// </summary>
    public class MaskTextBox : TextBox
    {
        private string mask;

        /// <summary>
        /// 提示文字，如“请输入手机号”
        /// </summary>
        public string Mask
        {
            get { return mask; }
            set { mask = value; ShowMask(); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            ShowMask();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            ShowMask();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            ShowMask();
        }

        /// <summary>
        /// 提示画在背景上：空着且没有焦点时显示，否则恢复样式的背景
        /// </summary>
        private void ShowMask()
        {
            // With no Mask the background is never touched.
            if (mask == null)
            {
                return;
            }
            if (Text.Length == 0 && !IsKeyboardFocused)
            {
                TextBlock hint = new TextBlock();
                hint.Text = mask;
                hint.Foreground = Brushes.Gray;
                // Stretch None with left alignment draws the hint at its natural size at the left
                // edge.
                Background = new VisualBrush(hint) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left };
            }
            else
            {
                // ClearValue drops the local brush so the background from the page style applies
                // again.
                ClearValue(BackgroundProperty);
            }
        }
    }
}
