/*
 * Singleton window hosting the HistoryPage singleton. ShowHistory reloads every chat record
 * through ChatHistoryManager into the static MainViewHandle.historyList. It then clears the static
 * search keyword and calls ChangeAll on the page before showing and activating the window. Closing
 * is cancelled and the window is only hidden, so later ShowHistory calls reuse it.
 */
using System.ComponentModel;
using System.Windows;
using Com.Milefen.ParamConfigHelper.BLL;
using Main.ImplViewHandle;

namespace Main.View.Histroy
{
    /// <summary>
    /// 聊天记录页 HistoryPage 的宿主窗口，由聊天面板标题栏的记录按钮打开
    /// </summary>
    public partial class HistoryWindow : Window
    {
        private static HistoryWindow instance;
        private static object _lock = new object();

        public static HistoryWindow GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new HistoryWindow();
                    }
                }
            }
            return instance;
        }

        private HistoryWindow()
        {
            InitializeComponent();
            historyHost.Content = HistoryPage.GetInstance();
        }

        /// <summary>
        /// 显示聊天记录：重新读取全部记录并显示最后一页，与空关键字搜索相同
        /// </summary>
        public void ShowHistory()
        {
            // The list and keyword are set first so they are in place when ChangeAll runs.
            MainViewHandle.historyList = new ChatHistoryManager().SelectList();
            HistoryPage.historyKeyWord = string.Empty;
            HistoryPage.GetInstance().ChangeAll();
            this.Show();
            this.Activate();
        }

        /// <summary>
        /// 只隐藏，单例可再次显示
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }
    }
}
