/*
 * Creates, stores and fires timed reminders. Requests become RemindInfo rows through
 * RemindInfoManager, and a background watcher thread checks them once a second. CreateReminder,
 * InsertRemind and UpdateRemind start that watcher under remindLock when none is alive, and
 * CheckHasRemind ends it once GetNearlyRemindInfo finds nothing pending. When the nearest
 * reminder's minute arrives, CheckHasRemind shows one popup or stacks several up from the
 * bottom-right of the work area. It then either speaks the content through the engine view or
 * loops a sound file. The static fields startIndex, reminderIndex and remindInfoList carry the
 * stacking position and the entries not yet shown across those calls, and SetReminderInit resets
 * them.
 */
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.Main.ImplViewHandle;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.ParamConfigHelper.DAL;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.ViewHandle;
using Main.View.Reminder;
using Main.View.Setput;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Main.ImplViewHandle
{
    /// <summary>
    /// The constructor is private and GetInstance creates the only instance on first call, so the
    /// watcher thread, the sound threads and the UI delegates all work on the same fields.
    /// startIndex is the slot the next popup will take. reminderIndex is the slot of the last popup
    /// shown, or -1 when none has been shown. remindInfoList holds the due entries of a
    /// multi-reminder batch that have not been shown yet.
    /// </summary>
    public class RemindViewHandle : IRemindView
    {
        /// <summary>
        /// 全局标引，控制提醒显示的位置top
        /// </summary>
        public static int startIndex = 0;
        /// <summary>
        /// 全局索引，控制哪一个提醒隐藏
        /// </summary>
        public static int reminderIndex = -1;
        // 识别引擎视图处理
        private IEngineView engineView;

        /// <summary>
        /// Like engineView and setPage, this is assigned only inside the delegate the constructor
        /// queues, so it is null until that delegate has run.
        /// </summary>
        private MainViewHandle mainViewHandle;

        // 提醒显示的页面
        private Main.View.Reminder.Reminder reminder;

        // 设置页面
        private Main.View.Setput.SetPage setPage;

        // 定义提醒线程
        public Thread threadRemind;

        // 提醒线程结束与新增提醒后启动线程互斥
        private object remindLock = new object();

        // 全局的设置时间
        public static List<RemindInfo> remindInfoList;

        /// <summary>
        /// Each read builds a new SoundPlayer. It uses the Reminder.wav under the application base
        /// directory when that file exists, and otherwise has no sound location. The setter
        /// discards its value.
        /// </summary>
        public SoundPlayer reminderSoundPlayer
        {
            get
            {
                string reminderSoundPath = AppDomain.CurrentDomain.BaseDirectory + "TipSound/Reminder.wav";
                if (System.IO.File.Exists(reminderSoundPath))
                {
                    return new SoundPlayer(reminderSoundPath);
                }
                else
                    return new SoundPlayer();
            }
            set { }
        }

        // 全局判断是否播报
        public bool isBroadCast;

        // 控制弹出提醒画面的关闭
        public bool isStop;

        /// <summary>
        /// Both managers are created with the instance. remindInfoManager reads and writes
        /// RemindInfo rows. reminderConfigManager returns the ReminderConfig whose isBroadcast and
        /// broadcastTimes choose between voice and sound and fill the settings page.
        /// </summary>
        private RemindInfoManager remindInfoManager = new RemindInfoManager();
        private RemindConfigManager reminderConfigManager = new RemindConfigManager();

        /// <summary>
        /// 构造函数，初始化页面内容
        /// </summary>
        private RemindViewHandle()
        {
            // The three lookups run inside a delegate passed to Const.Patcher.BeginInvoke, so the
            // constructor returns before they happen.
            Action actionDelegate = delegate()
            {
                engineView = EngineView.GetInstance();
                setPage = SetPage.GetInstance();
                mainViewHandle = MainViewHandle.GetInstance();
            };

            Const.Patcher.BeginInvoke(actionDelegate);
        }

        /// <summary>
        /// Set in CheckHasRemind's single-match branch to the entry that is about to be shown,
        /// updated and spoken.
        /// </summary>
        private RemindInfo remindInfo;

        private static RemindViewHandle instance;
        private static object _lock = new object();
        /// <summary>
        /// Creation is double-checked. The first null test skips _lock once the instance exists,
        /// and the second test, inside the lock, stops two threads that both saw null from building
        /// two instances.
        /// </summary>
        public static RemindViewHandle GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new RemindViewHandle();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// 关闭提示音
        /// </summary>
        public void StopReminder()
        {
            reminderSoundPlayer.Stop();
        }

        /// <summary>
        /// 解析提示音
        /// </summary>
        public void PlayReminder()
        {
            // Running PlayLooping on its own thread keeps the caller, such as the watcher thread
            // inside CheckHasRemind, from blocking for the seconds PlayLooping sleeps.
            Thread thread = new Thread(PlayLooping);
            thread.Start();
        }

        /// <summary>
        /// 循环播放提示音
        /// </summary>
        public void PlayLooping()
        {
            // PlayLooping returns at once and repeats the sound; the sleep sets how long it plays
            // before StopReminder is called, e.g. a ReminderTime of 10 gives a 10000 ms wait.
            reminderSoundPlayer.PlayLooping();
            System.Threading.Thread.Sleep(Const.ReminderTime * 1000);
            StopReminder();
        }

        /// <summary>
        /// 提醒操作
        /// </summary>
        /// <param name="date"></param>
        /// <param name="isCreate">true为创建，false为批量创建提醒的操作（跳转到提醒界面，显示）</param>
        public void ReminderOperate(XMLReminderModel xmlReminderModel, bool isCreate)
        {
            // 如果是创建提醒，则去创建组织提醒对象插入数据库
            if (isCreate)
            {
                // When isCreate is true, the full DateTime string is parsed and only a moment
                // strictly after now is saved. A past or current time gets a spoken tip and
                // nothing is stored, and both cases return before the page code below.
                DateTime reminderTime = Convert.ToDateTime(xmlReminderModel.DateTime);
                // 判断提醒时间是否是将来时间
                if (reminderTime > DateTime.Now)
                {
                    CreateReminder(xmlReminderModel);
                }
                else
                {
                    engineView.PlayTip("过期消息无法提醒", ChatType.contacts, true, ChatShowType.WithBenBen, true, true);
                }

                return;
            }
            // 视图的展现
            Const.Patcher.Invoke(delegate()
            {
                // When isCreate is false, this runs in the delegate given to Const.Patcher.Invoke,
                // as does every place in this class that creates or changes windows and controls.
                // remindArea's first child must be a StackPanel whose second child is the arrow
                // Image. Its second child must be the StackPanel of reminder settings, which is
                // made visible.
                setPage.ShowSetPage(true);
                mainViewHandle.ShowAndHideWindow();
                mainViewHandle.HideAllTopPage();
                StackPanel operate = setPage.remindArea.Children[0] as StackPanel;
                Image arrow = operate.Children[1] as Image;

                StackPanel set = setPage.remindArea.Children[1] as StackPanel;
                setPage.HiddenAllImage();
                setPage.HiddenAllSet();
                set.Visibility = System.Windows.Visibility.Visible;
                arrow.Source = new BitmapImage(new Uri("../../Skin/defaultSkin/Set/up.png", UriKind.RelativeOrAbsolute));

                /*
                 * 数据库读取
                 */
                ReminderConfig item = reminderConfigManager.Select();
                // The combo box is rebuilt with exactly two entries. A broadcastTimes of "1" or
                // "2" selects one of them, and any other value selects neither.
                string broadcastTimes = item.broadcastTimes;
                bool isBroadcast = item.isBroadcast;

                // 组织界面
                setPage.remindCount.Items.Clear();
                setPage.remindCount.Items.Add("一次");
                setPage.remindCount.Items.Add("两次");
                if (broadcastTimes == "1")
                {
                    setPage.remindCount.Text = "一次";
                }
                else if (broadcastTimes == "2")
                {
                    setPage.remindCount.Text = "两次";
                }

                // Date is the part before the space that CreateXmlReminderModel split off, so a
                // model built from a string without exactly one space reaches this parse without
                // that part set.
                setPage.remindCalendar.SelectedDate = DateTime.Parse(xmlReminderModel.Date);

            });
        }

        /// <summary>
        /// 构建xml提醒返回结果对象，并拆分时间
        /// </summary>
        /// <param name="content"></param>
        /// <param name="date"></param>
        public XMLReminderModel CreateXmlReminderModel(string content, string date)
        {
            XMLReminderModel xmlReminderModel = new XMLReminderModel();
            xmlReminderModel.Content = content;
            xmlReminderModel.DateTime = date;
            // Only a string that splits into exactly two pieces on spaces fills Date and Time.
            // With no space or more than one, both keep XMLReminderModel's defaults, while
            // DateTime and Content are still set.
            string[] datetime = date.Split(' ');
            if (datetime.Length == 2)
            {
                xmlReminderModel.Date = datetime[0];
                xmlReminderModel.Time = datetime[1];
            }
            return xmlReminderModel;
        }

        /// <summary>
        /// 创建提醒
        /// </summary>
        /// <param name="xmlReminderModel"></param>
        public void CreateReminder(XMLReminderModel xmlReminderModel)
        {
            // This initial result is overwritten by Insert's result when the count check passes,
            // and is not read on the over-limit path.
            ResultMessage<bool, string> result = new ResultMessage<bool, string>(false, "提醒创建失败！");
            RemindInfo remindInfo = new RemindInfo();
            // 判断该时间点是否存在提醒数
            int reminderCount = remindInfoManager.GetReminderCount(xmlReminderModel.DateTime);
            // Reminders already stored for exactly this DateTime string are counted, and the new
            // one is accepted only while the total stays within Const.ReminderMaxCount. With a
            // maximum of 3 and 3 already stored, 3 + 1 <= 3 fails and the user is told the limit.
            if (reminderCount + 1 <= Const.ReminderMaxCount)
            {
                string content = xmlReminderModel.Content;
                // Content is cut at the first "。", keeping only the text before it; content
                // without one is kept whole.
                int substringIndex = content.IndexOf("。");
                if (substringIndex >= 0)
                {
                    content = content.Substring(0, substringIndex);
                }
                // The ID is a 32-character hex GUID without hyphens ("N" format). InsertCreateTime
                // is a yyyy-MM-dd HH:mm:ss stamp, which ShowReminderPage orders by when several
                // reminders fall due together.
                remindInfo.ID = Guid.NewGuid().ToString("N");
                remindInfo.Time = xmlReminderModel.DateTime;
                remindInfo.Content = content;
                remindInfo.InsertCreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                result = remindInfoManager.Insert(remindInfo);
                if (result.Result)
                {
                    // This uses the same lock as CheckHasRemind's shutdown. A new watcher is
                    // started only when threadRemind is null or finished, so repeated inserts
                    // reuse the running watcher instead of starting another.
                    lock (remindLock)
                    {
                        if (threadRemind == null || !threadRemind.IsAlive)
                        {
                            threadRemind = new Thread(StartRemind);
                            threadRemind.Start();
                        }
                    }

                    // The confirmation text comes from SubstringRemindTime. For example, a
                    // same-day reminder at 14:30 gives "提醒创建成功，今天下午2点30分提醒您".
                    string speakContent = SubstringRemindTime(xmlReminderModel);
                    engineView.PlayTip(speakContent, ChatType.contacts, true, ChatShowType.WithBenBen, true, true);
                }
                else
                {
                    engineView.PlayTip("服务器发生异常！", ChatType.contacts, true, ChatShowType.WithBenBen, true, true);
                }
            }
            else
            {
                // Even when the slot is full, the watcher is started if none is alive, so
                // reminders already stored keep being checked.
                lock (remindLock)
                {
                    if (threadRemind == null || !threadRemind.IsAlive)
                    {
                        threadRemind = new Thread(StartRemind);
                        threadRemind.Start();
                    }
                }
                engineView.PlayTip(string.Format("已在此时间有过{0}条提醒，建议更换提醒时间", Const.ReminderMaxCount), ChatType.contacts, true, ChatShowType.WithBenBen, true, true);
            }
        }

        /// <summary>
        /// 开启提醒查找
        /// </summary>
        public void StartRemind()
        {
            // Each pass runs CheckHasRemind on this thread. That call can block for the 2-second
            // waits in ShowAllReminderPage and ShowReminderPage, so the next check comes after
            // those waits plus one second.
            while (true)
            {
                CheckHasRemind();
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// 获取距离最近的提醒信息
        /// </summary>
        /// <returns></returns>
        public List<RemindInfo> GetNearlyRemindInfo()
        {
            List<RemindInfo> reminderInfoList = new List<RemindInfo>();
            List<RemindInfo> newReminderInfoList = new List<RemindInfo>();
            RemindInfo reminderInfo = null;
            List<RemindInfo> reminderList = new List<RemindInfo>();
            // 获取数据库的提醒列表
            reminderInfoList = remindInfoManager.Select();
            reminderInfoList = OrderRemindInfoList(reminderInfoList);
            // 匹配还没执行的闹钟
            foreach (RemindInfo remindInfo in reminderInfoList)
            {
                if (!remindInfo.HasReminder)
                {
                    // 将String类型转化为日期类型,取出其中的年月日时分与当前比较
                    var dateTime = DateTime.Parse(remindInfo.Time);
                    // Both sides are cut to whole minutes, and >= keeps a reminder that is due in
                    // the current minute, so a tick that misses its exact second still finds it.
                    // Combined with the minute match below, a reminder stored for 08:30:10 fires
                    // once from 08:30:00 through 08:30:59. From 08:31 on it is no longer picked up.
                    if (DateTime.Parse(dateTime.ToString("yyyy/MM/dd HH:mm")) >= DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd HH:mm")))
                    {
                        newReminderInfoList.Add(remindInfo);
                    }
                }
            }
            // 匹配时间最近的闹钟
            if (newReminderInfoList.Count>0)
            {
                // A linear search finds the earliest full Time among the candidates, compared to
                // the second; the first of equal times wins. Then every candidate with exactly
                // that Time is collected. For example, two entries at 08:30:00 and one at 08:30:20
                // return only the two at 08:30:00.
                string nearlyTime = newReminderInfoList[0].Time;
                reminderInfo = newReminderInfoList[0];
                for (int i = 1; i < newReminderInfoList.Count; i++)
                {
                    if (DateTime.Parse(nearlyTime)>DateTime.Parse(newReminderInfoList[i].Time))
                    {
                        nearlyTime = newReminderInfoList[i].Time.ToString();
                        reminderInfo = newReminderInfoList[i];
                    }
                }
                foreach (RemindInfo remindInfo in newReminderInfoList)
                {
                    // 匹配添加同时间的提醒信息
                    if (DateTime.Parse(remindInfo.Time) == DateTime.Parse(reminderInfo.Time))
                    {
                        reminderList.Add(remindInfo);
                    }
                }
            }
         
            // The list is empty when no pending reminder is due this minute or later; it is never
            // null.
            return reminderList;
        }// end

        /// <summary>
        /// 如果提醒数量大于1，提醒按时间顺序排序
        /// </summary>
        /// <param name="remindInfoList"></param>
        /// <returns></returns>
        private List<RemindInfo> OrderRemindInfoList(List<RemindInfo> remindInfoList)
        {
            List<RemindInfo> result = new List<RemindInfo>();
            RemindInfo temp = null;
            // This is an in-place exchange sort: for each i, any later entry with an earlier Time
            // is swapped into position i. After the inner loop, position i holds the earliest
            // remaining entry. The passed list is reordered too, e.g. 09:00, 08:00, 10:00 becomes
            // 08:00, 09:00, 10:00 in the first pass, and result receives the same order.
            for (int i = 0; i < remindInfoList.Count; i++)
            {
                for (int j = i+1; j < remindInfoList.Count; j++)
                {
                    // 如果顺序倒序，则两个信息交换顺序
                    if (DateTime.Parse(remindInfoList[i].Time) > DateTime.Parse(remindInfoList[j].Time))
                    {
                        temp = remindInfoList[i];
                        remindInfoList[i] = remindInfoList[j];
                        remindInfoList[j] = temp;
                    }
                }
                result.Add(remindInfoList[i]);
            }

            return result;
        }//end

        /// <summary>
        /// 初始化到下一个提醒的数据信息
        /// </summary>
        public void SetReminderInit()
        {
            // isStop and isBroadCast go back to false, and startIndex goes back to slot 0, so the
            // next popup is placed 200 px above the bottom of the work area. reminderIndex returns
            // to -1, meaning no popup of a batch has been shown.
            isStop = false;
            isBroadCast = false;
            startIndex = 0;
            reminderIndex = -1;
        }

        /// <summary>
        /// 检查是否有散发提醒
        /// </summary>
        public void CheckHasRemind()
        {
            // GetNearlyRemindInfo returns only entries that share one exact Time, so the minute
            // test below matches either all of them or none. When that time lies in a later
            // minute, the tick changes nothing and the watcher keeps polling.
            List<RemindInfo> reminderList = GetNearlyRemindInfo();
            if (reminderList == null || reminderList.Count == 0)
            {
                // 每次关闭提醒后，表示提醒已提示完毕，清空所有信息。
                if (!isBroadCast)
                {
                    remindInfoList=null;
                    SetReminderInit();
                }
                // This runs on the watcher thread itself, so the abort ends the StartRemind loop
                // by raising ThreadAbortException in it. The watcher therefore stops whenever no
                // pending reminder is left, and CreateReminder, InsertRemind and UpdateRemind
                // start a new one when they find none. Under remindLock a reminder inserted since
                // the read above keeps this watcher, else threadRemind is cleared before it ends.
                lock (remindLock)
                {
                    if (GetNearlyRemindInfo().Count > 0)
                    {
                        return;
                    }
                    threadRemind = null;
                }
                Thread.CurrentThread.Abort();
                return;
            }

            // 从提醒列表中查找是否有最近时间的提醒
            DateTime current = DateTime.Now;
            string currentDateTimeStr = current.ToString("yyyy-MM-dd HH:mm");
            // Only the id of the last match is kept; it is used only when exactly one entry
            // matches.
            int remindCountOfCurrentTime = 0;
            string id = string.Empty;
            foreach (var item in reminderList)
            {
                string itemDateTimeStr = DateTime.Parse(item.Time).ToString("yyyy-MM-dd HH:mm"); 
                if (currentDateTimeStr == itemDateTimeStr)
                {
                    id = item.ID;
                    remindCountOfCurrentTime++;
                }
            }

            // The config is read on every tick that finds a pending reminder, so a change to
            // isBroadcast on the settings page applies to the next reminder that fires.
            ReminderConfig reminderConfig = reminderConfigManager.Select();
            bool isBroadcast = reminderConfig.isBroadcast;
            string broadcastTimes = reminderConfig.broadcastTimes;

            // With several reminders due, each one's state is updated before any popup appears,
            // and the list is stored in the static remindInfoList. ManyReminder then shows and
            // speaks only the earliest-created one and leaves the rest for
            // ClickMcroShowAllReminderPage. Otherwise ShowAllReminderPage receives the static list
            // itself and pops up every entry.
            if (remindCountOfCurrentTime > 1)
            {
                remindInfoList = reminderList;
                foreach (RemindInfo remindinfo in reminderList)
                {
                    UpdateReminderState(remindinfo);
                }

                if (isBroadcast)
                {
                    ManyReminder();
                }
                else
                {
                    ShowAllReminderPage(remindInfoList,true);
                }
            }
            else if (remindCountOfCurrentTime == 1)
            {
                // With a single reminder due, its popup is shown, its state is updated and the
                // batch state is reset. Then the content is spoken when isBroadcast is set, or the
                // sound file is looped otherwise.
                List<RemindInfo> list = new List<RemindInfo>();
                // 当前闹钟已经是最近的提醒了，无需提交MC
                remindInfo = reminderList.Find(c => c.ID == id);
                list.Add(remindInfo);
                ShowAllReminderPage(list,false);
                UpdateReminderState(remindInfo);
                // 关闭提醒后进行下一个操作，不进行重复提醒的操作。
                SetReminderInit();

                if (isBroadcast)
                {
                    engineView.PlayTip(remindInfo.Content, ChatType.Reminder, true, TipInfoType.HideIntellect_RemindText, ChatShowType.WithBenBen, true, true);
                }
                else
                {
                    PlayReminder();
                }
            }
        }

        /// <summary>
        /// 处理多个提醒的数据准备（根据数据判断单数还是多数提交）
        /// </summary>
        public void ManyReminder()
        {
            // 如果数据为空，则直接跳过，不回复数据
            if (remindInfoList == null || remindInfoList.Count == 0)
            {
                return;
            }

            // Only a non-empty remindInfoList reaches ShowReminderPage, which reads its first
            // entry.
            ShowReminderPage();
        }

        /// <summary>
        /// 显示多个提醒时间类型后的提醒页面
        /// </summary>
        public void ShowReminderPage()
        {
            // 如果关闭了提醒，则直接跳过，不进行显示
            if (isStop)
            {
                return;
            }

            // isBroadCast marks a voice batch in progress, so CheckHasRemind does not clear
            // remindInfoList meanwhile.
            isBroadCast = true;
            List<RemindInfo> remindInfoList = RemindViewHandle.remindInfoList;
            // 排序后取前台显示的第一条播报
            remindInfoList = remindInfoList.OrderBy(c => c.InsertCreateTime).ToList();
            RemindInfo remindInfo = remindInfoList[0];

            // reminderIndex records the slot this popup takes, so ClickMcroShowAllReminderPage can
            // stack the remaining popups above it.
            reminderIndex = startIndex;

            Const.Patcher.Invoke(delegate()
            {
                // The entry is removed from the static list, not from the local sorted copy, so
                // the copy's count below still includes it.
                ShowReminderPage(remindInfoList, 0, GetReminderTop(startIndex));
                // 前台已经显示了第一个，所以从全局变量中移除
                RemindViewHandle.remindInfoList.Remove(remindInfo);
                startIndex++;
            });

            

            // 等前台画面显示后在播放语音提醒。
            // Sleep短期兼容MC无法实现的情况。
            System.Threading.Thread.Sleep(2000);
            // The copy's count includes the entry just shown, so 1 means it was the only one: the
            // batch state is reset and the single-reminder text type is used. Otherwise the plural
            // type is used and the rest wait in remindInfoList.
            if (remindInfoList.Count == 1)
            {
                // 每次关闭提醒后，表示提醒已提示完毕，清空所有信息。
                SetReminderInit();
                engineView.PlayTip(remindInfo.Content, ChatType.Reminder, true, TipInfoType.HideIntellect_RemindText, ChatShowType.WithBenBen, true, true);
            }
            else
            {
                engineView.PlayTip(remindInfo.Content, ChatType.Reminder, true, TipInfoType.HideIntellect_RemindsText, ChatShowType.WithBenBen, true, true);
            }
        }

        /// <summary>
        /// 显示多个提醒后的播报（快速播报）
        /// </summary>
        public void ShowAllReminderPage(List<RemindInfo> remindInfoList,bool isManyReminder)
        {

            // 如果关闭了提醒，则直接跳过，不进行显示
            if (isStop)
            {
                return;
            }

            // isBroadCast is cleared, so once the list is empty the next empty tick of
            // CheckHasRemind resets the batch state.
            isBroadCast = false;
            Const.Patcher.Invoke(delegate()
            {
                // Each call shows the list's first entry at slot startIndex, removes it, points
                // the static remindInfoList at the shortened list and moves startIndex up one.
                if (remindInfoList.Count > 0)
                {
                    reminderIndex = startIndex;
                    ShowReminderPage(remindInfoList, 0, GetReminderTop(startIndex));
                    if (remindInfoList != null && remindInfoList.Count > 0)
                    {
                        remindInfoList.Remove(remindInfoList[0]);
                        RemindViewHandle.remindInfoList = remindInfoList;
                        startIndex++;
                    }
                }
            });

            // 等前台画面显示后在播放语音提醒。
            // Sleep短期兼容MC无法实现的情况。
            System.Threading.Thread.Sleep(2000);
            // Each recursive call handles the next entry. With three entries, popups appear 200,
            // 400 and 600 px above the work-area bottom about 2 seconds apart. After the last one,
            // the sound loops only for a multi-reminder batch; the single-reminder caller plays
            // its own voice or sound.
            if (remindInfoList.Count > 0)
            {
                ShowAllReminderPage(remindInfoList,isManyReminder);
            }
            else
            {
                if (isManyReminder)
                {
                    PlayReminder();
                }
            }
        }

        /// <summary>
        /// 指令判断后执行的多个提醒画面(用于多个提醒时点击MC，隐藏自动播放的画面)
        /// </summary>
        public void ClickMcroShowAllReminderPage()
        {
            // This reads the static list left by ManyReminder. When that list is null or empty
            // there is nothing to show, and only the batch state is reset.
            List<RemindInfo> remindInfoList = RemindViewHandle.remindInfoList;
            if (remindInfoList != null && remindInfoList.Count > 0)
            {
                // 关闭提醒
                isStop = true;
                Action action = null;
                for (int index = 0; index < remindInfoList.Count; index++)
                {
                    // reminderIndex starts at the slot of the last popup shown, so incrementing it
                    // before each call places each remaining entry one slot higher. Each entry's
                    // state goes through UpdateReminderState as it appears.
                    Const.Patcher.Invoke(action = delegate()
                    {
                        reminderIndex++;
                        ShowReminderPage(remindInfoList, index, GetReminderTop(reminderIndex));
                        UpdateReminderState(remindInfoList[index]);
                    });
                    // 等前台画面显示后在播放语音提醒。
                    // Sleep短期兼容MC无法实现的情况。
                    System.Threading.Thread.Sleep(2000);
                }
                // 将全局变量设置为null，便于多次重复设置不报错
                RemindViewHandle.remindInfoList = null;
                // After the loop the list is dropped and SetReminderInit clears isStop, so the
                // next batch starts again at the lowest slot.
                SetReminderInit();
            }
            else
            {
                SetReminderInit();
            }
        }

        /// <summary>
        /// 根据索引计算得到的显示Top的值
        /// </summary>
        /// <param name="index"></param>
        private int GetReminderTop(int index)
        {
            // Slot 0 gives 200 and slot 1 gives 400. ShowReminderPage subtracts this from the
            // work-area height, so higher slots sit higher on screen, 200 px apart.
            return (index + 1) * 200;
        }

        /// <summary>
        /// 具体创建的提醒页面
        /// </summary>
        /// <param name="remindInfo"></param>
        private void ShowReminderPage(List<RemindInfo> remindInfoList, int index, int top)
        {
            // 判断如果列表为空，则跳过不显示画面
            if (remindInfoList.Count == 0)
            {
                return;
            }

            // A new Reminder window is created for every popup, and this field is overwritten each
            // time.
            reminder = new Main.View.Reminder.Reminder();

            reminder.WindowStartupLocation = WindowStartupLocation.Manual;

            #region 提醒弹出页面位置的数字

            // 屏幕的宽度
            var widthScreen = SystemParameters.WorkArea.Width;

            // 屏幕的高度
            var heightScreen = SystemParameters.WorkArea.Height;
            // The manual startup location makes Top and Left apply. The window's top edge sits top
            // px above the work-area bottom, and its left edge sits 300 px from the right edge.
            reminder.Top = heightScreen - top;
            reminder.Left = widthScreen - 300d;
            #endregion

            #region 提醒信息文字
            // 提醒消息
            reminder.txtRemindContent.Text = remindInfoList[index].Content.Length > 15 ? remindInfoList[index].Content.Substring(0, 15) + "..." : remindInfoList[index].Content;

            // 设置提示框内容
            string toolTipStr = remindInfoList[index].Content;
            // The label shows at most 15 characters plus "...", while the tooltip carries the full
            // text broken into lines of 10 characters. For example, 23 characters become lines of
            // 10, 10 and 3, and a 20-character text ends with its second piece and no trailing
            // newline.
            string toolTipText = string.Empty;
            while (toolTipStr.Length > 10)
            {
                toolTipText = toolTipText + toolTipStr.Substring(0, 10) + Environment.NewLine;
                toolTipStr = toolTipStr.Substring(10);
            }
            if (!string.IsNullOrWhiteSpace(toolTipStr))
            {
                toolTipText = toolTipText + toolTipStr;
            }
            reminder.txtRemindContent.ToolTip = toolTipText;
            #endregion

            #region 设置提醒时间
            // 将String类型转化为日期类型,取出其中的年月日时分用于显示
            var dateTime = DateTime.Parse(remindInfoList[index].Time).ToString("HH:mm");

            // "HH:mm" always gives five characters, so indexes 0 and 1 are the hour digits and 3
            // and 4 are the minute digits, skipping the colon at 2. For example, 09:05 yields 0,
            // 9, 0 and 5, one image each.
            var hourFirst = dateTime.Substring(0, 1);
            var hourSecond = dateTime.Substring(1, 1);
            var minuteFirst = dateTime.Substring(3, 1);
            var minuteSecond = dateTime.Substring(4, 1);
            reminder.imgHourFirst.Source = new BitmapImage(new Uri(ReplaceClockImg(hourFirst), UriKind.RelativeOrAbsolute));
            reminder.imgHourSecond.Source = new BitmapImage(new Uri(ReplaceClockImg(hourSecond), UriKind.RelativeOrAbsolute));
            reminder.imgMinuteFirst.Source = new BitmapImage(new Uri(ReplaceClockImg(minuteFirst), UriKind.RelativeOrAbsolute));
            reminder.imgMinuteSecond.Source = new BitmapImage(new Uri(ReplaceClockImg(minuteSecond), UriKind.RelativeOrAbsolute));

            #endregion

            // Topmost keeps the popup above other windows.
            reminder.Topmost = true;
            // 展示
            reminder.Show();
        }

        /// <summary>
        /// 替换时间的图片为需要的图片
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private string ReplaceClockImg(string time)
        {
            // Each call gets one digit, so exactly one Replace matches. Each inserted path
            // contains only its own digit, and the replacements run from 0 to 9, so no later
            // Replace rewrites a path already inserted.
            return time.Replace("0", "../../Skin/defaultSkin/Reminder/time-0.png")
                .Replace("1", "../../Skin/defaultSkin/Reminder/time-1.png")
                .Replace("2", "../../Skin/defaultSkin/Reminder/time-2.png")
                .Replace("3", "../../Skin/defaultSkin/Reminder/time-3.png")
                .Replace("4", "../../Skin/defaultSkin/Reminder/time-4.png")
                .Replace("5", "../../Skin/defaultSkin/Reminder/time-5.png")
                .Replace("6", "../../Skin/defaultSkin/Reminder/time-6.png")
                .Replace("7", "../../Skin/defaultSkin/Reminder/time-7.png")
                .Replace("8", "../../Skin/defaultSkin/Reminder/time-8.png")
                .Replace("9", "../../Skin/defaultSkin/Reminder/time-9.png");
        }

        /// <summary>
        /// 更新提醒状态(1：是提醒提示了，数据库更新状态；2：取消提醒后，更新状态)
        /// </summary>
        /// <param name="remindId"></param>
        public void UpdateReminderState(RemindInfo remindInfo)
        {
            // The whole entry goes to the manager. CheckHasRemind calls this for due entries, and
            // ClickMcroShowAllReminderPage calls it for each entry it pops up.
            remindInfoManager.UpdateReminderState(remindInfo);
        }

        /// <summary>
        /// 创建提醒时，提示的创建时，提醒的播放结果
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private string SubstringRemindTime(XMLReminderModel xmlReminderModel)
        {
            string result = string.Empty;
            // The reminder's year and its "MM/dd" slice are compared with today's. The same day
            // speaks "今天", another day this year speaks month and day, and another year adds the
            // year. remindTime keeps only "HH:mm" from the Time part.
            DateTime reminderTime = Convert.ToDateTime(xmlReminderModel.DateTime);
            var year = reminderTime.Year;
            string remindDate = reminderTime.Date.ToString("yyyy/MM/dd").Substring(5);
            string remindTime = DateTime.Parse(xmlReminderModel.Time).ToString("HH:mm:ss").Substring(0, 5);
            var currentYear = DateTime.Now.Year;
            string currentDate = DateTime.Now.Date.ToString("yyyy/MM/dd").Substring(5);

            if (year == currentYear)
            {
                if (remindDate == currentDate)
                {
                    string speakDate = "今天";
                    result = string.Format("提醒创建成功，{0}提醒您", SplitDateContent(remindTime, speakDate));
                }
                else
                {
                    // Month and day are cut from Date by position, so Date must be laid out like
                    // yyyy-MM-dd, with the month at characters 5–6 and the day at 8–9.
                    var month = xmlReminderModel.Date.ToString().Substring(5, 2);
                    var day = xmlReminderModel.Date.ToString().Substring(8, 2);
                    string speakDate = month + "月" + day + "日" + SplitDateContent(remindTime, string.Empty);
                    result = string.Format("提醒创建成功，{0}提醒您", speakDate);
                }
            }
            else
            {
                var month = xmlReminderModel.Date.ToString().Substring(5, 2);
                var day = xmlReminderModel.Date.ToString().Substring(8, 2);
                string speakDate = year + "年" + month + "月" + day + "日" + SplitDateContent(remindTime, string.Empty);
                result = string.Format("提醒创建成功，{0}提醒您", speakDate);
            }

            return result;
        }

        /// <summary>
        /// 对提醒创建成功后提示的时间段与文本进行组装
        /// </summary>
        /// <param name="remindTime"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        private string SplitDateContent(string remindTime, string content)
        {
            // The minutes after the colon decide whether minutes are spoken: "00" gives only the
            // hour, so 14:00 becomes 下午2点 while 09:05 becomes 上午9点05分.
            string substringMinute = remindTime.Substring(remindTime.IndexOf(':') + 1);
            // The bands are: before 06:00 凌晨, 06:00–12:00 上午, 12:00–13:00 中午, 13:00–18:00 下午, and
            // from 18:00 on 晚上. "h" is the 12-hour hour without padding and "hh" pads it. So 10:00
            // speaks 10点, 12:30 speaks 12点30分, 14:30 speaks 2点30分 and 23:00 speaks 11点.
            if (DateTime.Compare(DateTime.Parse(remindTime), DateTime.Parse("06:00")) < 0)
            {
                if (substringMinute == "00")
                {
                    content = content + "凌晨" + DateTime.Parse(remindTime).ToString("h点");                   
                }
                else
                {
                    content = content + "凌晨" + DateTime.Parse(remindTime).ToString("h点mm分");                   
                }
            }
            else if (DateTime.Compare(DateTime.Parse(remindTime), DateTime.Parse("06:00")) >= 0 && DateTime.Compare(DateTime.Parse(remindTime), DateTime.Parse("10:00")) < 0)
            {
                if (substringMinute == "00")
                {
                    content = content + "上午" + DateTime.Parse(remindTime).ToString("h点");                   
                }
                else
                {
                    content = content + "上午" + DateTime.Parse(remindTime).ToString("h点mm分");                   
                }
            }
            else if (DateTime.Compare(DateTime.Parse(remindTime), DateTime.Parse("10:00")) >= 0 && DateTime.Compare(DateTime.Parse(remindTime), DateTime.Parse("12:00")) < 0)
            {
                if (substringMinute == "00")
                {
                    content = content + "上午" + DateTime.Parse(remindTime).ToString("hh点");                   
                }
                else
                {
                    content = content + "上午" + DateTime.Parse(remindTime).ToString("hh点mm分");                   
                }
            }
            else if (DateTime.Compare(DateTime.Parse(remindTime), DateTime.Parse("12:00")) >= 0 && DateTime.Compare(DateTime.Parse(remindTime), DateTime.Parse("13:00")) < 0)
            {
                if (substringMinute == "00")
                {
                    content = content + "中午" + DateTime.Parse(remindTime).ToString("hh点");                 
                }
                else
                {
                    content = content + "中午" + DateTime.Parse(remindTime).ToString("hh点mm分");                   
                }
            }
            else if (DateTime.Compare(DateTime.Parse(remindTime), DateTime.Parse("13:00")) >= 0 && DateTime.Compare(DateTime.Parse(remindTime), DateTime.Parse("18:00")) < 0)
            {
                if (substringMinute == "00")
                {
                    content = content + "下午" + DateTime.Parse(remindTime).ToString("h点");                   
                }
                else
                {
                    content = content + "下午" + DateTime.Parse(remindTime).ToString("h点mm分");                   
                }
            }
            else if (DateTime.Compare(DateTime.Parse(remindTime), DateTime.Parse("18:00")) >= 0 && DateTime.Compare(DateTime.Parse(remindTime), DateTime.Parse("22:00")) < 0)
            {
                if (substringMinute == "00")
                {
                    content = content + "晚上" + DateTime.Parse(remindTime).ToString("h点");                
                }
                else
                {
                    content = content + "晚上" + DateTime.Parse(remindTime).ToString("h点mm分");                
                }
            }
            else
            {
                if (substringMinute == "00")
                {
                    content = content + "晚上" + DateTime.Parse(remindTime).ToString("hh点");                   
                }
                else
                {
                    content = content + "晚上" + DateTime.Parse(remindTime).ToString("hh点mm分");                   
                }
            }

            return content;
        }

        /// <summary>
        /// 通过选择的日期获取指定时间的提醒集合
        /// </summary>
        /// <param name="calendarTime"></param>
        /// <returns></returns>
        public List<RemindInfo> GetSelectCalendarRemindList(string calendarTime)
        {
            List<RemindInfo> remindInfoList = remindInfoManager.Select();
            // This keeps entries whose Time falls on calendarTime, which must be a yyyy-MM-dd
            // string to match, and returns them sorted by time.
            remindInfoList = remindInfoList.FindAll(c => Convert.ToDateTime(c.Time).ToString("yyyy-MM-dd") == calendarTime);
            return OrderRemindInfoList(remindInfoList);
        }

        /// <summary>
        /// 新增操作
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool InsertRemind(RemindInfo info)
        {
            // Only the manager's success flag is returned. A failed insert leaves the watcher as
            // it is.
            ResultMessage<bool, string> result = remindInfoManager.Insert(info);
            if (result.Result)
            {
                // 用户自主添加了提醒，所以，如果线程死了，则重开线程，进行监听。
                lock (remindLock)
                {
                    if (threadRemind == null || !threadRemind.IsAlive)
                    {
                        threadRemind = new Thread(StartRemind);
                        threadRemind.Start();
                    }
                }
            }
            return result.Result;
        }

        /// <summary>
        /// 修改操作
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool UpdateRemind(RemindInfo info)
        {
            // Only the manager's success flag is returned. A failed update leaves the watcher as
            // it is.
            ResultMessage<bool, string> result = remindInfoManager.Update(info);
            if (result.Result)
            {
                // 用户自主添加了提醒，所以，如果线程死了，则重开线程，进行监听。
                lock (remindLock)
                {
                    if (threadRemind == null || !threadRemind.IsAlive)
                    {
                        threadRemind = new Thread(StartRemind);
                        threadRemind.Start();
                    }
                }
            }
            return result.Result;
        }

        /// <summary>
        /// 删除操作
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteRemind(string id)
        {
            // Deleting does not touch the watcher. If the deleted row was the last pending one,
            // the next CheckHasRemind finds nothing and ends the thread itself.
            ResultMessage<bool, string> result = remindInfoManager.Delete(id);
            return result.Result;
        }
    }
}
