/*
 * Provides the speech settings page through GetInstance, which creates one instance on the first
 * call under a double-checked lock and returns it afterwards. Construction loads the XAML content
 * and keeps the shared EngineView instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Com.Milefen.Common;
using Com.Milefen.Main.ImplViewHandle;
using Com.Milefen.ViewHandle;
using Main.ImplViewHandle;

namespace Main.View.Setput
{
    /// <summary>
    /// SpeechSetPage.xaml 的交互逻辑
    /// </summary>
    public partial class SpeechSetPage
    {
        private static object _lock = new object();
        private static SpeechSetPage instance = null;
        private EngineView enginView;//声音设置回调
        /// <summary>
        /// Fetched once, when the type is first initialized, and shared by every instance of this
        /// page.
        /// </summary>
        private static ISetView setView = SetView.GetInstance();

        /// <summary>
        /// Holds a string, unlike the SetPageTabType saveFlag of SetPutPage.
        /// </summary>
        public string saveFlag = string.Empty;
        public string remindPage = string.Empty;
        public SpeechSetPage()
        {
            InitializeComponent();
            enginView = EngineView.GetInstance();
        }

        /// <summary>
        /// 单例启动
        /// </summary>
        /// <returns></returns>
        public static SpeechSetPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                        instance = new SpeechSetPage();

                }
            }

            return instance;
        }
    }
}
