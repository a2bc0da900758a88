/*
 * A single help window slides in from the right edge of the work area and back out by animating
 * its Left over one second, and it is parked off screen at first. Showing it asks MainViewHandle
 * to hide the left search page and raise all windows, then starts a ten-second timer that slides
 * the page out again. The pointer entering the window stops that timer and leaving restarts it.
 * Closing, the close button and the timer all slide the page out and call ShowWindow on the
 * handle. Inside, clicking a logo image swaps the index grid for one help picture, and bottomImage
 * swaps back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using Main.ImplViewHandle;
using System.Windows.Threading;

namespace Main.View.Helper
{
    public partial class HelperPager : Window
    {
        public HelperPager()
        {
            InitializeComponent();
            // The window fills the work area height and starts 80 pixels past the right edge, the
            // same Left that ShowHelperPage(false) animates to and checks for.
            this.Height = SystemParameters.WorkArea.Height;
            this.Top = 0;
            this.Left = SystemParameters.WorkArea.Width + 80;
            this.Visibility = Visibility.Hidden;
            mainViewHandle = MainViewHandle.GetInstance();
        }

        MainViewHandle mainViewHandle;

        private void closeHelp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ShowHelperPage(false);
            mainViewHandle.ShowWindow();
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) 
        { 
            this.ShowHelperPage(false); 
            mainViewHandle.ShowWindow(); 
            // Cancelling the close keeps the single instance alive for the next show.
            e.Cancel = true; 
        }
        /// <summary>
        /// Lazily created single instance; the second null check inside the lock stops two threads
        /// that both passed the first check from each building a window.
        /// </summary>
        private static HelperPager instance = null;
        private static object _lock = new object();
        public static HelperPager GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new HelperPager();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// With a work area 1920 wide and a window 300 wide, the shown Left is 1920-300 = 1620 and
        /// the hidden Left is 1920+80 = 2000.
        /// </summary>
        public void ShowHelperPage(bool isShow)
        {
            DoubleAnimation widthDoubleAnimation = new DoubleAnimation();
            if (isShow)
            {
                mainViewHandle.HideTwoLeftPage(Com.Milefen.Common.WindowType.SearchPage);
                // Setting Topmost on and then off raises the window above the others without
                // leaving it pinned on top.
                this.Topmost = true;
                this.Topmost = false;
                mainViewHandle.TopMostAllWindow();

                // A page already at the shown position returns here, so the hide timer is not
                // restarted and no second animation begins.
                if (this.Left == SystemParameters.WorkArea.Width - this.Width)
                    return;
                widthDoubleAnimation.From = SystemParameters.WorkArea.Width;
                widthDoubleAnimation.To = SystemParameters.WorkArea.Width - this.Width;
                this.Visibility = Visibility.Visible;
                StartHideHelperPage();
            }
            else
            {
                // Stops a pending countdown so it cannot fire after this hide.
                if (hideTimer != null)
                {
                    hideTimer.Stop();
                }
                if (this.Left == SystemParameters.WorkArea.Width + 80)
                    return;
                widthDoubleAnimation.From = SystemParameters.WorkArea.Width - this.Width;
                widthDoubleAnimation.To = SystemParameters.WorkArea.Width + 80;
                // Visibility becomes Hidden at once, before the Left animation below runs.
                this.Visibility = Visibility.Hidden;
            }
            widthDoubleAnimation.Duration = new Duration(TimeSpan.Parse("0:0:1"));
            this.BeginAnimation(Window.LeftProperty, widthDoubleAnimation);
        }

        #region 帮助页操作

        private void bottomImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowIndexHelper(true);
        }

        private void ImageLogo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image image = sender as Image;
            // The clicked image's Name picks the picture: an image named X loads
            // ../../Skin/defaultSkin/help/X.png into singleHelperImage.
            string imageName = image.Name;

            ShowIndexHelper(false);

            string path = " ../../Skin/defaultSkin/help/" + imageName + ".png";
            singleHelperImage.Source = new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
            
           
        }

        private void ShowIndexHelper(bool isShow)
        {
            if (isShow)
            {
                bottomBorder.Visibility = Visibility.Visible;
                bottomImage.Visibility = Visibility.Hidden;
                singleHelperGrid.Visibility = Visibility.Hidden;
                indexHelperGrid.Visibility = Visibility.Visible;
            }
            else
            {
                bottomBorder.Visibility = Visibility.Hidden;
                bottomImage.Visibility = Visibility.Visible;
                singleHelperGrid.Visibility = Visibility.Visible;
                indexHelperGrid.Visibility = Visibility.Hidden;
            }
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ShowHelperPage(false);
            mainViewHandle.HideAllTopPage();
            mainViewHandle.ShowAndHideWindow();
            mainViewHandle.ClickMicro();
        }

        /// <summary>
        /// Leaving hides the scroll bar and restarts the full countdown, while entering stops it,
        /// so the page stays open as long as the pointer is over it.
        /// </summary>
        private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.helpScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            hideTimer.Stop();
            hideTimer.Start();
        }

        private void Window_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.helpScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            hideTimer.Stop();
        }

        private DispatcherTimer hideTimer;

        /// <summary>
        /// Seconds before the page slides out; it is read only when the timer is first built.
        /// </summary>
        private int hideTime = 10;
        /// <summary>
        /// 开始计时隐藏帮助页
        /// </summary>
        private void StartHideHelperPage()
        {
            if (hideTimer == null)
            {
                hideTimer = new DispatcherTimer();
                hideTimer.Interval = new TimeSpan(0, 0, hideTime);
                hideTimer.Tick += new EventHandler(hidePageEvent);
            }
            // Stopping and then starting resets the interval, so each show gets the full ten
            // seconds.
            hideTimer.Stop();
            hideTimer.Start();
        }

        /// <summary>
        /// ShowHelperPage(false) stops the timer, so it ticks once per show.
        /// </summary>
        private void hidePageEvent(object sender, EventArgs e)
        {
            this.ShowHelperPage(false);
            mainViewHandle.ShowWindow();
        }
        #endregion

    }
}
