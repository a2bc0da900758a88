/*
 * Runs a guide tip window as a lazily created singleton, with a hover-swapped start image and a
 * ten-second countdown. StartTimer resets the count and starts a one-second System.Timers.Timer.
 * Its Elapsed handler runs off the UI thread and queues each UI change through
 * Const.Patcher.BeginInvoke. At zero the timer stops, and if CommonUtils.stepCount is 2 the guide
 * moves to step 3 with a new image and the countdown hidden. StopTimer parks the count at -1 so
 * that no later tick changes anything.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Com.Milefen.Common;
namespace Main.View.Guide
{
    /// <summary>
    /// GuidTipPage.xaml 的交互逻辑
    /// </summary>
    public partial class GuidTipPage : Window
    {
        #region 单例
        //单例模式
        private static GuidTipPage instance = null;
        private static readonly object _lock = new object();
        public static GuidTipPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new GuidTipPage();
                    }
                }
            }
            return instance;
        }
        #endregion

        public System.Timers.Timer aTimer;
        //计时即将关闭（初始10s）
        private int secondsLeft = 10;
        public GuidTipPage()
        {
            InitializeComponent();
        }
        //开始体验
        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            this.startUserImg.Source = new BitmapImage(new Uri(@"../../Skin/defaultSkin/Guide/start.png", UriKind.RelativeOrAbsolute));
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            this.startUserImg.Source = new BitmapImage(new Uri(@"../../Skin/defaultSkin/Guide/startEnter.png", UriKind.RelativeOrAbsolute));
        }
        //计时器

        public void StartTimer()
        {
            try
            {
                // The reset to 10 lets the countdown run again after StopTimer has set the count
                // to -1.
                secondsLeft = 10;
                this.timeRun.Text = secondsLeft.ToString();
                aTimer = new System.Timers.Timer();
                //每次计时到达时执行OnTimedEvent方法
                aTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
                //设置执行间隔时间为1000=1000毫秒=1s
                aTimer.Interval = 1000;
                aTimer.Enabled = true;
                aTimer.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // This test runs on the timer thread, but the decrement happens later in the queued
            // action. With 1 left, a tick queues the last decrement to 0, and a following tick
            // takes the zero branch.
            if (secondsLeft > 0)
            {

                Com.Milefen.Common.Const.Patcher.BeginInvoke(new Action(() =>
                {
                    // 界面忙时几次计时可能先后排队，执行时再看一次，不减到零以下
                    if (secondsLeft > 0)
                    {
                        secondsLeft--;
                        this.timeRun.Text = secondsLeft.ToString();
                    }

                }));

                return;
            }

            // This stays true on every tick until the queued Stop runs. Since stepCount leaves 2
            // on the first pass, any repeat pass only stops the timer again.
            if (secondsLeft == 0)
            {
                Com.Milefen.Common.Const.Patcher.BeginInvoke(new Action(() =>
                {
                    aTimer.Stop();
                    if (CommonUtils.stepCount == 2)
                    {
                        CommonUtils.stepCount = 3;
                        guideImg.Source = new BitmapImage(new Uri(@"../../Skin/defaultSkin/Guide/0.png", UriKind.RelativeOrAbsolute));
                        this.timeRunGrid.Visibility = System.Windows.Visibility.Collapsed;

                    }

                }));
            }
        }
        public void StopTimer()
        {
            // -1 matches neither branch in OnTimedEvent, and any decrement already queued finds
            // the count not positive.
            secondsLeft = -1;
            if (aTimer != null)
            {
                aTimer.Stop();
            }
        }
        #region 开始体验
        private void startUserImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainView.GetInstance().startApp();
        }
        #endregion
    }
}
