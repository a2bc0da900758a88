/*
 * Shows stored chat history one page at a time, filtered by keyword or by a date picked from a
 * pop-up calendar. The static history list holds the current result set. A search or date pick
 * leaves a list in MainViewHandle.historyList, and ChangeAll copies it into history.
 * SetHistoryInfo then sizes dataPager1 from it, and BindData copies one page into
 * MainViewHandle.chatHistoryList before asking MainViewHandle to render it. Deletes run behind a
 * confirmation dialog and reload the list from ChatHistoryManager. Touch handlers turn drags into
 * scrolling and short taps into a synthesized left click.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Main.PagingControls;
using Main.ImplViewHandle;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.ParamConfigHelper.BLL;
using Com.Milefen.Common;
using Com.Milefen.Main;

namespace Main.View.Histroy
{
    /// <summary>
    /// HistroyPage.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryPage : UserControl
    {
        ChatHistoryManager ChatHistoryManager = new ChatHistoryManager();
        private MainViewHandle mainViewHandle;

        /// <summary>
        /// One shared page, created by GetInstance under a double-checked lock; the constructor is
        /// private, so GetInstance is the only way to get one.
        /// </summary>
        private static HistoryPage instance;
        private static object _lock = new object();
        /// <summary>
        /// Empty means no keyword filter. It is cleared on a date pick or an empty search, and
        /// otherwise holds the trimmed search text.
        /// </summary>
        public static string historyKeyWord = string.Empty;
        /// <summary>
        /// The last date the calendar was set to. It is shown with 2 ms added so that a
        /// programmatic reset can be told apart from a user pick in
        /// calendar_History_SelectedDatesChanged.
        /// </summary>
        private DateTime calendarDateTimeFlag = DateTime.Now;
        public int pageSize = 20;
        /// <summary>
        /// The list BindData slices pages from; null or empty yields an empty page.
        /// </summary>
        private static List<ChatHistory> history = null;
        public int totalCount;
        private HistoryPage()
        {
            InitializeComponent();
            mainViewHandle = MainViewHandle.GetInstance();
        }

        public static HistoryPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new HistoryPage();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 关闭历史记录视图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closeHistoryImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HistoryWindow.GetInstance().Hide();
            // The calendar is removed as well as hidden, so the next opening in
            // calendarImg_MouseLeftButtonDown builds a new one and sets it to today.
            canvas_Calendar.Visibility = System.Windows.Visibility.Hidden;
            if (this.canvas_Calendar.Children.Count != 0)
            {
                this.canvas_Calendar.Children.RemoveAt(0);
            }
            MainViewHandle.ISShowOrHiden = false;
        }

        public void showNewHistoryGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks on an Image are skipped so calendarImg's own toggle handles them. Any other
            // click outside the window-relative box X 185–378, Y 250–432 closes the calendar. For
            // example, a click at (100, 300) has X ≤ 185 and hides it.
            if (canvas_Calendar.Visibility == System.Windows.Visibility.Visible && e.Source.GetType() != typeof(System.Windows.Controls.Image))
            {
                if (e.GetPosition(null).X <= (185) || e.GetPosition(null).X >= (378) || e.GetPosition(null).Y <= (250) || e.GetPosition(null).Y >= (432))
                {
                    this.canvas_Calendar.Visibility = System.Windows.Visibility.Hidden;
                    calendarImg.Source = new BitmapImage(new System.Uri("../../Images/history/history_date.png", UriKind.RelativeOrAbsolute));
                }
            }
        }

        private void calendarImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.canvas_Calendar.Visibility == System.Windows.Visibility.Visible)
            {
                this.canvas_Calendar.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // The calendar is built only when the canvas is empty, that is, after the page was
                // closed or on the very first opening. Its handlers are attached once, at
                // creation.
                if (this.canvas_Calendar.Children.Count == 0)
                {
                    Calendar calendar = new Calendar();
                    calendar.Name = "calendar_History_Reload";
                    calendar.BorderThickness = new Thickness(0);
                    calendar.Width = 180;
                    calendar.Height = 165;
                    // 放在showNewHistoryGrid_PreviewMouseLeftButtonDown认作日历的区域内
                    Canvas.SetLeft(calendar, 192);
                    Canvas.SetTop(calendar, 258);
                    calendarDateTimeFlag = DateTime.Now;
                    calendar.SelectedDate = calendarDateTimeFlag.AddMilliseconds(2);
                    this.canvas_Calendar.Children.Add(calendar);
                    calendar.SelectedDatesChanged += new EventHandler<SelectionChangedEventArgs>(calendar_History_SelectedDatesChanged);
                    calendar.PreviewMouseUp += new MouseButtonEventHandler(calendar_History_PreviewMouseUp);
                }
                else
                {
                    // Reopening keeps the existing calendar and only resets its selection to the
                    // remembered date plus 2 ms.
                    Calendar calendar = this.canvas_Calendar.Children[0] as Calendar;
                    calendar.SelectedDate = calendarDateTimeFlag.AddMilliseconds(2);//配置2ms起到刷新作用
                }
                this.canvas_Calendar.Visibility = System.Windows.Visibility.Visible;
                // Switches to the pressed-state icon while the calendar is open; the plain icon is
                // restored when the calendar is hidden by an outside click or a date pick.
                calendarImg.Source = new BitmapImage(new System.Uri("../../Images/history/history__datep.png", UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// 日期改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void calendar_History_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            //先清空搜索关键字

            historyKeyWord = string.Empty;
            // The calendar is always the canvas's first child; if that child is not a Calendar, c
            // is null and nothing happens.
            Calendar c = this.canvas_Calendar.Children[0] as Calendar;
            // 按Ctrl点选中的日期会清空选择，此时没有日期可看
            if (c != null && c.SelectedDate.HasValue)
            {
                DateTime selectedDate = c.SelectedDate.Value;
                //判断选择日期是否相等,相等时只做隐藏.
                if (c.SelectedDate != calendarDateTimeFlag.AddMilliseconds(2))
                {
                    // A real pick hides the calendar, shows the date, asks MainViewHandle to show
                    // history for that date and remembers the date. ChangeAll then repaginates
                    // from MainViewHandle.historyList and jumps to the last page.
                    this.canvas_Calendar.Visibility = System.Windows.Visibility.Hidden;
                    calendarTime.Text = selectedDate.ToShortDateString();
                    mainViewHandle.ShowHistoryByDate(selectedDate);
                    calendarDateTimeFlag = selectedDate;
                    ChangeAll();
                    calendarImg.Source = new BitmapImage(new System.Uri("../../Images/history/history_date.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    // The selection equals the programmatic reset value, so only the flag is
                    // updated and the calendar stays open.
                    calendarDateTimeFlag = selectedDate;
                }
            }
        }
        /// <summary>
        /// 日历控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void calendar_History_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void searchEnter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.canvas_Calendar.Visibility = System.Windows.Visibility.Hidden;
            string trimText = this.searchKey.Text.Trim();
            // Each search reloads the full list from ChatHistoryManager, so an earlier keyword or
            // date filter never narrows the next search.
            history = ChatHistoryManager.SelectList();

            if (!string.IsNullOrEmpty(trimText))  //按关键字查询
            {
                HistoryPage.historyKeyWord = trimText;
                // The full list is handed to MainViewHandle before ShowHistoryByContent, and
                // ChangeAll afterwards reads MainViewHandle.historyList back rather than the local
                // list.
                MainViewHandle.historyList = history;
                mainViewHandle.ShowHistoryByContent(trimText);
                ChangeAll();
            }
            else   //字符为空全部显示
            {
                HistoryPage.historyKeyWord = string.Empty;
                MainViewHandle.historyList = history;
                SetHistoryInfo();//重新设置dataPager1参数
                // With no keyword, the unfiltered list is paged and the pager jumps to its last
                // page.
                dataPager1.txtPageIndex.Text = dataPager1.PageCount.ToString();
                dataPager1.PageIndex = dataPager1.PageCount;
                BindData(dataPager1.PageCount, this.pageSize);
            }
        }

        /// <summary>
        /// Only Enter acts. The flow matches searchEnter_MouseLeftButtonDown, except the calendar
        /// is left as it is and the empty branch repeats SetHistoryInfo's steps inline.
        /// </summary>
        private void searchKey_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                history = ChatHistoryManager.SelectList();
                MainViewHandle.historyList = history;

                string trimText = this.searchKey.Text.Trim();
                if (!string.IsNullOrEmpty(trimText))  //按关键字查询
                {
                    HistoryPage.historyKeyWord = trimText;
                    mainViewHandle.ShowHistoryByContent(trimText);
                    ChangeAll();
                }
                else  //字符为空全部显示
                {
                    HistoryPage.historyKeyWord = string.Empty;
                    if (history != null && history.Count > 0)
                    {
                        dataPager1.TotalCount = history.Count;
                    }
                    else
                    {
                        dataPager1.TotalCount = 0;
                    }
                    dataPager1.PageSize = this.pageSize;
                    dataPager1.txtPageIndex.Text = dataPager1.PageCount.ToString();
                    dataPager1.PageIndex = dataPager1.PageCount;

                    BindData(dataPager1.PageCount, this.pageSize);
                }
            }
        }

        private void dataPage_PageChanging(object sender, PageChangingEventArgs e)
        {
            int oldPageIndex = e.OldPageIndex;
        }

        private void datePage_PageChanged(object sender, PageChangedEventArgs e)
        {
            // Rebinds the requested page from the same history list, so the filter stays in force
            // while paging.
            this.BindData(e.CurrentPageIndex, this.pageSize);
        }

        /// <summary>
        /// Takes whatever list MainViewHandle.historyList holds, resizes the pager and shows its
        /// last page; callers must update that list first.
        /// </summary>
        public void ChangeAll()
        {
            history = MainViewHandle.historyList;//从全局变量获取list
            SetHistoryInfo();
            dataPager1.txtPageIndex.Text = dataPager1.PageCount.ToString();
            dataPager1.PageIndex = dataPager1.PageCount;
            this.BindData(dataPager1.PageCount, this.pageSize);
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="CurrentPageIndex">当前页</param>
        /// <param name="PageSize">当前页可显示的行数</param>
        /// <returns></returns>
        private int BindData(int CurrentPageIndex, int PageSize)
        {
            // A new list each time, so rows from the previous page never carry over;
            // ShowChatMessageHistory is still called when it stays empty.
            MainViewHandle.chatHistoryList = new List<ChatHistory>();
            if (history != null && history.Count > 0)
            {
                // Stops at the page end or at dataPager1.TotalCount, whichever comes first, so
                // TotalCount must already match history. For example, page 3 with size 20 and 45
                // records runs i from 40 to 44.
                for (int i = (CurrentPageIndex - 1) * PageSize; i < CurrentPageIndex * PageSize && i < dataPager1.TotalCount; i++)
                {
                    MainViewHandle.chatHistoryList.Add(history[i]);
                }
                // Updated only when history has rows; otherwise the previous count is returned.
                totalCount = history.Count;
            }
            mainViewHandle.ShowChatMessageHistory();

            return totalCount;
        }

        private void HistoryDeleteOne_Click(object sender, RoutedEventArgs e)//删除单条记录
        {
            MainView mView = MainView.GetInstance();
            // A modal confirmation owned by MainView: Yes deletes and closes, No closes and clears
            // MainViewHandle.ISCTRL.
            AlertMessageBox alertMessageBox = new AlertMessageBox("关闭", "", "是否确定删除当前选中的消息记录", "", "确定", "取消");
            alertMessageBox.Owner = mView;
            alertMessageBox.btnYes.Click += delegate
            {
                DeleteByID();
                alertMessageBox.Close();
            };
            alertMessageBox.btnNo.Click += delegate
            {
                alertMessageBox.Close();
                MainViewHandle.ISCTRL = false;
            };
            alertMessageBox.ShowDialog();
        }
        /// <summary>
        /// 通过id删除一条数据和删除多条数据
        /// </summary>
        private void DeleteByID()
        {
            // A non-empty HistoryID means a single selected record and takes priority. Otherwise
            // every id in HistoryIDList is deleted, and ISCTRL is cleared afterwards.
            string id = MainViewHandle.HistoryID;
            List<string> idList = MainViewHandle.HistoryIDList;
            int idListCount = idList.Count;
            if (id != string.Empty)
            {
                ChatHistoryManager.DeleteById(id);
            }
            else
            {
                for (int i = 0; i < idListCount; i++)
                {
                    ChatHistoryManager.DeleteById(idList[i]);
                }
                MainViewHandle.ISCTRL = false;
            }
            // After deleting, the full unfiltered list is reloaded, and the pager stays on the
            // current page index instead of jumping to the last page.
            history = ChatHistoryManager.SelectList();
            SetHistoryInfo();
            dataPager1.txtPageIndex.Text = dataPager1.PageIndex.ToString();
            dataPager1.PageIndex = dataPager1.PageIndex;
            this.BindData(dataPager1.PageIndex, this.pageSize);
        }
        /// <summary>
        /// 设置每页数据、总页数
        /// </summary>
        private void SetHistoryInfo()
        {
            // A null or empty history gives a total of 0, which also stops BindData's loop at
            // once.
            if (history != null && history.Count > 0)
            {
                dataPager1.TotalCount = history.Count;
            }
            else
            {
                dataPager1.TotalCount = 0;
            }
            dataPager1.PageSize = this.pageSize;
        }
        private void HistoryDeleteAll_Click(object sender, RoutedEventArgs e)//删除全部记录
        {
            MainView mView = MainView.GetInstance();
            AlertMessageBox alertMessageBox = new AlertMessageBox("关闭", "", "是否确定清空历史记录信息", "", "确定", "取消");
            alertMessageBox.Owner = mView;
            alertMessageBox.btnYes.Click += delegate
            {
                // The reloaded list goes through MainViewHandle.historyList because ChangeAll
                // reads it from there.
                ChatHistoryManager.DeleteAll();
                MainViewHandle.historyList = ChatHistoryManager.SelectList();
                ChangeAll();
                alertMessageBox.Close();

            };
            alertMessageBox.btnNo.Click += delegate
            {
                alertMessageBox.Close();
                MainViewHandle.ISCTRL = false;
            };
            alertMessageBox.ShowDialog();
        }

        /// <summary>
        /// Both dictionaries are keyed by TouchDevice.Id so that several fingers are tracked
        /// separately. startPoints keeps the press point for tap detection, and movePoints keeps
        /// the latest point for step-by-step scrolling.
        /// </summary>
        private Dictionary<int, TouchPoint> startPoints = new Dictionary<int, TouchPoint>();
        private Dictionary<int, TouchPoint> movePoints = new Dictionary<int, TouchPoint>();

        private void newHistoryScrollViewer_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                // Both entries are set at press; an exception from the lookups or from
                // GetTouchPoint is swallowed by the empty catch.
                startPoints[e.TouchDevice.Id] = e.GetTouchPoint(newHistoryScrollViewer);
                movePoints[e.TouchDevice.Id] = e.GetTouchPoint(newHistoryScrollViewer);
                e.Handled = true;
            }
            catch (Exception)
            {
            }
           }

        private void newHistoryScrollViewer_TouchMove(object sender, TouchEventArgs e)
        {
            try
            {
                TouchPoint currentPoint = e.GetTouchPoint(newHistoryScrollViewer);
                double moveY = movePoints[e.TouchDevice.Id].Position.Y;
                double nowY = currentPoint.Position.Y;
                // The delta is the previous Y minus the current Y, so moving a finger up scrolls
                // the content down. For example, 300 to 280 gives 20, and an offset of 100 becomes
                // 120.
                double moveVertical = moveY - nowY;

                double nsum = (newHistoryScrollViewer.VerticalOffset) + moveVertical;

                // A total below zero is applied as zero, so the list reaches its top.
                newHistoryScrollViewer.ScrollToVerticalOffset(Math.Max(nsum, 0));
                // The next move is measured from this point, not from the press point, so each
                // step adds only its own distance.
                movePoints[e.TouchDevice.Id] = currentPoint;
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }

        private void newHistoryScrollViewer_TouchUp(object sender, TouchEventArgs e)
        {
            try
            {
                Point startPoint = startPoints[e.TouchDevice.Id].Position;
                Point endPoint = e.GetTouchPoint(newHistoryScrollViewer).Position;
                double moveX = Math.Abs(endPoint.X - startPoint.X);
                double moveY = Math.Abs(endPoint.Y - startPoint.Y);
                // A touch that moved less than 8 units on both axes counts as a tap. For example,
                // 5 right and 3 down is a tap, while 10 down is only a scroll. A tap is forwarded
                // as a synthesized left mouse press with the touch's source to
                // UserInfo_MouseLeftButtonDown.
                if (moveX < 8 && moveY < 8)
                {
                    MouseButtonEventArgs mouArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
                    mouArgs.RoutedEvent = MouseLeftButtonDownEvent;
                    mouArgs.Source = e.Source;
                    mainViewHandle.UserInfo_MouseLeftButtonDown(sender, mouArgs); 
                }
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }
    }
}
