using System.Collections.Generic;

namespace Com.Milefen.Common.Model.DiyRing
{
    /// <summary>
    /// 彩铃服务应答：returncode 为 "0" 表示成功，returndesc 为说明
    /// </summary>
    public class BaseResp
    {
        public string returncode { get; set; }
        public string returndesc { get; set; }

        public bool IsSucess()
        {
            return returncode == "0";
        }
    }

    /// <summary>
    /// 账号信息
    /// </summary>
    public class AccountInfo : BaseResp
    {
        public string phoneNo { get; set; }
    }

    /// <summary>
    /// 彩铃业务状态："1" 为已开通
    /// </summary>
    public class RingStatus : BaseResp
    {
        /// <summary>
        /// 企业彩铃
        /// </summary>
        public string ringstatus { get; set; }

        /// <summary>
        /// 个人彩铃
        /// </summary>
        public string diyringstatus { get; set; }
    }

    /// <summary>
    /// 彩铃搜索结果
    /// </summary>
    public class RingSearchResult
    {
        public List<SongInfo> songInfos { get; set; }
    }
}
