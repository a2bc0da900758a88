/*
 * Runs or cancels a pending system operation, and requests log off, shut down or restart.
 */
namespace Com.Milefen.ViewHandle
{
    /// <summary>
    /// 系统操作视图接口（SystemViewHandle 实现）
    /// </summary>
    public interface ISystemView
    {
        void SystemCmdOperate();
        void SystemCmdOperateCancle();
        void LogOff();
        void ShutDown();
        void Reboot();
    }
}
