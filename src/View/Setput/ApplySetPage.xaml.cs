/*
 * Code-behind for a settings tab page that is created once on first request and then reused, so
 * its contents persist between openings.
 */
using System.Windows.Controls;

namespace Main.View.Setput
{
    /// <summary>
    /// 设置页的应用页签：默认浏览器和杀毒软件，列表由 SetView.showAppInfo 填写
    /// </summary>
    public partial class ApplySetPage : UserControl
    {
        private static ApplySetPage instance;
        private static object _lock = new object();

        public static ApplySetPage GetInstance()
        {
            if (instance == null)
            {
                // Double-checked lock: the outer test skips locking once the page exists, and the
                // inner test stops two threads that both saw null from creating two pages.
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new ApplySetPage();
                    }
                }
            }
            return instance;
        }

        private ApplySetPage()
        {
            InitializeComponent();
        }
    }
}
