/*
 * Provides the start settings page as a single instance: GetInstance creates it on first use and
 * returns it on every later call, and the private constructor only loads the XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Com.Milefen.Common;

namespace Main.View.Setput
{
    /// <summary>
    /// StartSetPage.xaml 的交互逻辑
    /// </summary>
    public partial class StartSetPage
    {
        private static object _lock = new object();//单例锁
        private static StartSetPage instance = null;
        /// <summary>
        /// 单例构造
        /// </summary>
        /// <returns></returns>
        public static StartSetPage GetInstance()
        {
            // The lock is taken only while no instance exists; the second check inside it keeps
            // two racing first callers from both constructing a page.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                        instance = new StartSetPage();

                }
            }
            return instance;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        private StartSetPage()
        {
            this.InitializeComponent();
        }
    }
}
