/*
 * Hosts a web browser and extracts a video address from the page it shows. A worker thread,
 * started with the browser as its argument, polls the document through the browser's dispatcher.
 * The first src found in a video tag in the body is written to MainViewHandle.VideoSrc.
 */
namespace Main.View.Video
{
    using System;
    using System.Diagnostics;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using Main.ImplViewHandle;
    using mshtml;
    using Microsoft.Win32;
    using Timer = System.Timers.Timer;

    public partial class VideoPlayListPage
    {
        private static VideoPlayListPage instance;
        //锁
        static Object _lock = new Object();

        /// <summary>
        /// This timer is started when polling begins and is stopped only on the 6-second timeout.
        /// </summary>
        private Timer timer = new Timer();

        private VideoPlayListPage()
        {
            InitializeComponent();
            string programName = Process.GetCurrentProcess().MainModule.ModuleName;
            // Writes a DWORD value, named after this process's module file, under the Internet
            // Explorer FEATURE_BROWSER_EMULATION key in HKEY_LOCAL_MACHINE.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", programName, 0x270F, RegistryValueKind.DWord);
            videoWebBrowser.LoadCompleted += videoWebBrowser_LoadCompleted;
        }

        public static VideoPlayListPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new VideoPlayListPage();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Runs on a worker thread and polls the page until its body contains "video". It then
        /// stores the address and ends the thread; after 6 seconds without it the thread ends too.
        /// </summary>
        public void ThreadtoGetPlayUrl(object obj)
        {
            timer.Start();
            Stopwatch watch = Stopwatch.StartNew();
            WebBrowser webBrowser = (WebBrowser)obj;
            IHTMLDocument2 doc2 = null;
            bool isGetOK = false;
            while (!isGetOK)
            {
                // The browser belongs to its UI thread, so Document is read through
                // Dispatcher.Invoke. The worker waits there until the read is done.
                webBrowser.Dispatcher.Invoke((Action)(() =>
                {
                    doc2 = (IHTMLDocument2)webBrowser.Document;
                }));
                // 浏览器还没有文档时Document为null
                if (doc2 != null && doc2.body != null && !String.IsNullOrEmpty(doc2.body.innerHTML))
                {
                    string result = doc2.body.innerHTML;
                    // Any occurrence of the text "video" counts, even outside a video tag.
                    // GetResult may then find no match and leave VideoSrc unchanged.
                    if (result.Contains("video"))
                    {
                        GetResult(result);
                        Thread.CurrentThread.Abort();
                        isGetOK = true;
                    }
                }
                // Elapsed time is checked on every pass, including passes where the document was
                // not ready.
                if (watch.ElapsedMilliseconds >= 6000)
                {
                    timer.Stop();
                    Thread.CurrentThread.Abort();
                }
            }
        }

        private void GetResult(string result)
        {
            string url = string.Empty;
            // Captures the first src from a video tag on: <video src="a.mp4"> or
            // <video id="v" src="a.mp4"> gives a.mp4 even when later tags have a src of their own.
            Regex re = new Regex("<video\\b.*? src=\"([^\"]*)\"[^>]*>");
            MatchCollection matches = re.Matches(result);
            // When there is no match, VideoSrc is left as it was.
            if (matches.Count < 1) return;
            GroupCollection para = re.Matches(result)[0].Groups;
            //如果未正确提取则返回
            if (para.Count != 2) return;
            url = para[1].ToString();
            // An empty src, as in <video src="">, is not stored.
            if (!string.IsNullOrEmpty(url))
            {
                MainViewHandle.VideoSrc = url;
            }
        }

        private void videoWebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
        }

    }
}
