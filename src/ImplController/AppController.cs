using System.Diagnostics;
using Com.Milefen.IController;

namespace Main.ImplController
{
    /// <summary>
    /// 应用控制器
    /// </summary>
    public class AppController : IAppController
    {
        /// <summary>
        /// 在默认浏览器中打开链接
        /// </summary>
        public void OpenUrl(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
