/*
 * Declares user32 functions through P/Invoke. They find a window by class or title, send it
 * messages, and read or set the foreground window and its owning process. The file also defines
 * the structure that WM_COPYDATA carries.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.Milefen.Common
{
    /// <summary>
    /// Win32 API 封装
    /// </summary>
    public static class WinApiWrapper
    {
        public const int WM_COMMAND = 0x0111;

        /// <summary>
        /// WM_COPYDATA 携带的数据
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// Marshaled as LPStr, so the text passes as ANSI in the system code page, and cbData
            /// gives the byte length of that ANSI form.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// CharSet.Unicode binds the wide-character FindWindowW; a null argument matches any class
        /// or title.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);
    }
}
