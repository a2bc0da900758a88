/*
 * Hosts a WinForms WebBrowser in a borderless WPF window that is kept off the taskbar and laid
 * over a placeholder element. The constructor builds that overlay window and subscribes to three
 * events: the owner window moving, the owner's visibility changing and the placeholder being
 * resized. Moves and resizes call Reposition, which copies the placeholder's on-screen rectangle
 * onto the overlay. Visibility changes call Update. SetShow stores the requested state, and Update
 * shows the overlay only while that state is on and the owner window is visible.
 */
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Media;

namespace Main.View.PM.webbrowser
{
    /// <summary>
    /// 浮在占位元素上方的 WinForms 浏览器窗口：WPF 的透明窗口盖不住 WinForms 控件，
    /// 所以浏览器放在一个无边框的子窗口里，随宿主窗口移动、显示和隐藏
    /// </summary>
    public class WebBrowserOverlayWF
    {
        #region 变量
        private FrameworkElement placementTarget;
        private Window owner;
        private Window overlay;
        private bool isShow;

        /// <summary>
        /// 浏览器控件
        /// </summary>
        public System.Windows.Forms.WebBrowser WebBrowser { get; private set; }
        #endregion

        /// <summary>
        /// 在占位元素上创建浏览器并显示
        /// </summary>
        public WebBrowserOverlayWF(FrameworkElement placementTarget, string style)
        {
            this.placementTarget = placementTarget;
            // The placeholder must already be inside a window, because owner is used without a
            // null check to subscribe to events below.
            owner = Window.GetWindow(placementTarget);
            WebBrowser = new System.Windows.Forms.WebBrowser { ScriptErrorsSuppressed = true };
            overlay = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Content = new WindowsFormsHost { Child = WebBrowser }
            };
            owner.LocationChanged += (s, e) => Reposition();
            placementTarget.SizeChanged += (s, e) => Reposition();
            owner.IsVisibleChanged += (s, e) => Update();
            SetShow(true, style);
        }

        /// <summary>
        /// 显示或隐藏浏览器；宿主窗口隐藏时浏览器一起隐藏，宿主显示后再出现
        /// </summary>
        public void SetShow(bool isShow, string style)
        {
            this.isShow = isShow;
            Update();
        }

        private void Update()
        {
            if (isShow && owner.IsVisible)
            {
                // The owner is set on the first show, when the owner is visible. An owned WPF
                // window stays above its owner and is minimized with it.
                if (overlay.Owner == null)
                {
                    overlay.Owner = owner;
                }
                // Repositioning before Show makes the overlay appear at the placeholder's current
                // place rather than at the last stored bounds.
                Reposition();
                overlay.Show();
            }
            else
            {
                overlay.Hide();
            }
        }

        /// <summary>
        /// 把浏览器窗口对齐到占位元素
        /// </summary>
        private void Reposition()
        {
            PresentationSource source = PresentationSource.FromVisual(placementTarget);
            // With no presentation source the placeholder is not connected to a displayed window,
            // so the overlay keeps its previous bounds.
            if (source == null)
            {
                return;
            }
            // PointToScreen gives device pixels, but Window.Left and Top are device-independent
            // units. For example, at 150% scaling the screen point (300, 150) becomes (200, 100).
            // ActualWidth and ActualHeight are already device-independent.
            Matrix fromDevice = source.CompositionTarget.TransformFromDevice;
            Point topLeft = fromDevice.Transform(placementTarget.PointToScreen(new Point(0, 0)));
            overlay.Left = topLeft.X;
            overlay.Top = topLeft.Y;
            overlay.Width = placementTarget.ActualWidth;
            overlay.Height = placementTarget.ActualHeight;
        }
    }
}
