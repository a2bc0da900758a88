// 替身：语音引擎的语义理解，用关键词规则从一句话找出命令（Service、Operation）和槽位，
// 天气、空气质量、股票按城市或股票名从数据文件查出，对诗的下一句从数据文件中的诗查出。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SpeechEngine
{
    /// <summary>
    /// 语义结果
    /// </summary>
    public class SemanticResult
    {
        /// <summary>识别出的文本</summary>
        public string Text { get; set; }

        /// <summary>命令：chat weather pm25 stock music video ringtone photo weibo reminder system app website websearch message help poem</summary>
        public string Service { get; set; }

        /// <summary>操作，如PLAY NEXT PREVIOUS PAUSE RESUME STOP RANDOM REPEAT ORDER SINGLECIRCLE、LOGOFF SHUTDOWN REBOOT CANCEL、CREATE VIEW、OPEN SEND CANCEL、START NEXT WHOLE（对诗）、ANSWER UNKNOWN</summary>
        public string Operation { get; set; }

        /// <summary>槽位：name city date datetime content keyword url</summary>
        public Dictionary<string, string> Slots { get; private set; }

        /// <summary>闲聊或提示的回答</summary>
        public string Answer { get; set; }

        public List<WeatherDay> Forecast { get; set; }
        public AirQuality Air { get; set; }
        public StockQuote Stock { get; set; }

        public SemanticResult()
        {
            Slots = new Dictionary<string, string>();
        }

        /// <summary>取槽位，没有时为null</summary>
        public string Slot(string key)
        {
            string value;
            return Slots.TryGetValue(key, out value) ? value : null;
        }
    }

    /// <summary>
    /// 关键词规则
    /// </summary>
    public class Understanding
    {
        private const string Num = "([0-9]+|[零一二两三四五六七八九十]+)";
        private static readonly string[] Weekdays = { "日", "一", "二", "三", "四", "五", "六" };
        private readonly Engine engine;

        public Understanding(Engine engine)
        {
            this.engine = engine;
        }

        public SemanticResult Parse(string text, DateTime now)
        {
            SemanticResult r = new SemanticResult { Text = text, Operation = "ANSWER" };
            string t = text.Trim().TrimEnd('。', '！', '？', '!', '?', '.');
            string line = Regex.Split(t, "[，,。 ]").LastOrDefault(s => s.Length > 0);
            string[] poem = engine.Data.Poems.FirstOrDefault(p => Array.IndexOf(p, line, 2) >= 0);
            if (Has(t, "对诗") || poem != null)
            {
                Poem(r, line, poem);
            }
            else if (Has(t, "微博"))
            {
                r.Service = "weibo";
                r.Operation = "OPEN";
            }
            else if (t == "发送" || t == "发布" || t == "取消")
            {
                r.Service = "weibo";
                r.Operation = t == "取消" ? "CANCEL" : "SEND";
            }
            else if (Has(t, "提醒"))
            {
                Reminder(r, t, now);
            }
            else if (Has(t, "彩铃"))
            {
                r.Service = "ringtone";
            }
            else if (Has(t, "注销", "关机", "关闭电脑", "重启", "重新启动"))
            {
                r.Service = "system";
                r.Operation = Has(t, "取消", "不要", "别") ? "CANCEL" : Has(t, "注销") ? "LOGOFF" : Has(t, "重启", "重新启动") ? "REBOOT" : "SHUTDOWN";
            }
            else if (Has(t, "空气", "PM2.5", "pm2.5", "PM25", "雾霾"))
            {
                r.Service = "pm25";
                string city = City(t, r);
                int aqi;
                if (engine.Data.Air.TryGetValue(city, out aqi))
                {
                    r.Air = new AirQuality { City = city, Aqi = aqi };
                }
            }
            else if (Has(t, "天气", "气温", "温度", "下雨", "下雪"))
            {
                r.Service = "weather";
                string city = City(t, r);
                int offset = DayOffset(t);
                r.Slots["date"] = now.Date.AddDays(offset).ToString("yyyy-MM-dd");
                r.Forecast = engine.Data.Forecast(city, now);
                int aqi;
                if (engine.Data.Air.TryGetValue(city, out aqi))
                {
                    r.Air = new AirQuality { City = city, Aqi = aqi };
                }
            }
            else if ((r.Stock = engine.Data.Stocks.FirstOrDefault(s => Has(t, s.Name, s.Code))) != null || Has(t, "股票", "股价"))
            {
                r.Service = "stock";
            }
            else if (Has(t, "图片", "照片", "相片", "相册"))
            {
                r.Service = "photo";
                r.Operation = "OPEN";
                r.Slots["keyword"] = Strip(t, "打开", "看看", "查看", "看", "我的", "一下", "图片", "照片", "相片", "相册", "的");
            }
            else if (Has(t, "视频", "电影"))
            {
                Media(r, t, "video");
            }
            else if (Has(t, "歌", "音乐", "曲", "播放", "我想听", "我要听", "下一", "上一", "暂停", "继续", "停止", "随机", "循环", "顺序"))
            {
                Media(r, t, Has(t, "歌", "音乐", "曲", "听") ? "music" : engine.LastMediaService);
            }
            else if (Regex.IsMatch(t, @"(https?://|www\.)|\.(com|cn|net|org)\b"))
            {
                r.Service = "website";
                r.Operation = "OPEN";
                string url = Regex.Match(t, @"(https?://)?[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)+(/[^\s]*)?").Value;
                r.Slots["url"] = url.StartsWith("http") ? url : "http://" + url;
            }
            else if (Has(t, "搜索", "搜一下", "查一下", "百度一下"))
            {
                r.Service = "websearch";
                string keyword = Strip(t, "帮我", "搜索", "搜一下", "查一下", "百度一下", "一下");
                r.Slots["keyword"] = keyword;
                r.Slots["url"] = string.Format(engine.Data.SearchUrl, Uri.EscapeDataString(keyword));
            }
            else if (Has(t, "消息", "通知"))
            {
                r.Service = "message";
            }
            else if (Has(t, "帮助", "你能做什么", "你会什么", "怎么用"))
            {
                r.Service = "help";
                r.Answer = "你可以对我说：北京明天天气怎么样、播放音乐、看图片、明天上午九点提醒我开会、发微博、打开网址等";
            }
            else if (Regex.IsMatch(t, "^(打开|启动|运行)"))
            {
                r.Service = "app";
                r.Operation = "OPEN";
                r.Slots["name"] = Strip(t, "打开", "启动", "运行");
            }
            else
            {
                Chat(r, t, now);
            }
            return r;
        }

        #region 各命令的槽位

        private void Media(SemanticResult r, string t, string service)
        {
            r.Service = service;
            if (Has(t, "下一")) r.Operation = "NEXT";
            else if (Has(t, "上一")) r.Operation = "PREVIOUS";
            else if (Has(t, "暂停")) r.Operation = "PAUSE";
            else if (Has(t, "继续")) r.Operation = "RESUME";
            else if (Has(t, "停止", "关闭")) r.Operation = "STOP";
            else if (Has(t, "随机")) r.Operation = "RANDOM";
            else if (Has(t, "单曲循环")) r.Operation = "SINGLECIRCLE";
            else if (Has(t, "循环", "重复")) r.Operation = "REPEAT";
            else if (Has(t, "顺序")) r.Operation = "ORDER";
            else
            {
                r.Operation = "PLAY";
                string name = Strip(t, "打开", "我想听", "我要听", "我想看", "我要看", "来一首", "放一首", "播放", "听", "看",
                    "的歌曲", "的歌", "的视频", "的电影", "歌曲", "音乐", "视频", "电影", "一首", "首歌", "一部");
                if (name.Length > 0 && name != "歌")
                {
                    r.Slots["name"] = name;
                }
            }
        }

        /// <summary>
        /// 对诗：说出诗的一句时答下一句（NEXT），下一句是末句或已是末句时答全诗（WHOLE）；只说“对诗”时开始（START）
        /// </summary>
        private static void Poem(SemanticResult r, string line, string[] poem)
        {
            r.Service = "poem";
            if (poem == null)
            {
                r.Operation = "START";
                r.Answer = "好的，你说上一句，我来对下一句";
                return;
            }
            int next = Array.IndexOf(poem, line, 2) + 1;
            r.Operation = next < poem.Length - 1 ? "NEXT" : "WHOLE";
            r.Answer = next < poem.Length - 1 ? poem[next] : string.Format("《{0}》{1}：{2}。", poem[0], poem[1], string.Join("，", poem.Skip(2)));
        }

        private void Reminder(SemanticResult r, string t, DateTime now)
        {
            r.Service = "reminder";
            Match day = Regex.Match(t, "大后天|后天|明天|今天|" + Num + "月" + Num + "[日号]");
            DateTime date = now.Date.AddDays(DayOffset(t));
            if (day.Success && day.Groups[1].Success)
            {
                date = new DateTime(now.Year, ToInt(day.Groups[1].Value), ToInt(day.Groups[2].Value));
            }
            if (Has(t, "查看", "有什么", "有哪些", "看看"))
            {
                r.Operation = "VIEW";
                r.Slots["date"] = date.ToString("yyyy-MM-dd");
                return;
            }
            r.Operation = "CREATE";
            DateTime? when = null;
            Match after = Regex.Match(t, Num + "个?(分钟|小时)[以之]?后");
            Match clock = Regex.Match(t, "(凌晨|早上|上午|中午|下午|傍晚|晚上)?" + Num + "[点:：](半|一刻|" + Num + "分?)?");
            if (after.Success)
            {
                int n = ToInt(after.Groups[1].Value);
                when = after.Groups[2].Value == "分钟" ? now.AddMinutes(n) : now.AddHours(n);
            }
            else if (clock.Success)
            {
                int hour = ToInt(clock.Groups[2].Value);
                string period = clock.Groups[1].Value;
                if ((period == "下午" || period == "傍晚" || period == "晚上" || (period == "中午" && hour < 6)) && hour < 12)
                {
                    hour += 12;
                }
                string m = clock.Groups[3].Value;
                int minute = m == "半" ? 30 : m == "一刻" ? 15 : clock.Groups[4].Success ? ToInt(clock.Groups[4].Value) : 0;
                when = date.AddHours(hour % 24).AddMinutes(minute);
            }
            string content = t.Substring(t.IndexOf("提醒") + 2);
            foreach (Match m in new[] { day, after, clock })
            {
                if (m.Success) content = content.Replace(m.Value, "");
            }
            content = content.Trim(' ', '，', ',').TrimStart('我').TrimStart('要', '去', '该');
            r.Slots["content"] = content.Length > 0 ? content : "时间到了";
            if (when == null)
            {
                r.Answer = "请告诉我提醒的时间，比如：明天上午九点提醒我开会";
                return;
            }
            r.Slots["datetime"] = when.Value.ToString("yyyy-MM-dd HH:mm");
            r.Slots["date"] = when.Value.ToString("yyyy-MM-dd");
            r.Slots["time"] = when.Value.ToString("HH:mm");
        }

        private void Chat(SemanticResult r, string t, DateTime now)
        {
            r.Service = "chat";
            if (Has(t, "几点", "时间"))
                r.Answer = string.Format("现在是{0}点{1}分", now.Hour, now.Minute);
            else if (Has(t, "几号", "日期", "星期几", "礼拜几"))
                r.Answer = string.Format("今天是{0}年{1}月{2}日，星期{3}", now.Year, now.Month, now.Day, Weekdays[(int)now.DayOfWeek]);
            else if (Has(t, "你好", "您好", "hello"))
                r.Answer = "你好，有什么可以帮你的吗？";
            else if (Has(t, "你是谁", "名字", "你叫什么"))
                r.Answer = "我是小睿，你的语音助手";
            else if (Has(t, "谢谢"))
                r.Answer = "不客气";
            else
            {
                r.Operation = "UNKNOWN";
                r.Answer = "抱歉，我没听懂，你可以说“帮助”看看我能做什么";
            }
        }

        #endregion

        #region 工具

        /// <summary>数据中有的城市；否则是天气、空气等词之前说出的话去掉日期和虚词（长的先去）后，数据文件列出的地名；都没有时为默认城市</summary>
        private string City(string t, SemanticResult r)
        {
            string place = Strip(Regex.Match(t, "^.*?(?=天气|气温|温度|下雨|下雪|空气|PM2.5|pm2.5|PM25|雾霾)").Value,
                "大后天", "后天", "明天", "今天", "前天", "昨天", "下周", "下星期", "这几天", "这两天", "周末", "这周", "最近", "帮我", "查一下", "查询", "看看", "请问", "我想知道", "告诉我", "外面", "现在", "的", "会");
            string city = engine.Data.Cities.FirstOrDefault(c => t.Contains(c)) ?? (engine.Data.Places.Contains(place) ? place : engine.Params["city"]);
            r.Slots["city"] = city;
            return city;
        }

        private static int DayOffset(string t)
        {
            if (Has(t, "大后天")) return 3;
            if (Has(t, "后天")) return 2;
            if (Has(t, "明天")) return 1;
            if (Has(t, "前天")) return -2;
            if (Has(t, "昨天")) return -1;
            if (Has(t, "下周", "下星期")) return 7;
            return 0;
        }

        private static bool Has(string t, params string[] words)
        {
            return words.Any(w => t.Contains(w));
        }

        /// <summary>从左到右去掉命令词，同一位置先去掉较长的（“播放一首”去掉“播放”“一首”，不是“放一首”）</summary>
        private static string Strip(string t, params string[] words)
        {
            t = Regex.Replace(t, string.Join("|", words.OrderByDescending(w => w.Length).Select(Regex.Escape)), "");
            return t.Trim(' ', '，', ',', '。');
        }

        /// <summary>阿拉伯数字或中文数字（至九十九）</summary>
        private static int ToInt(string s)
        {
            int n;
            if (int.TryParse(s, out n)) return n;
            const string digits = "零一二三四五六七八九";
            s = s.Replace('两', '二');
            int ten = s.IndexOf('十');
            if (ten < 0) return digits.IndexOf(s[0]);
            int high = ten == 0 ? 1 : digits.IndexOf(s[0]);
            int low = ten == s.Length - 1 ? 0 : digits.IndexOf(s[ten + 1]);
            return high * 10 + low;
        }

        #endregion
    }
}
