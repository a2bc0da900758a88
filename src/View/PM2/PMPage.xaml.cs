/*
 * Shows one reused window with a city, an index value, its quality text and a description, plus a
 * needle rotated in proportion to the index. ShowPM25 fills the texts, turns the index into an
 * angle and asks the shared MainViewHandle to show the window. Closing only hides it through the
 * handle, and moves are passed to the handle only while the user is dragging.
 */
using Com.Milefen.Common;
using Main.ImplViewHandle;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Main.View.PM2
{
    /// <summary>
    /// PMPage.xaml 的交互逻辑
    /// </summary>
    public partial class PMPage : Window
    {
        private static PMPage instance;

        private MainViewHandle mainViewHandle;
        /// <summary>
        /// Set on a left press and cleared on button up or mouse leave; only while set does
        /// Window_LocationChanged forward the position.
        /// </summary>
        private bool isMyWindowPress = false;

        private static readonly object _lock = new object();

        public static PMPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new PMPage();
                    }
                }
            }

            return instance;

        }

        public PMPage()
        {
            this.InitializeComponent();
            this.mainViewHandle = MainViewHandle.GetInstance();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.isMyWindowPress = true;
                DragMove();
            }
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            this.isMyWindowPress = false;
            this.mainViewHandle.CheckLocation();
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.isMyWindowPress = false;
            this.mainViewHandle.CheckLocation();
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (this.isMyWindowPress)
            {
                this.mainViewHandle.ChangeViewLocation(WindowType.PMPAGE_TYPE, this.Left, this.Top);
            }
        }

        private void closePM_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.mainViewHandle.HideWindow(WindowType.PMPAGE_TYPE, WindowHideType.HIDE_DIRECT);
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The close is cancelled after hiding, so the window object survives and later
            // ShowPM25 calls reuse it.
            this.mainViewHandle.HideWindow(WindowType.PMPAGE_TYPE, WindowHideType.HIDE_DIRECT);
            e.Cancel = true;
            return;
        }

        private void ChangeGuid(double angle)
        {
            needleRotate.Angle = angle;
        }

        public void ShowPM25(string city, string quality, string strAqi, string content)
        {
            // Queued through Const.Patcher.BeginInvoke, so the caller returns before any text or
            // the needle changes.
            Com.Milefen.Common.Const.Patcher.BeginInvoke(new Action(() =>
            {
                this.CityLocationTextBlock.Text = city;
                txtAqi.Text = strAqi;
                txtquality.Text = quality;
                
                this.PMDescription.Text = content;
                // Double.Parse throws on a non-numeric strAqi; the text blocks are already filled
                // by then, but the needle and ShowWindow are skipped.
                double aqi = Double.Parse(strAqi);
               
                // The angle grows linearly with the index: 100 gives 36, 250 gives 90, 500 gives
                // 180.
                double angle = 0.36 * aqi;
                ChangeGuid(angle);
                this.mainViewHandle.ShowWindow(WindowType.PMPAGE_TYPE);


            }));
        }
    }
}
