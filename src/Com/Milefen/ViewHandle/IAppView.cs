/*
 * Looks up an app entry by name and opens the app list on it.
 */
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.ViewHandle
{
    /// <summary>
    /// 应用视图接口（AppViewHandle 实现）
    /// </summary>
    public interface IAppView
    {
        AppStoreInfo GetCurrentApp(string name);
        void OpenAppList(AppStoreInfo appStoreModel);
    }
}
