/*
 * Holds one stock quote in which every field, prices and change included, is text. Any arithmetic
 * or comparison requires the caller to parse the values first.
 */
namespace Com.Milefen.Common.Model
{
    /// <summary>
    /// 股票信息
    /// </summary>
    public class StockInFo
    {
        public string StockName { get; set; }
        public string StockType { get; set; }
        public string StockNowPrice { get; set; }
        public string StockChangeValue { get; set; }
        public string StockChangeRange { get; set; }
        public string StockTodayPrice { get; set; }
        public string StockYesterdayPrice { get; set; }
        public string StockMaxPrice { get; set; }
        public string StockMinPrice { get; set; }
        public string StockDay { get; set; }
    }
}
