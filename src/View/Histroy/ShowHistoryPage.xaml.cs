/*
 * Window that only loads its markup; this code adds no behavior.
 */
using System.Windows;

namespace Main.View.Histroy
{
    /// <summary>
    /// 最近输入弹出框：主窗口输入框下方或上方最多五行
    /// </summary>
    public partial class ShowHistoryPage : Window
    {
        public ShowHistoryPage()
        {
            InitializeComponent();
        }
    }
}
