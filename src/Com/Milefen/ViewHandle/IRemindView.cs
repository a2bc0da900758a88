/*
 * One call both creates and shows reminders; EngineController passes true to create and false to
 * view.
 */
using Com.Milefen.Common.Model;

namespace Com.Milefen.ViewHandle
{
    /// <summary>
    /// 提醒视图接口（RemindViewHandle 实现）
    /// </summary>
    public interface IRemindView
    {
        void ReminderOperate(XMLReminderModel xmlReminderModel, bool isCreate);
    }
}
