// 替身（stand-in）：代替外部库 Transitionals 的 Transitionals.Controls.TransitionElement。
// SetPutPage.xaml 用它承载设置页（SetView 给 Content 赋值）；这里只是一个内容宿主，不做切换动画。
using System.Windows.Controls;

namespace Transitionals.Controls
{
    /// <summary>
    /// 内容宿主：显示 Content 所给的页面
    /// </summary>
    public class TransitionElement : ContentControl
    {
    }
}
