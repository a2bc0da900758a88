using Com.Milefen.Common.Model;

namespace Com.Milefen.Service.Interface
{
    /// <summary>
    /// 浏览器服务接口
    /// </summary>
    public interface IBrowserService
    {
        /// <summary>
        /// 获取默认浏览器
        /// </summary>
        AppModel GetBrowserType();
    }
}
