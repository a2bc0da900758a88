/*
 * Provides the system settings page as a single lazily built UserControl, created through a
 * double-checked lock in GetInstance; the private constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Com.Milefen.Common;

namespace Main.View.Setput
{
    /// <summary>
    /// SystemSetPage.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSetPage : UserControl
    {
        private static object _lock = new object();//单例锁
        private static SystemSetPage instance = null;

        public static SystemSetPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                        instance = new SystemSetPage();

                }
            }

            return instance;
        }
        private SystemSetPage()
        {
            this.InitializeComponent();
        }


    }
}
