using System.Collections.Generic;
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

        /// <summary>
        /// 获取已安装的浏览器
        /// </summary>
        List<AppModel> GetBrowserList();

        /// <summary>
        /// 获取已安装的杀毒软件
        /// </summary>
        List<AppModel> GetAntivirusList();
    }
}
