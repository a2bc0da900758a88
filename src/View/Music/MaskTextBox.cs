using System.Windows.Controls;

namespace Main.View.Music
{
    /// <summary>
    /// 输入框（手机号、验证码、昵称、提醒内容），外观由所在页面的样式决定
    /// </summary>
    public class MaskTextBox : TextBox
    {
    }
}
