/*
 * Ringback-tone contract: keyword search, Randomcode and Login with a phone number, reading ring
 * and account status, opening the business and setting a song.
 */
using Com.Milefen.Common.Model;
using Com.Milefen.Common.Model.DiyRing;

namespace Com.Milefen.Service.Interface
{
    /// <summary>
    /// 彩铃服务接口
    /// </summary>
    public interface IDiyRingService
    {
        RingSearchResult SearchRing(string keyword);
        BaseResp Randomcode(string phoneNo, RandomcodeUseType useType);
        AccountInfo Login(string phoneNo, string code);
        RingStatus GetRingStatus();
        BaseResp OpenRingBusiness(Registertype registertype);
        BaseResp SetRing(SongInfo songInfo);
        AccountInfo GetAccountInfo();
    }
}
