namespace Com.Milefen.Common.Model
{
    /// <summary>
    /// 交通查询结果
    /// </summary>
    public class XMLTrafficModel
    {
    }
}
