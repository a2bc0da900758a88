/*
 * Declares a controller contract whose single operation opens a URL string.
 */
namespace Com.Milefen.IController
{
    /// <summary>
    /// 应用控制器接口
    /// </summary>
    public interface IAppController
    {
        void OpenUrl(string url);
    }
}
