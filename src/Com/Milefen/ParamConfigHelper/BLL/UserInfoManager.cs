/*
 * Reads and writes the single UserInfo row with ID 1 through SqliteHelper.
 */
using System.Linq;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;

namespace Com.Milefen.ParamConfigHelper.BLL
{
    /// <summary>
    /// 用户信息管理（首次打开数据库时已写入一行）
    /// </summary>
    public class UserInfoManager
    {
        /// <summary>
        /// 读取用户信息
        /// </summary>
        public UserInfo Select()
        {
            // The SELECT column order fixes the reader indexes 0 to 7. Null comes back only if the
            // ID 1 row is missing; SqliteHelper.Open seeds that row with Environment.UserName and
            // empty paths.
            return SqliteHelper.Query("SELECT ID, UserName, MusicPath, VideoPath, AppPath, PushDateFlag, CloseMode, StartModel FROM UserInfo WHERE ID = 1",
                r => new UserInfo
                {
                    ID = r.GetInt32(0),
                    UserName = r.GetString(1),
                    MusicPath = r.GetString(2),
                    VideoPath = r.GetString(3),
                    AppPath = r.GetString(4),
                    PushDateFlag = r.GetString(5),
                    CloseMode = r.GetInt32(6),
                    StartModel = r.GetInt32(7)
                }).FirstOrDefault();
        }

        /// <summary>
        /// 保存用户信息
        /// </summary>
        public void Update(UserInfo userInfo)
        {
            // ID is fixed at 1, and the seven values follow the table's column order positionally.
            // Adding a column means changing this list, the SELECT and Schema together.
            SqliteHelper.ExecuteNonQuery("INSERT OR REPLACE INTO UserInfo VALUES(1, @p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                userInfo.UserName, userInfo.MusicPath, userInfo.VideoPath, userInfo.AppPath, userInfo.PushDateFlag, userInfo.CloseMode, userInfo.StartModel);
        }
    }
}
