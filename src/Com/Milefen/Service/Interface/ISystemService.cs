/*
 * Contract for logging off, restarting and shutting down.
 */
namespace Com.Milefen.Service.Interface
{
    /// <summary>
    /// 系统服务接口：注销、重启、关机
    /// </summary>
    public interface ISystemService
    {
        void LogOff();
        void Reboot();
        void ShutDown();
    }
}
