// 替身（stand-in）：代替 Windows Media Player 的 COM 互操作程序集 Interop.WMPLib（命名空间 WMPLib）。
// 播放器本身（一个设备/渲染器）不在这里重建：它只记住要播放的地址，让程序的代码能运行。
namespace WMPLib
{
    /// <summary>
    /// 播放器核心：当前要播放的地址
    /// </summary>
    public class WindowsMediaPlayer
    {
        public string URL { get; set; }
    }
}
