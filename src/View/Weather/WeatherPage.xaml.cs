/*
 * Shows a draggable weather window shared as a singleton. While the left button is held, each move
 * reports the new position to MainViewHandle. Releasing the button or leaving the window clears
 * the flag and asks MainViewHandle to check the location. Closing is turned into hiding, so the
 * same window can be shown again.
 */
namespace Main.View.Weather
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using Main.ImplViewHandle;
    using Com.Milefen.Common;

    /// <summary>
    /// Interaction logic for WeatherPage.xaml
    /// </summary>
    public partial class WeatherPage : Window
    {
        //锁
        private static object _lock = new object();

        //主页面视图处理类
        private MainViewHandle mainViewHandle;

        private static WeatherPage instance;

        /// <summary>
        /// True only between a left-button press on the window and the next release or mouse leave.
        /// It separates user drags from other location changes.
        /// </summary>
        private bool isMyWindowPress;//记录鼠标是否按下

        //天气显示界面单例
        public static WeatherPage GetInstance()
        {
            // The constructor is public, so this shares one window only among callers that use
            // GetInstance.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new WeatherPage();
                    }
                }
            }
            return instance;
        }

        //天气显示界面构造函数
        public WeatherPage()
        {
            InitializeComponent();
            mainViewHandle = MainViewHandle.GetInstance();
        }

        //用户拖动设置天气主页面位置
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.isMyWindowPress = true;
                // DragMove moves the window with the mouse while the button stays down.
                this.DragMove();
            }
        }

        //天气框关闭
        private void closeWeather_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mainViewHandle.HideWindow(WindowType.WeatherWindow, WindowHideType.InvisibleHide);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            mainViewHandle.HideWindow(WindowType.WeatherWindow, WindowHideType.InvisibleHide);
            // Cancelling keeps the window alive after the hide call, so the instance from
            // GetInstance stays usable.
            e.Cancel = true;
        }

        private void Window_LocationChanged(object sender, System.EventArgs e)
        {
            // Only moves made while dragging are reported.
            if (this.isMyWindowPress)
            {
                mainViewHandle.ChangeViewLocation(WindowType.WeatherWindow, this.Left, this.Top);
            }
        }

        private void Window_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.isMyWindowPress = false;
            mainViewHandle.CheckLocation();
        }

        /**
         * @Function Window_MouseLeave
         * @Description 光标移动离开窗口之后立刻设置标志位并主动触发检查窗口位置
         *              目的是为了让窗口归位变得更及时
        **/
        private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.isMyWindowPress = false;
            mainViewHandle.CheckLocation();
        }

        private void PM25Text_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Shows PM2.5 details through EngineView, using the city, quality and AQI values held
            // in CommonUtils.
            Com.Milefen.Main.ImplViewHandle.EngineView.GetInstance().ShowPM25(CommonUtils.pm25City, CommonUtils.pm25Quality, CommonUtils.pm25Aqi);
        }
    }
}
