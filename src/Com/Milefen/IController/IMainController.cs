using System.Collections.Generic;
using Com.Milefen.Common.Model;

namespace Com.Milefen.IController
{
    /// <summary>
    /// 主界面控制器接口
    /// </summary>
    public interface IMainController
    {
        void AutoStartSms();
        string GetAppPath();
        string GetMusicPath();
        void SetSendBtnStyle(bool flag);
        void SetTextSend(bool flag);

        /// <summary>
        /// 关闭方式：0 询问，1 隐藏到托盘，其他 退出
        /// </summary>
        int GetCloseModel();
        XMLWeatherModel GetXMLWeatherModel();

        /// <summary>
        /// PM2.5参数：城市、质量等级、指数
        /// </summary>
        List<string> GetPmParams();
    }
}
