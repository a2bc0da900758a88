/*
 * Hides a window's taskbar button by rewriting its Win32 extended style through user32.
 */
using System;
using System.Runtime.InteropServices;

namespace Main.ImplViewHandle
{
    /// <summary>
    /// 窗体任务栏图标管理：子窗体不在任务栏显示图标
    /// </summary>
    public static class XWindowIconManager
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TOOLWINDOW = 0x80;
        private const int WS_EX_APPWINDOW = 0x40000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// 设为工具窗体样式，去掉任务栏图标
        /// </summary>
        public static void SetTaskBarIconVisibility(IntPtr handle)
        {
            int style = GetWindowLong(handle, GWL_EXSTYLE);
            // The tool-window bit is added and the app-window bit cleared while all other style
            // bits are kept; the handle must already refer to a real window.
            SetWindowLong(handle, GWL_EXSTYLE, (style | WS_EX_TOOLWINDOW) & ~WS_EX_APPWINDOW);
        }
    }
}
