/*
 * Opens a link in the browser stored in settings under SetController.BrowserKey, or through the
 * shell's default handler.
 */
using System.Diagnostics;
using Com.Milefen.IController;
using Com.Milefen.ParamConfigHelper.BLL;

namespace Main.ImplController
{
    /// <summary>
    /// 应用控制器
    /// </summary>
    public class AppController : IAppController
    {
        /// <summary>
        /// 在设置中选定的浏览器中打开链接，没有选定时用默认浏览器
        /// </summary>
        public void OpenUrl(string url)
        {
            string browser = new AppSetManager().Select(SetController.BrowserKey);
            // A stored name gets ".exe" appended and is started with the URL as its argument; for
            // example, "x" runs x.exe.
            Process.Start(string.IsNullOrEmpty(browser) ? new ProcessStartInfo(url) { UseShellExecute = true }
                : new ProcessStartInfo(browser + ".exe", url) { UseShellExecute = true });
        }
    }
}
