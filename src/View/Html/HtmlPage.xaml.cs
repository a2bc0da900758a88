/*
 * Shows one reused window hosting a web page over myWebbrowser and keeps the shared MainViewHandle
 * informed of its visibility and position. ShowHTML builds the WebBrowserOverlayWF on first use
 * and navigates it, HideHtml hides the overlay and then the window, and closing is cancelled so
 * the same instance can be shown again. Moves are reported only during a user drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Main.ImplViewHandle;
using Com.Milefen.Common;
using Main.View.PM.webbrowser;

namespace Main.View.Html
{
    /// <summary>
    /// HtmlPage.xaml 的交互逻辑
    /// </summary>
    public partial class HtmlPage : Window
    {
        private MainViewHandle mainViewHandle;
        private static HtmlPage instance;
        /// <summary>
        /// Null until the first ShowHTML; HideHtml does nothing at all while it is null.
        /// </summary>
        private WebBrowserOverlayWF wbo;
        /// <summary>
        /// True from a left press until button up or mouse leave; Window_LocationChanged forwards
        /// the position only while it is set.
        /// </summary>
        private bool isMyWindowPress = false;


        private static readonly object _lock = new object();

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner one stops two racing callers from both constructing it.
        /// </summary>
        public static HtmlPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new HtmlPage();
                    }
                }
            }

            return instance;
        }


        private HtmlPage()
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

        private void closeHtml_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.HideHtml();
        }

        // 隐藏html帮助页面
        public void HideHtml()
        {
            if (wbo == null)
            {
                return;
            }

            wbo.SetShow(false, string.Empty);
            this.mainViewHandle.HideWindow(WindowType.HTMLPAGE_TYPE, WindowHideType.HIDE_DIRECT);
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (this.isMyWindowPress)
            {
                this.mainViewHandle.ChangeViewLocation(WindowType.HTMLPAGE_TYPE, this.Left, this.Top);
            }
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.isMyWindowPress = false;
            this.mainViewHandle.CheckLocation();
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            this.isMyWindowPress = false;
            this.mainViewHandle.CheckLocation();
        }

        public void ShowHTML(string url, string title, string style)
        {
            // The update is handed to Const.Patcher.BeginInvoke instead of running inline, so this
            // method returns before the title, browser or window change.
            Com.Milefen.Common.Const.Patcher.BeginInvoke(new Action(() =>
            {
                this.htmlTitle.Text = title;
                if (wbo == null)
                {
                    wbo = new WebBrowserOverlayWF(myWebbrowser, style);
                }
                else
                {
                    wbo.SetShow(true, style);
                }

           
              
                // new Uri throws for a relative or malformed url, and then ShowWindow is never
                // reached, so the window stays hidden.
                wbo.WebBrowser.Navigate(new Uri(url));
		this.mainViewHandle.ShowWindow(WindowType.HTMLPAGE_TYPE);
            }));





        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.HideHtml();

        }
    }
}
