using System.Collections.Generic;

namespace Com.Milefen.Common.Model
{
    /// <summary>
    /// 天气查询结果
    /// </summary>
    public class XMLWeatherModel
    {
        public string City { get; set; }

        /// <summary>
        /// 查询的日期
        /// </summary>
        public string Date { get; set; }
        public string Tip { get; set; }

        /// <summary>
        /// 逐日预报
        /// </summary>
        public List<WeatherInfo> ForecastList { get; set; }
    }
}
