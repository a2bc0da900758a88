/*
 * Time box for HH:mm that rejects any typed input containing a character other than a digit or
 * colon, and caps the text at five characters.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Main.View.Music
{
    /// <summary>
    /// 提醒时间输入框，格式 HH:mm：只接受数字和冒号，最多5个字符
    /// </summary>
    public class MaskedTextBox : TextBox
    {
        public MaskedTextBox()
        {
            MaxLength = 5;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
            {
                if (!char.IsDigit(c) && c != ':')
                {
                    // One bad character rejects the whole composition.
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewTextInput(e);
        }
    }
}
