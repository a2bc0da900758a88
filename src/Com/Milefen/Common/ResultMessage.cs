/*
 * Pairs a result with a message of any two types, such as the bool and text returned by
 * ChatHistoryManager.DeleteById.
 */
namespace Com.Milefen.Common
{
    /// <summary>
    /// 返回结果：Result 为结果，Message 为消息或数据
    /// </summary>
    public class ResultMessage<T1, T2>
    {
        public T1 Result { get; set; }
        public T2 Message { get; set; }

        public ResultMessage(T1 result, T2 message)
        {
            Result = result;
            Message = message;
        }
    }
}
