/*
 * Manages reminder rows in RemindInfo. Inserts, updates and deletes go through Execute, which
 * turns affected-row counts and exceptions into a ResultMessage instead of throwing. Reads are
 * ordered by the Time text. GetReminderCount loads every reminder and compares them minute by
 * minute through ToMinute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Milefen.Common;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.ParamConfigHelper.BLL
{
    /// <summary>
    /// 提醒管理
    /// </summary>
    public class RemindInfoManager
    {
        private const string TAG = "RemindInfoManager";

        /// <summary>
        /// 全部提醒，按提醒时间
        /// </summary>
        public List<RemindInfo> Select()
        {
            // Time is text, so this order is chronological only while every value uses the same
            // zero-padded yyyy-MM-dd HH:mm form.
            return SqliteHelper.Query("SELECT ID, Time, Content, InsertCreateTime, HasReminder FROM RemindInfo ORDER BY Time",
                r => new RemindInfo
                {
                    ID = r.GetString(0),
                    Time = r.GetString(1),
                    Content = r.GetString(2),
                    InsertCreateTime = r.GetString(3),
                    HasReminder = r.GetBoolean(4)
                });
        }

        /// <summary>
        /// 新增提醒
        /// </summary>
        public ResultMessage<bool, string> Insert(RemindInfo info)
        {
            // ID is the primary key, so a duplicate ID raises a constraint error; Execute reports
            // it as false with the exception message.
            return Execute("Insert", "INSERT INTO RemindInfo VALUES(@p0, @p1, @p2, @p3, @p4)",
                info.ID, info.Time, info.Content, info.InsertCreateTime, info.HasReminder);
        }

        /// <summary>
        /// 修改提醒
        /// </summary>
        public ResultMessage<bool, string> Update(RemindInfo info)
        {
            // @p0 is the ID and appears only in WHERE; when zero rows are updated the result is
            // false with the not-found message.
            return Execute("Update", "UPDATE RemindInfo SET Time = @p1, Content = @p2, InsertCreateTime = @p3, HasReminder = @p4 WHERE ID = @p0",
                info.ID, info.Time, info.Content, info.InsertCreateTime, info.HasReminder);
        }

        /// <summary>
        /// 删除提醒
        /// </summary>
        public ResultMessage<bool, string> Delete(string id)
        {
            return Execute("Delete", "DELETE FROM RemindInfo WHERE ID = @p0", id);
        }

        /// <summary>
        /// 与time同一分钟的提醒条数
        /// </summary>
        public int GetReminderCount(string time)
        {
            string minute = ToMinute(time);
            // Both sides are normalized, so a stored value with seconds still matches the queried
            // minute; strings that fail to parse are compared unchanged.
            return Select().Count(c => ToMinute(c.Time) == minute);
        }

        /// <summary>
        /// 标记为已提醒
        /// </summary>
        public void UpdateReminderState(RemindInfo remindInfo)
        {
            remindInfo.HasReminder = true;
            // This path is not wrapped by Execute, unlike Insert, Update and Delete. Database
            // errors therefore reach the caller after the in-memory flag has already been set.
            SqliteHelper.ExecuteNonQuery("UPDATE RemindInfo SET HasReminder = 1 WHERE ID = @p0", remindInfo.ID);
        }

        private static string ToMinute(string time)
        {
            DateTime dateTime;
            // Drops the seconds, so parsed times of 08:07:30 and 08:07 on the same day give the
            // same key.
            return DateTime.TryParse(time, out dateTime) ? dateTime.ToString("yyyy-MM-dd HH:mm") : time;
        }

        private static ResultMessage<bool, string> Execute(string method, string sql, params object[] args)
        {
            try
            {
                // Any positive affected-row count counts as success.
                bool done = SqliteHelper.ExecuteNonQuery(sql, args) > 0;
                return new ResultMessage<bool, string>(done, done ? "操作成功" : "提醒不存在");
            }
            catch (Exception e)
            {
                Log.Error(TAG + " | " + method + " | Error:" + e.Message);
                return new ResultMessage<bool, string>(false, e.Message);
            }
        }
    }
}
