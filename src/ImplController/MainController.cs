/*
 * Serves the main window by forwarding its requests: send-button and text-send state go to the
 * main view, weather and PM data come from the engine controller, and the app path, music path and
 * close mode are read from the stored user info. The constructor supplies both collaborators, and
 * they are never replaced afterward.
 */
using System.Collections.Generic;
using Com.Milefen.Common.Model;
using Com.Milefen.IController;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ViewHandle;

namespace Main.ImplController
{
    /// <summary>
    /// 主窗口控制器
    /// </summary>
    public class MainController : IMainController
    {
        private readonly IMainView mainView;
        private readonly EngineController engineController;
        private readonly UserInfoManager userInfoManager = new UserInfoManager();

        /// <summary>
        /// 构造函数：由启动程序创建，传入MainViewHandle和引擎控制器
        /// </summary>
        public MainController(IMainView mainView, EngineController engineController)
        {
            this.mainView = mainView;
            this.engineController = engineController;
        }

        /// <summary>
        /// 微博发布框打开后开始听写
        /// </summary>
        public void AutoStartSms()
        {
            engineController.StartWeiBoSms();
        }

        public string GetAppPath()
        {
            // The user record is selected again on every call rather than cached here, so a value
            // saved from the settings window shows up on the next call.
            return userInfoManager.Select().AppPath;
        }

        public string GetMusicPath()
        {
            return userInfoManager.Select().MusicPath;
        }

        public void SetSendBtnStyle(bool flag)
        {
            mainView.SetSendBtnStyleUI(flag);
        }

        public void SetTextSend(bool flag)
        {
            mainView.SetTextSendUI(flag);
        }

        /// <summary>
        /// 关闭方式：0询问，1隐藏到托盘，2退出
        /// </summary>
        public int GetCloseModel()
        {
            // The stored number is returned as it is, so a value outside the three listed modes
            // reaches the caller unchanged.
            return userInfoManager.Select().CloseMode;
        }

        public XMLWeatherModel GetXMLWeatherModel()
        {
            return engineController.GetXMLWeatherModel();
        }

        public List<string> GetPmParams()
        {
            return engineController.GetPmParams();
        }
    }
}
