/*
 * Base for secondary WPF windows: it exposes the native handle and routes every bring-into-view
 * request raised inside the window to one method, which does nothing unless a subclass overrides
 * it.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace Main.ImplViewHandle
{
    /// <summary>
    /// 子窗体基类：叠放在主窗体旁的窗体（如音乐窗体）共用的句柄和显示请求处理
    /// </summary>
    public class BaseChildWindow : Window
    {
        public BaseChildWindow()
        {
            // 子元素请求显示（如获得焦点、列表项被选中）时交给 OnRequestBringIntoView
            RequestBringIntoView += (sender, e) => OnRequestBringIntoView(e);
        }

        /// <summary>
        /// 窗体句柄
        /// </summary>
        public IntPtr Handle
        {
            // A new helper is built on every read; before the native window exists this yields
            // IntPtr.Zero.
            get { return new WindowInteropHelper(this).Handle; }
        }

        /// <summary>
        /// 子元素请求显示时调用，子类重写
        /// </summary>
        protected virtual void OnRequestBringIntoView(RequestBringIntoViewEventArgs e)
        {
        }
    }
}
