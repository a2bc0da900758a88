/*
 * Runs a ten-second on-screen countdown and then logs off, shuts down or reboots the computer
 * through an ISystemService. LogOff, ShutDown and Reboot each queue work on Const.Patcher that
 * sets the label, records operateType and calls StartTimer. StartTimer shows the countdown window
 * and replaces any running timer with a one-second System.Timers.Timer. Each tick lowers the
 * shared secondsLeft and posts the new value to the display; at zero the queued work stops the
 * timer and SystemCmdOperate runs the command chosen by operateType. SystemCmdOperateCancle stops
 * the timer and hides the window.
 */
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.Service.Impl;
using Com.Milefen.Service.Interface;
using Com.Milefen.ViewHandle;
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;
using Main.View.Sys;
using Main.View.Video;
using System.Windows;
using System.Windows.Forms;
using Main.ImplViewHandle;


namespace Main.ImplViewHandle
{
    public class SystemViewHandle : ISystemView
    {
        #region 自定义变量

        /// <summary>
        /// Assigned by work queued in InitView, not directly in the constructor, so it stays null
        /// until Const.Patcher runs that work; every use of it is also in work queued through
        /// Const.Patcher.
        /// </summary>
        SysPage sysView;
        MainViewHandle mainViewHandle;
        /// <summary>
        /// 系统操作类型
        /// </summary>
        OperateType operateType = OperateType.LogOff;
        ISystemService systemService;
        /// <summary>
        /// 系统操作定时器
        /// </summary>
        public System.Timers.Timer aTimer;
        /// <summary>
        /// 定时开始时间
        /// </summary>
        int secondsLeft = 10;
        private static object _lock = new object();
        private static SystemViewHandle instance;

        private enum OperateType
        {
            LogOff,
            ShutDown,
            Reboot
        }

        #endregion

        private SystemViewHandle()
        {
            InitView();
        }

        /// <summary>
        /// The second null check inside the lock means that when two first calls race, only one
        /// instance is created.
        /// </summary>
        public static SystemViewHandle GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new SystemViewHandle();
                    }
                }
            }
            return instance;
        }

        private void InitView()
        {
            // Only the view is fetched asynchronously; mainViewHandle and systemService are set
            // before the constructor returns.
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                // 初始化视图
                sysView = SysPage.GetInstance();
            }));
            // 主窗口视图处理类
            mainViewHandle = MainViewHandle.GetInstance();
            // systemService
            systemService = new SystemService();
        }

        #region 封装的方法
        /// <summary>
        /// 开启定时器
        /// </summary>
        private void StartTimer()
        {
            try
            {
                // Resetting to 10 makes every new request restart the full countdown, even when an
                // earlier one was partway through.
                secondsLeft = 10;
                sysView.timeRun.Text = secondsLeft.ToString();
                mainViewHandle.ShowWindow(WindowType.SystemCmdOperate);
                // 先停止正在倒计时的定时器（关机后又说注销），只留新的一个
                if (aTimer != null)
                {
                    // Without this, two timers would both decrement the shared secondsLeft and the
                    // count would drop twice as fast.
                    aTimer.Stop();
                }
                aTimer = new System.Timers.Timer();
                // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
                // OnTimedEvent sends its UI changes through Const.Patcher.
                aTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
                //每秒执行
                aTimer.Interval = 1000;
                aTimer.Enabled = true;
                aTimer.Start();
            }
            catch (Exception ex)
            {
               
                throw ex;
            }
        }

        /// <summary>
        /// 定时器执行连续的动作
        /// 在计时开始时，增加一个倒计时提示，让用户知道自己即将重启或者关机或者注销，
        /// 如无特殊操作默认是10秒后系统开始操作
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // A positive count ticks down and a count of zero fires once. A negative count means
            // the command is already queued, so ticks that arrive before the queued Stop runs do
            // nothing.
            if (secondsLeft > 0)
            {
                // The decrement runs on the tick thread and the UI thread only shows the value,
                // so ticks queued while the UI thread is busy count down once each; starting
                // from 10, the display shows 9 down to 0 over ten ticks.
                int count = --secondsLeft;
                // 设置倒计时
                Const.Patcher.BeginInvoke(new Action(() =>
                {
                    sysView.timeRun.Text = count.ToString();
                }));
                return;
            }
            // Reached on the first tick that sees 0, which is the eleventh, so the command runs
            // about 11 seconds after StartTimer; secondsLeft goes to -1 so it is queued only once.
            if (secondsLeft == 0)
            {
                secondsLeft--;
                Const.Patcher.BeginInvoke(new Action(() =>
                {
                    aTimer.Stop();
                    // 操作系统视图
                    SystemCmdOperate();
                }));
            }
        }


        /// <summary>
        /// 操作当前计算机系统
        /// </summary>
        public void SystemCmdOperate()
        {
            // 确定时先停止倒计时，到0时不再执行一次
            aTimer.Stop();
            // The type is read here rather than when the timer started, so it reflects the latest
            // request.
            switch (operateType)
            {
                case OperateType.LogOff:
                   systemService.LogOff();
                    break;

                case OperateType.Reboot:
                    systemService.Reboot();
                    break;
                case OperateType.ShutDown:
                    systemService.ShutDown();
                    break;

            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        public void SystemCmdOperateCancle()
        {
            // 语音“取消关机”在后台线程调用，也可能在倒计时之前：排在LogOff、ShutDown、Reboot之后的UI线程上执行
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                if (aTimer != null)
                {
                    // secondsLeft keeps its current value here; the next StartTimer sets it back
                    // to 10.
                    aTimer.Stop();
                }
                mainViewHandle.HideWindow(WindowType.SystemCmdOperate, WindowHideType.TranslateY);
            }));
        }
        #endregion

        /// <summary>
        /// 注销操作
        /// </summary>
        public void LogOff()
        {
            // The label, type and timer start run together on the dispatcher so any thread may
            // call this; calling it during a countdown restarts at 10 as log off.
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                sysView.operNameRun.Text = "注销";
                operateType = OperateType.LogOff;
                StartTimer();
            }));
        }

        /// <summary>
        /// 关闭计算机
        /// </summary>
        public void ShutDown()
        {
            // Like LogOff, but it records ShutDown, so shutdown runs when the count ends unless
            // another request or a cancel comes first.
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                sysView.operNameRun.Text = "关机";
                operateType = OperateType.ShutDown;
                StartTimer();
            }));
        }

        /// <summary>
        /// 重启计算机
        /// </summary>
        public void Reboot()
        {
            // Like LogOff, but it records Reboot; the last of the three requests queued before
            // zero decides the command.
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                sysView.operNameRun.Text = "重启";
                operateType = OperateType.Reboot;
                StartTimer();
            }));
        }
    }
}
