/*
 * Holds one day of forecast as strings, low and high temperature included; XMLWeatherModel keeps
 * one per day in ForecastList.
 */
namespace Com.Milefen.Common.Model
{
    /// <summary>
    /// 一天的天气预报
    /// </summary>
    public class WeatherInfo
    {
        /// <summary>
        /// 天气图标名（天气现象，如 晴）
        /// </summary>
        public string Image { get; set; }
        public string Date { get; set; }
        public string LowestTemperature { get; set; }
        public string HighestTemperature { get; set; }
        public string Description { get; set; }
        public string Wind { get; set; }
    }
}
