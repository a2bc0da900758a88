// 替身（stand-in）：代替 ActiveX 包装程序集 AxInterop.WMPLib 的 AxWMPLib.AxWindowsMediaPlayer。
// Video.xaml 把它放进 WindowsFormsHost，VideoViewHandle 设置 URL；这里是一个 WinForms 控件，把地址交给
// WMPLib.WindowsMediaPlayer 替身，不解码也不显示视频。
using System.Windows.Forms;

namespace AxWMPLib
{
    /// <summary>
    /// 媒体播放器控件
    /// </summary>
    public class AxWindowsMediaPlayer : Control
    {
        private readonly WMPLib.WindowsMediaPlayer ocx = new WMPLib.WindowsMediaPlayer();

        public AxWindowsMediaPlayer()
        {
        }

        /// <summary>
        /// 播放地址，null 表示停止
        /// </summary>
        public string URL
        {
            get { return ocx.URL; }
            set { ocx.URL = value; }
        }
    }
}
