/*
 * 替身服务器 (stand-in): one small program (Kestrel) on 127.0.0.1 standing in for the web services the
 * program calls and that cannot be reached here: feedback, picture share, microblog, app
 * catalogue, ring-back tone (彩铃) and the update version list. Everything is kept in memory.
 * Start: dotnet run --project stubs/Server [-- PORT]   (PORT: first argument, else the
 * environment variable STANDIN_PORT, else 8765). Tests call StandInServer.Start(port).
 *
 * Endpoints. XML answers are <resp><returncode>0</returncode><returndesc/>...fields...</resp>,
 * returncode 0 = success, anything else an error described by returndesc. Parameters go in the
 * query string (GET) or as a UTF-8 form body (POST, application/x-www-form-urlencoded).
 *   POST /suggest                 feedback XML (SuggestWindow): answers 200 "OK".
 *   POST /share                   SOAP 1.1 GetShareNetworkPath(bytes, fileExtName): keeps the bytes,
 *                                 answers GetShareNetworkPathResult = http://HOST/share/{id}{ext}.
 *   GET  /share/{id}{ext}         the kept picture.
 *   POST /weibo/login    account, pwd           -> accesskey, accesssecret | 1 账号或密码错误
 *   POST /weibo/publish  accesskey, accesssecret, content
 *                                               -> id | 1 授权无效 | 2 内容为空 | 3 超过140字
 *        Known accounts: voiceuser / 123456, testuser / 654321.
 *   GET  /appstore/list           <apps><app id name type md5 size downLoadPath iconPath regitem
 *                                 reg32 reg64 executePathServer uninstallPathServer/></apps>
 *   GET  /appstore/files/{name}   the files the list names ({id}.zip, {id}.png).
 *   GET  /ring/search    keyword (artist and title)  -> <ring><id/><title/><artist/><ringtype/><opt/><url/></ring>...
 *   POST /ring/randomcode phone, usetype        -> sends a 6-digit code | 2 手机号码格式不正确
 *   GET  /ring/sms       phone                  -> text: the last code sent to the phone (its inbox)
 *   POST /ring/login     phone, code            -> session, phoneNo | 3 验证码错误
 *   GET  /ring/status    session                -> ringstatus (company), diyringstatus (personal) "1"/"0"
 *   POST /ring/open      session, type (Person|Company)
 *   POST /ring/set       session, ringid        -> | 5 没有该彩铃 | 6 没有版权 | 7 未开通彩铃业务
 *   GET  /ring/account   session                -> phoneNo
 *        status/open/set/account answer 4 未登录 without a valid session.
 *   GET  /ring/audio/{id}.wav     the ring's preview (a short tone).
 *   GET  /update/list             the version list the update stand-in reads: lines "appId version"
 *                                 ("VoiceAssistant 1.0.0.0", the version the program is built with).
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace StandIn.Server
{
    public class StandInServer : IDisposable
    {
        public const int DefaultPort = 8765;
        private WebApplication app;
        public int Port { get; private set; }

        private readonly ConcurrentDictionary<string, byte[]> pictures = new ConcurrentDictionary<string, byte[]>();
        private static readonly Dictionary<string, string> weiboAccounts = new Dictionary<string, string> { { "voiceuser", "123456" }, { "testuser", "654321" } };
        private readonly Dictionary<string, byte[]> appFiles = new Dictionary<string, byte[]>();
        private readonly ConcurrentDictionary<string, string> smsCodes = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, string> ringSessions = new ConcurrentDictionary<string, string>();
        /// <summary>号码 -> {企业彩铃, 个人彩铃, 当前彩铃}</summary>
        private readonly ConcurrentDictionary<string, string[]> ringAccounts = new ConcurrentDictionary<string, string[]>();
        private readonly Random random = new Random();

        /// <summary>更新替身读取的版本列表：每行“应用号 版本号”，发布的版本与程序的版本相同</summary>
        private const string UpdateList = "VoiceAssistant 1.0.0.0\n";

        /// <summary>彩铃库: id, 歌名, 歌手, 类型, 运营商(移动|联通|电信)</summary>
        private static readonly string[][] rings =
        {
            new[] { "600001", "童话", "光良", "Personal", "1|1|1" },
            new[] { "600002", "童话", "群星", "RingSet", "1|0|1" },
            new[] { "600003", "后来", "刘若英", "Personal", "1|0|0" },
            new[] { "600004", "平凡之路", "朴树", "CanNotSet", "0|0|0" },
            new[] { "600005", "小幸运", "田馥甄", "RingSet", "1|1|0" },
        };

        /// <summary>应用目录: id, 名称, 入口脚本内容</summary>
        private static readonly string[][] apps =
        {
            new[] { "guessnumber", "猜数字", "@echo off\r\nset /a n=%random% %% 100 + 1\r\n:ask\r\nset /p g=Guess 1-100: \r\nif %g% lss %n% echo Higher& goto ask\r\nif %g% gtr %n% echo Lower& goto ask\r\necho Right!\r\npause\r\n" },
            new[] { "clock", "小时钟", "@echo off\r\n:loop\r\ncls\r\necho %date% %time%\r\ntimeout /t 1 >nul\r\ngoto loop\r\n" },
        };

        /// <summary>1x1 PNG icon</summary>
        private static readonly byte[] icon = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        public static void Main(string[] args)
        {
            string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("STANDIN_PORT");
            using (StandInServer server = Start(string.IsNullOrEmpty(setting) ? DefaultPort : int.Parse(setting)))
            {
                Console.WriteLine("stand-in server on http://127.0.0.1:" + server.Port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public static StandInServer Start(int port)
        {
            StandInServer server = new StandInServer { Port = port };
            foreach (string[] app in apps)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry(app[0] + "/start.bat").Open()))
                    {
                        w.Write(app[2]);
                    }
                    server.appFiles[app[0] + ".zip"] = ms.ToArray();
                }
                server.appFiles[app[0] + ".png"] = icon;
            }
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
            builder.Logging.ClearProviders();
            server.app = builder.Build();
            server.app.Run(server.Handle);
            server.app.StartAsync().Wait();
            return server;
        }

        public void Dispose()
        {
            app.StopAsync().Wait();
        }

        private async Task Handle(HttpContext ctx)
        {
            HttpRequest req = ctx.Request;
            string path = req.Path.Value;
            string host = "http://" + req.Host.Value + "/";
            string body = await new StreamReader(req.Body, Encoding.UTF8).ReadToEndAsync();
            NameValueCollection p = HttpUtility.ParseQueryString(req.QueryString.Value ?? "");
            if ((req.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
            {
                p.Add(HttpUtility.ParseQueryString(body));
            }
            object answer;
            string type = "text/xml; charset=utf-8";
            try
            {
                answer = Route(path, p, body, host, ref type);
            }
            catch (Exception e)
            {
                answer = Resp("9", e.Message);
            }
            byte[] bytes = answer as byte[] ?? Encoding.UTF8.GetBytes(answer == null ? "not found" : answer.ToString());
            ctx.Response.StatusCode = answer == null ? 404 : 200;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength = bytes.Length;
            await ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
        }

        private object Route(string path, NameValueCollection p, string body, string host, ref string type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            switch (path)
            {
                case "/suggest":
                    Console.WriteLine("feedback: " + body.Length + " chars");
                    return "OK";
                case "/share":
                    return Share(body, host);
                case "/weibo/login":
                    if (!weiboAccounts.TryGetValue(p["account"] ?? "", out string pwd) || pwd != p["pwd"])
                    {
                        return Resp("1", "账号或密码错误");
                    }
                    return Resp("0", "", "accesskey", Hash("key|" + p["account"]), "accesssecret", Hash("secret|" + p["account"] + pwd));
                case "/weibo/publish":
                    return Publish(p);
                case "/appstore/list":
                    return new XElement("apps", apps.Select(a => new XElement("app",
                        new XAttribute("id", a[0]), new XAttribute("name", a[1]), new XAttribute("type", "0"),
                        new XAttribute("md5", Md5(appFiles[a[0] + ".zip"])), new XAttribute("size", appFiles[a[0] + ".zip"].Length),
                        new XAttribute("downLoadPath", host + "appstore/files/" + a[0] + ".zip"), new XAttribute("iconPath", host + "appstore/files/" + a[0] + ".png"),
                        new XAttribute("regitem", ""), new XAttribute("reg32", ""), new XAttribute("reg64", ""),
                        new XAttribute("executePathServer", "start.bat"), new XAttribute("uninstallPathServer", ""))));
                case "/ring/search":
                    return SearchRing(p["keyword"] ?? "", host);
                case "/ring/randomcode":
                    return Randomcode(p["phone"] ?? "");
                case "/ring/sms":
                    type = "text/plain; charset=utf-8";
                    return smsCodes.TryGetValue(p["phone"] ?? "", out string sent) ? sent : "";
                case "/ring/login":
                    string phone = p["phone"] ?? "";
                    if (string.IsNullOrEmpty(p["code"]) || !smsCodes.TryRemove(new KeyValuePair<string, string>(phone, p["code"])))
                    {
                        return Resp("3", "验证码错误");
                    }
                    string session = Guid.NewGuid().ToString("N");
                    ringSessions[session] = phone;
                    ringAccounts.GetOrAdd(phone, new[] { "0", "0", "" });
                    return Resp("0", "", "session", session, "phoneNo", phone);
                case "/ring/status":
                case "/ring/open":
                case "/ring/set":
                case "/ring/account":
                    if (!ringSessions.TryGetValue(p["session"] ?? "", out string owner))
                    {
                        return Resp("4", "未登录");
                    }
                    return RingAccount(path, owner, ringAccounts[owner], p);
            }
            if (path.StartsWith("/share/") && pictures.TryGetValue(name, out byte[] picture))
            {
                type = "image/" + Path.GetExtension(name).TrimStart('.');
                return picture;
            }
            if (path.StartsWith("/appstore/files/") && appFiles.TryGetValue(name, out byte[] file))
            {
                type = name.EndsWith(".png") ? "image/png" : "application/zip";
                return file;
            }
            if (path.StartsWith("/ring/audio/") && rings.Any(r => r[0] + ".wav" == name))
            {
                type = "audio/wav";
                return Tone(int.Parse(name.Substring(0, 6)) % 5 * 110 + 330);
            }
            if (path == "/update/list")
            {
                type = "text/plain; charset=utf-8";
                return UpdateList;
            }
            return null;
        }

        /// <summary>SOAP GetShareNetworkPath: 保存图片字节，返回其地址</summary>
        private object Share(string body, string host)
        {
            XElement envelope = XElement.Parse(body);
            XNamespace t = "http://tempuri.org/";
            byte[] bytes = Convert.FromBase64String((string)envelope.Descendants(t + "bytes").First());
            string ext = (string)envelope.Descendants(t + "fileExtName").FirstOrDefault() ?? "";
            string name = Guid.NewGuid().ToString("N") + ext;
            pictures[name] = bytes;
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            return new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
                new XElement(soap + "Body", new XElement(t + "GetShareNetworkPathResponse",
                    new XElement(t + "GetShareNetworkPathResult", host + "share/" + name))));
        }

        private object Publish(NameValueCollection p)
        {
            string account = weiboAccounts.Keys.FirstOrDefault(a => Hash("key|" + a) == p["accesskey"] && Hash("secret|" + a + weiboAccounts[a]) == p["accesssecret"]);
            string content = p["content"] ?? "";
            if (account == null)
            {
                return Resp("1", "授权无效");
            }
            if (content.Trim().Length == 0)
            {
                return Resp("2", "内容为空");
            }
            // 与客户端（CommonUtils.GetStringLength）同样计数：ASCII字符算半个字
            if ((content.Sum(c => c < 0x80 ? 1 : 2) + 1) / 2 > 140)
            {
                return Resp("3", "超过140字");
            }
            Console.WriteLine("weibo " + account + ": " + content);
            return Resp("0", "", "id", Guid.NewGuid().ToString("N"));
        }

        /// <summary>关键字含歌名的彩铃，歌手也在关键字中的排在前面</summary>
        private XElement SearchRing(string keyword, string host)
        {
            XElement resp = Resp("0", "");
            foreach (string[] r in rings.Where(r => keyword.Contains(r[1])).OrderBy(r => keyword.Contains(r[2]) ? 0 : 1))
            {
                resp.Add(new XElement("ring", new XElement("id", r[0]), new XElement("title", r[1]), new XElement("artist", r[2]),
                    new XElement("ringtype", r[3]), new XElement("opt", r[4]), new XElement("url", host + "ring/audio/" + r[0] + ".wav")));
            }
            return resp;
        }

        private XElement Randomcode(string phone)
        {
            if (phone.Length != 11 || phone[0] != '1' || !phone.All(char.IsDigit))
            {
                return Resp("2", "手机号码格式不正确");
            }
            string code;
            lock (random)
            {
                code = random.Next(100000, 1000000).ToString();
            }
            smsCodes[phone] = code;
            Console.WriteLine("短信 -> " + phone + ": 验证码 " + code);
            return Resp("0", "验证码已发送");
        }

        private XElement RingAccount(string path, string phone, string[] state, NameValueCollection p)
        {
            switch (path)
            {
                case "/ring/status":
                    return Resp("0", "", "ringstatus", state[0], "diyringstatus", state[1]);
                case "/ring/open":
                    state[p["type"] == "Company" ? 0 : 1] = "1";
                    return Resp("0", "开通成功");
                case "/ring/set":
                    string[] ring = rings.FirstOrDefault(r => r[0] == p["ringid"]);
                    if (ring == null)
                    {
                        return Resp("5", "没有该彩铃");
                    }
                    if (ring[3] == "CanNotSet")
                    {
                        return Resp("6", "没有版权,不能设置彩铃");
                    }
                    if (state[ring[3] == "RingSet" ? 0 : 1] != "1")
                    {
                        return Resp("7", "未开通彩铃业务");
                    }
                    state[2] = ring[0];
                    return Resp("0", "设置成功");
                default:
                    return Resp("0", "", "phoneNo", phone);
            }
        }

        private static XElement Resp(string code, string desc, params object[] fields)
        {
            XElement resp = new XElement("resp", new XElement("returncode", code), new XElement("returndesc", desc));
            for (int i = 0; i + 1 < fields.Length; i += 2)
            {
                resp.Add(new XElement((string)fields[i], fields[i + 1]));
            }
            return resp;
        }

        /// <summary>0.3 秒的单音 WAV (8 kHz, 8 bit)</summary>
        private static byte[] Tone(int hz)
        {
            int n = 2400;
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n);
                for (int i = 0; i < n; i++)
                {
                    w.Write((byte)(128 + 60 * Math.Sin(2 * Math.PI * hz * i / 8000)));
                }
                return ms.ToArray();
            }
        }

        private static string Hash(string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).Substring(0, 32).ToLower();
        }

        private static string Md5(byte[] data)
        {
            return Convert.ToHexString(MD5.HashData(data)).ToLower();
        }
    }
}
