/*
 * Turns the three session actions into calls to shutdown.exe. Log off, restart and power off each
 * pass their own switches to one shared Run helper, which starts the tool directly without a
 * console window and does not wait for it.
 */
using System.Diagnostics;
using Com.Milefen.Service.Interface;

namespace Com.Milefen.Service.Impl
{
    /// <summary>
    /// 系统操作：注销、重启、关机（Windows 的 shutdown 命令）
    /// </summary>
    public class SystemService : ISystemService
    {
        /// <summary>
        /// 注销
        /// </summary>
        public void LogOff()
        {
            Run("/l");
        }

        /// <summary>
        /// 重启
        /// </summary>
        public void Reboot()
        {
            // The /t 0 switch sets a zero-second delay, so the restart begins at once. Power off
            // below uses the same switch.
            Run("/r /t 0");
        }

        /// <summary>
        /// 关机
        /// </summary>
        public void ShutDown()
        {
            Run("/s /t 0");
        }

        private void Run(string args)
        {
            Process.Start(new ProcessStartInfo("shutdown.exe", args) { CreateNoWindow = true, UseShellExecute = false });
        }
    }
}
