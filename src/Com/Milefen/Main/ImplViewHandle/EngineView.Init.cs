/*
 * Starts the speech engine off the UI thread, then hands window work back to the UI thread through
 * Const.Patcher. The worker initializes the engine with the chosen speaker. It then queues a UI
 * callback that builds the main view, shows the guide on first open and opens wake listening.
 * Const.Patcher must already be set before the worker reaches it.
 */
using System;
using System.Threading;
using Com.Milefen.Common;
using Main.ImplViewHandle;

namespace Com.Milefen.Main.ImplViewHandle
{
    public partial class EngineView
    {
        #region 启动引擎
        /// <summary>
        /// 启动引擎：在后台线程按播音音色初始化识别、合成和唤醒，
        /// 就绪后显示主窗口（MainViewHandle.InitView）并按设置打开唤醒（OpenIVWCallBack）
        /// </summary>
        private void EngineInit()
        {
            // GetSpeakerName读取setView
            setView = SetView.GetInstance();
            recThread = new Thread(delegate()
            {
                Log.Info(TAG + " | EngineInit | Begin");
                EngineController.InitEngine(GetSpeakerName());
                // InitView操作窗口，必须回到UI线程；它排在构造时排队的页面查找之后
                Const.Patcher.BeginInvoke(new Action(() =>
                {
                    MainViewHandle.GetInstance().InitView();
                    // 首次打开显示引导页
                    if (CommonUtils.isFristOpen)
                    {
                        // global:: is needed because inside Com.Milefen.Main the name Main would
                        // resolve to that namespace, not to the top-level Main namespace.
                        global::Main.MainView.GetInstance().ShowGuide();
                    }
                    // mainView在构造时排队的查找中才赋值，所以也在UI线程上调用
                    OpenIVWCallBack();
                }));
                // BeginInvoke returns once the callback is queued, so "End" can be logged before
                // InitView has run.
                Log.Info(TAG + " | EngineInit | End");
            });
            // A background thread does not keep the process alive, so exiting during engine
            // startup is not held up by it.
            recThread.IsBackground = true;
            recThread.Start();
        }
        #endregion
    }
}
