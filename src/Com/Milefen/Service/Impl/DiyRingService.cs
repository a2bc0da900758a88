/*
 * Talks to the ring-back service by form-posting fields to Const.DiyRingUrl with the action name
 * appended, then parsing the XML reply. Every public call goes through Call, which also sends the
 * session stored by the last successful Login. Most results are built by Fill from the reply's
 * returncode and returndesc. The singleton thus carries one login session for all callers: it
 * starts empty and changes only when Login succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.Common.Model.DiyRing;
using Com.Milefen.Service.Interface;

namespace Com.Milefen.Service.Impl
{
    /// <summary>
    /// 彩铃服务：搜索、验证码登录（保持会话）、业务状态、开通与设置，请求配置的彩铃服务地址
    /// </summary>
    public class DiyRingService : IDiyRingService
    {
        private const string TAG = "DiyRingService";
        private static object _lock = new object();
        private static DiyRingService instance = null;

        /// <summary>
        /// 登录后的会话，之后的请求都带上
        /// </summary>
        private string session = string.Empty;

        private DiyRingService()
        {
        }

        public static DiyRingService GetInstance()
        {
            // Same double-checked creation as AppStoreService; the shared session lives on this
            // single instance.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new DiyRingService();
                    }
                }
            }
            return instance;
        }

        #region 接口

        /// <summary>
        /// 按歌手加歌名搜索彩铃，没有时 songInfos 为空列表
        /// </summary>
        public RingSearchResult SearchRing(string keyword)
        {
            RingSearchResult result = new RingSearchResult();
            result.songInfos = new List<SongInfo>();
            XElement resp = Call("search", "keyword", keyword);
            // A failed request gives an empty result; the reply's returncode is not checked here.
            if (resp == null)
            {
                return result;
            }
            foreach (XElement ring in resp.Elements("ring"))
            {
                SongInfo songInfo = new SongInfo();
                songInfo.ringId = (string)ring.Element("id");
                songInfo.Title = (string)ring.Element("title");
                songInfo.Artist = (string)ring.Element("artist");
                songInfo.SongPath = (string)ring.Element("url");
                // 1 marks the song as a network item, the value MusicInfo uses for network tracks.
                songInfo.MusicType = 1;
                // Enum.Parse is outside Call's try block, so a missing or unknown ringtype throws
                // to the caller and discards the rings read so far.
                songInfo.ringtype = (RingType)Enum.Parse(typeof(RingType), (string)ring.Element("ringtype"));
                songInfo.opt = (string)ring.Element("opt");
                result.songInfos.Add(songInfo);
            }
            return result;
        }

        /// <summary>
        /// 向手机发送验证码
        /// </summary>
        public BaseResp Randomcode(string phoneNo, RandomcodeUseType useType)
        {
            // The enum member name, not its number, is sent as usetype.
            return Fill(new BaseResp(), Call("randomcode", "phone", phoneNo, "usetype", useType.ToString()));
        }

        /// <summary>
        /// 验证码登录，成功后保存会话
        /// </summary>
        public AccountInfo Login(string phoneNo, string code)
        {
            XElement resp = Call("login", "phone", phoneNo, "code", code);
            AccountInfo accountInfo = Fill(new AccountInfo(), resp);
            // session and phoneNo are read only on success; a failed login leaves the previous
            // session in place.
            if (accountInfo.IsSucess())
            {
                session = (string)resp.Element("session");
                accountInfo.phoneNo = (string)resp.Element("phoneNo");
            }
            return accountInfo;
        }

        /// <summary>
        /// 彩铃业务状态：ringstatus 企业彩铃，diyringstatus 个人彩铃，"1" 为已开通
        /// </summary>
        public RingStatus GetRingStatus()
        {
            XElement resp = Call("status");
            RingStatus ringStatus = Fill(new RingStatus(), resp);
            if (ringStatus.IsSucess())
            {
                ringStatus.ringstatus = (string)resp.Element("ringstatus");
                ringStatus.diyringstatus = (string)resp.Element("diyringstatus");
            }
            return ringStatus;
        }

        /// <summary>
        /// 开通个人或企业彩铃业务
        /// </summary>
        public BaseResp OpenRingBusiness(Registertype registertype)
        {
            return Fill(new BaseResp(), Call("open", "type", registertype.ToString()));
        }

        /// <summary>
        /// 设置彩铃
        /// </summary>
        public BaseResp SetRing(SongInfo songInfo)
        {
            // ringId is filled by SearchRing, so the song should come from a search result.
            return Fill(new BaseResp(), Call("set", "ringid", songInfo.ringId));
        }

        /// <summary>
        /// 当前登录账号，未登录或失败时为 null
        /// </summary>
        public AccountInfo GetAccountInfo()
        {
            XElement resp = Call("account");
            AccountInfo accountInfo = Fill(new AccountInfo(), resp);
            // Unlike the other calls, failure here returns null rather than a response carrying
            // the error code.
            if (!accountInfo.IsSucess())
            {
                return null;
            }
            accountInfo.phoneNo = (string)resp.Element("phoneNo");
            return accountInfo;
        }

        #endregion

        /// <summary>
        /// 以表单 POST 到彩铃服务，返回应答；网络失败时为 null
        /// </summary>
        private XElement Call(string action, params string[] args)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                // args are name/value pairs, and an odd trailing name is ignored; Call("login",
                // "phone", p, "code", c) posts phone=p and code=c.
                for (int i = 0; i + 1 < args.Length; i += 2)
                {
                    values.Add(args[i], args[i + 1]);
                }
                // Added to every request; it is empty before the first successful login.
                values.Add("session", session);
                using (WebClient client = new WebClient())
                {
                    // The action is appended directly to the base address. Reply bytes are decoded
                    // as UTF-8, and a non-XML reply makes Parse throw, which is handled like a
                    // network failure.
                    return XElement.Parse(Encoding.UTF8.GetString(client.UploadValues(Const.DiyRingUrl + action, values)));
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether network or parsing, becomes null, which Fill maps to code
                // -1.
                Log.Error(TAG + " | " + action + " | " + ex.Message);
                return null;
            }
        }

        private static T Fill<T>(T resp, XElement xml) where T : BaseResp
        {
            // A null reply becomes code "-1" with a connection-failure text; a reply missing these
            // elements leaves the fields null.
            resp.returncode = xml == null ? "-1" : (string)xml.Element("returncode");
            resp.returndesc = xml == null ? "网络连接失败" : (string)xml.Element("returndesc");
            return resp;
        }
    }
}
