// 替身：语音引擎的数据源（天气、空气质量、股票、对诗的诗），读自speechdata.txt。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SpeechEngine
{
    /// <summary>
    /// 一天的天气
    /// </summary>
    public class WeatherDay
    {
        public DateTime Date { get; set; }
        public string Condition { get; set; }
        public int Low { get; set; }
        public int High { get; set; }
        public string Wind { get; set; }
    }

    /// <summary>
    /// 空气质量
    /// </summary>
    public class AirQuality
    {
        public string City { get; set; }
        public int Aqi { get; set; }

        /// <summary>按AQI分级得出的质量等级</summary>
        public string Quality
        {
            get
            {
                if (Aqi <= 50) return "优";
                if (Aqi <= 100) return "良";
                if (Aqi <= 150) return "轻度污染";
                if (Aqi <= 200) return "中度污染";
                if (Aqi <= 300) return "重度污染";
                return "严重污染";
            }
        }
    }

    /// <summary>
    /// 股票行情
    /// </summary>
    public class StockQuote
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public decimal Open { get; set; }
        public decimal PreClose { get; set; }
        public decimal Now { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }

        /// <summary>涨跌额 = 现价 - 昨收</summary>
        public decimal Change { get { return Now - PreClose; } }

        /// <summary>涨跌幅（百分数，两位小数）</summary>
        public decimal ChangeRange { get { return PreClose == 0 ? 0 : Math.Round(Change * 100 / PreClose, 2); } }
    }

    /// <summary>
    /// 数据文件的内容
    /// </summary>
    public class FigureData
    {
        /// <summary>城市 -> 距今天数 -> 天气</summary>
        public Dictionary<string, Dictionary<int, WeatherDay>> Weather = new Dictionary<string, Dictionary<int, WeatherDay>>();
        public Dictionary<string, int> Air = new Dictionary<string, int>();
        public List<StockQuote> Stocks = new List<StockQuote>();
        /// <summary>诗：[题目, 作者, 各句]</summary>
        public List<string[]> Poems = new List<string[]>();
        public string SearchUrl = string.Empty;
        /// <summary>知道但没有数据的地名</summary>
        public List<string> Places = new List<string>();

        /// <summary>第一个有天气的城市</summary>
        public string DefaultCity { get; private set; }

        /// <summary>所有已知城市</summary>
        public IEnumerable<string> Cities { get { return Weather.Keys.Union(Air.Keys); } }

        public static FigureData Load(IEnumerable<string> lines)
        {
            FigureData data = new FigureData();
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] f = line.Split('\t');
                switch (f[0])
                {
                    case "weather":
                        if (!data.Weather.ContainsKey(f[1]))
                        {
                            data.Weather[f[1]] = new Dictionary<int, WeatherDay>();
                            if (data.DefaultCity == null) data.DefaultCity = f[1];
                        }
                        data.Weather[f[1]][int.Parse(f[2])] = new WeatherDay
                        {
                            Condition = f[3], Low = int.Parse(f[4]), High = int.Parse(f[5]), Wind = f[6]
                        };
                        break;
                    case "air":
                        data.Air[f[1]] = int.Parse(f[2]);
                        break;
                    case "stock":
                        data.Stocks.Add(new StockQuote
                        {
                            Name = f[1], Code = f[2], Open = Num(f[3]), PreClose = Num(f[4]),
                            Now = Num(f[5]), High = Num(f[6]), Low = Num(f[7])
                        });
                        break;
                    case "poem":
                        data.Poems.Add(f.Skip(1).ToArray());
                        break;
                    case "search":
                        data.SearchUrl = f[1];
                        break;
                    case "place":
                        data.Places.AddRange(f.Skip(1));
                        break;
                }
            }
            return data;
        }

        /// <summary>
        /// 某城市从today起的天气预报（数据里按距今天数记录）
        /// </summary>
        public List<WeatherDay> Forecast(string city, DateTime today)
        {
            Dictionary<int, WeatherDay> days;
            if (city == null || !Weather.TryGetValue(city, out days))
            {
                return null;
            }
            return days.OrderBy(d => d.Key).Select(d => new WeatherDay
            {
                Date = today.Date.AddDays(d.Key), Condition = d.Value.Condition,
                Low = d.Value.Low, High = d.Value.High, Wind = d.Value.Wind
            }).ToList();
        }

        private static decimal Num(string s)
        {
            return decimal.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
