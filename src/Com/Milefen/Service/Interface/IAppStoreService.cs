using System.Collections.Generic;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.Service.Interface
{
    /// <summary>
    /// 应用商店服务接口
    /// </summary>
    public interface IAppStoreService
    {
        /// <summary>
        /// 获取服务端应用列表
        /// </summary>
        List<AppStoreInfo> GetAppList();
    }
}
