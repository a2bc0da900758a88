/*
 * Provides the software-update settings page as one lazily created instance: GetInstance builds it
 * on the first call under a double-checked lock on _lock and returns the same object afterwards,
 * and the private constructor only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Com.Milefen.Common;

namespace Main.View.Setput
{
    /// <summary>
    /// SoftwareUpdatePage.xaml 的交互逻辑
    /// </summary>
    public partial class SoftwareUpdatePage
    {
        private static object _lock = new object();
        private static SoftwareUpdatePage instance = null;

        private SoftwareUpdatePage()
        {
            this.InitializeComponent();
        }
        
        public static SoftwareUpdatePage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                        instance = new SoftwareUpdatePage();

                }
            }

            return instance;
        }
    }
}
