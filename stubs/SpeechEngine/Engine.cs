// 替身：语音识别、唤醒、语音合成与语义理解引擎。
// 原生的云端语音引擎在此无法获得，本程序集代替它，让项目自己的EngineController照常驱动：
// 识别的“音频”是交给它的文本（WM_COPYDATA文本或主窗口输入框的文字），没有文本即为没有说话；
// 语义理解用关键词规则找出命令和槽位，天气、空气质量、股票的数据从旁边的speechdata.txt按城市或股票名查出；
// 语音合成不发声，只用与文字长度相当的时间模拟播报；唤醒监听只是一个标志。
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace SpeechEngine
{
    /// <summary>
    /// 语音引擎替身
    /// </summary>
    public class Engine
    {
        private readonly object sync = new object();
        private string pendingText;
        private bool inSession;
        private volatile int speakStops;

        /// <summary>数据文件中的天气、空气、股票与搜索地址</summary>
        public FigureData Data { get; private set; }

        /// <summary>引擎参数（城市、发音人等）</summary>
        public Dictionary<string, string> Params { get; private set; }

        /// <summary>是否在监听唤醒词</summary>
        public bool IsWakeListening { get; private set; }

        /// <summary>
        /// 模拟的时间（毫秒）：有文字时录音开始后多久判定说完话；播报另加每字100毫秒。为0时回调立即在调用线程执行
        /// </summary>
        public int Delay { get; set; }

        /// <summary>上一次的媒体类命令（music或video），“暂停”“继续”这类短命令沿用它</summary>
        public string LastMediaService { get; set; }

        /// <summary>
        /// 读取数据文件创建引擎；dataPath为空时读程序目录下的speechdata.txt
        /// </summary>
        public Engine(string dataPath = null)
        {
            string path = dataPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "speechdata.txt");
            Data = FigureData.Load(File.ReadAllLines(path, Encoding.UTF8));
            Params = new Dictionary<string, string>();
            Params["city"] = Data.DefaultCity;
            Params["voice_name"] = "xiaoyan";
            LastMediaService = "music";
            Delay = 300;
        }

        /// <summary>
        /// 交给引擎下一次识别的“音频”（文本）
        /// </summary>
        public void SetAudioText(string text)
        {
            lock (sync) { pendingText = text; }
        }

        /// <summary>
        /// 开始一次识别会话；有待识别的文本时，相当于说完了话，随后回调speechEnded
        /// </summary>
        public void SessionBegin(Action speechEnded)
        {
            bool hasText;
            lock (sync)
            {
                inSession = true;
                hasText = !string.IsNullOrEmpty(pendingText);
            }
            if (hasText)
            {
                Later(Delay, speechEnded);
            }
        }

        /// <summary>
        /// 结束会话，返回识别出的文本；没有说话时返回空串
        /// </summary>
        public string SessionEnd()
        {
            lock (sync)
            {
                string text = inSession ? (pendingText ?? string.Empty).Trim() : string.Empty;
                inSession = false;
                pendingText = null;
                return text;
            }
        }

        /// <summary>取消会话，丢弃待识别的文本</summary>
        public void SessionCancel()
        {
            lock (sync)
            {
                inSession = false;
                pendingText = null;
            }
        }

        /// <summary>
        /// 语义理解
        /// </summary>
        public SemanticResult Understand(string text)
        {
            SemanticResult result = new Understanding(this).Parse(text, DateTime.Now);
            if (result.Service == "music" || result.Service == "video")
            {
                LastMediaService = result.Service;
            }
            return result;
        }

        /// <summary>语音合成：替身不发声，模拟的播报时间过后回调done</summary>
        public void Speak(string text, Action done)
        {
            int stops = speakStops;
            Later(Delay <= 0 ? 0 : Delay + 100 * text.Length, () => { if (stops == speakStops) done(); });
        }

        /// <summary>停止合成：停止之前开始的播报不再回调</summary>
        public void StopSpeak()
        {
            speakStops++;
        }

        /// <summary>开始监听唤醒词</summary>
        public void StartWake()
        {
            IsWakeListening = true;
        }

        /// <summary>停止监听唤醒词</summary>
        public void StopWake()
        {
            IsWakeListening = false;
        }

        private static void Later(int milliseconds, Action action)
        {
            if (milliseconds <= 0)
            {
                action();
                return;
            }
            new Thread(() =>
            {
                Thread.Sleep(milliseconds);
                action();
            }) { IsBackground = true }.Start();
        }
    }
}
