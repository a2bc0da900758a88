/*
 * Runs the chat panel as a lazily created singleton window that embeds the weibo, photo, cartoon,
 * video and playlist singleton pages, and passes its moves, maximise, hide and close actions to
 * the MainViewHandle singleton. A press flag is set only while the user drags, so LocationChanged
 * forwards user drags but not moves made from code. Closing is turned into hiding so the one
 * instance stays usable. After each layout pass, the newest dialog grids in chatContent have their
 * background rectangles resized to fit their measured text.
 */
using Com.Milefen.Common;
using Com.Milefen.Main;
using Main.ImplViewHandle;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace Main.View.Chat
{
    /// <summary>
    /// ChatPage.xaml 的交互逻辑
    /// </summary>
    public partial class ChatPage
    {
        private MainViewHandle mainViewHandle;

        #region 单例
        //单例模式
        private static ChatPage instance = null;
        private static readonly object _lock = new object();
        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the page exists, and the
        /// inner test stops two threads that both saw null from building two pages.
        /// </summary>
        public static ChatPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new ChatPage();
                    }
                }
            }
            return instance;
        }
        private ChatPage()
        {
            InitializeComponent();
            // 显示区域：微博、图片、视频页面由 MainViewHandle 和 PhotoView 在聊天面板中显示或隐藏
            weiboHost.Content = Main.View.Weibo.WeiBoPage.GetInstance();
            photoHost.Content = Main.View.Photos.PhotoPage.GetInstance();
            photoCartoonHost.Content = Main.View.Photos.PhotoCartoon.GetInstance();
            videoHost.Content = Main.View.Video.VideoPage.GetInstance();
            videoPlayListHost.Content = Main.View.Video.VideoPlayListPage.GetInstance();
            mainViewHandle = MainViewHandle.GetInstance();
            mainViewHandle.TopMostAllWindow();
        }
        #endregion


        #region 拖动窗体
        private bool isMyWindowPress;//窗体是否被按下
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //按下鼠标左键，切换“窗体是否被按下”标识值
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // DragMove blocks until the button is released, so the flag is true for exactly
                // the LocationChanged events the drag raises and is cleared once it returns.
                isMyWindowPress = true;
                this.DragMove();
                // DragMove 吃掉松开按键，窗体上的 MouseLeftButtonUp 不会到来
                isMyWindowPress = false;
            }
        }

        /// <summary>
        /// Moves made from code, such as the Top animation in ChatAnimation, leave the flag false
        /// and are not echoed back to the main view.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            //如果窗体被按下
            if (isMyWindowPress)
            {
                //转换成为mainView坐标
                this.mainViewHandle.ChangeViewLocation(Com.Milefen.Common.WindowType.VIEW_CHAT, this.Left, this.Top);
            }
        }
        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMyWindowPress = false;
            //校正位置
            this.mainViewHandle.CheckLocation();
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            isMyWindowPress = false;
            //校正位置
            this.mainViewHandle.CheckLocation();
            // The dialog scrollbar shows only while the pointer is over the window;
            // Window_MouseEnter turns it back to Auto.
            this.chatDialogScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }
        #endregion



        #region top关闭按钮
        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            this.chatDialogScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
        private void maxChat_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMyWindowPress = false;
            // Relies on the click source being the Image itself, whose current Source URI tells
            // which icon, and so which state, is shown.
            Image image = e.Source as Image;
            bool isMax = false;
            // The icon shown records the state. The restore icon means the chat is maximised, so
            // this click restores it and swaps back to the maximise icon. isMax true asks the
            // main view to maximise.
            if (image.Source.ToString().Contains("huanyuan.png"))
            {
                this.maxChat.ToolTip = "最大化";
                image.Source = new BitmapImage(new Uri(@"../../Skin/defaultSkin/Chat/MaxButton.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                this.maxChat.ToolTip = "向下还原";
                image.Source = new BitmapImage(new Uri(@"../../Skin/defaultSkin/Chat/huanyuan.png", UriKind.RelativeOrAbsolute));
                isMax = true;
            }
            this.mainViewHandle.maxorminChat(isMax);
        }

        private void closeChat_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainViewHandle.StopHiddenDialogTimer();
            // 关闭聊天面板即关闭其中的图片页（面板还原，缩略图清空）和微博框（听写不再写入它）
            PhotoView.GetInstance().ClosePhotoPage();
            Com.Milefen.Main.ImplViewHandle.EngineView.GetInstance().StopWeiBoSms();
            mainViewHandle.HideWindow(WindowType.VIEW_CHAT, WindowHideType.VIEW_CHAT_WINDOW);
            isMyWindowPress = false;
        }
        /// <summary>
        /// 打开聊天记录窗口
        /// </summary>
        private void historyChat_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMyWindowPress = false;
            e.Handled = true;
            Main.View.Histroy.HistoryWindow.GetInstance().ShowHistory();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            mainViewHandle.StopHiddenDialogTimer();
            PhotoView.GetInstance().ClosePhotoPage();
            mainViewHandle.HideWindow(WindowType.VIEW_CHAT, WindowHideType.VIEW_CHAT_WINDOW);
            isMyWindowPress = false;
            // Cancelling keeps the singleton alive, because a closed WPF window cannot be shown
            // again; the same hide steps as the close button run instead, except StopWeiBoSms.
            e.Cancel = true;
        }



        #endregion

        #region 大小变换动画
        /// <summary>
        /// 通过动画改变窗体的高度和位置
        /// </summary>
        /// <param name="fromHeight">起始高度</param>
        /// <param name="toHeight">目标高度</param>
        /// <param name="fromTop">起始顶部位置</param>
        /// <param name="toTop">目标顶部位置</param>
        private void ChatAnimation(double fromHeight, double toHeight, double fromTop, double toTop)
        {

            // Height and Top run together for 0.5 s, so the window resizes while its top edge
            // moves. For example, height 300 to 600 with top 400 to 100 keeps the bottom edge at
            // 700. With the default HoldEnd fill, the animated values keep overriding later direct
            // Height or Top assignments.
            DoubleAnimation animationShow = new DoubleAnimation();
            animationShow.From = fromHeight;
            animationShow.To = toHeight;
            animationShow.Duration = new Duration(TimeSpan.Parse("0:0:0.5"));
            DoubleAnimation animationShowTop = new DoubleAnimation();
            animationShowTop.From = fromTop;
            animationShowTop.To = toTop;
            animationShowTop.Duration = new Duration(TimeSpan.Parse("0:0:0.5"));
            this.BeginAnimation(ChatPage.HeightProperty, animationShow);
            this.BeginAnimation(ChatPage.TopProperty, animationShowTop);
        }
        #endregion


        #region 对话文本框自动变大
        /// <summary>
        /// Children are read from the end. With 5 children this resizes index 2 and, since 5 &gt;
        /// 3, also index 1.
        /// </summary>
        public void TextBlock_LayoutUpdated(object sender, EventArgs e)
        {
            //获取所有的子对象
            UIElementCollection gridCollection = this.chatContent.Children;
            //获取对象的个数
            int count = gridCollection.Count;
            // This index is read before the count check, so the handler needs at least three
            // children.
            Grid chatdialoggrid = gridCollection[count - 3] as Grid;
            if (count > 3)
            {
                Grid chatdialogthink = gridCollection[count - 4] as Grid;
                //思考和回答视图自动变化
                ChangeCanvas(chatdialogthink);
            }
            //思考和回答视图自动变化
            ChangeCanvas(chatdialoggrid);

        }
        //思考
        public void PCTextBlock_LayoutUpdated(object sender, EventArgs e)
        {
            //获取所有的子对象
            UIElementCollection gridCollection = this.chatContent.Children;
            //获取对象的个数
            int count = gridCollection.Count;
            // Always the newest child, index count - 1.
            Grid chatdialoggrid = gridCollection[count - 1] as Grid;
            //思考和回答视图自动变化
            ChangeCanvas(chatdialoggrid);
        }
        //问
        public void UserTextBlock_LayoutUpdated(object sender, EventArgs e)
        {
            //获取所有的子对象
            UIElementCollection gridCollection = this.chatContent.Children;
            //获取对象的个数
            int count = gridCollection.Count;
            // The second child from the end.
            Grid chatdialoggrid = gridCollection[count - 2] as Grid;
            //思考和回答视图自动变化
            ChangeCanvas(chatdialoggrid);
        }

        /// <summary>
        /// Each dialog grid must hold a Canvas first and a TextBlock second, with a Rectangle as
        /// the canvas's first child. A 200×40 text gives a 215×45 rectangle.
        /// </summary>
        private void ChangeCanvas(Grid grid)
        {
            Canvas canvas = grid.Children[0] as Canvas;
            TextBlock textBlock = grid.Children[1] as TextBlock;
            // Blank text leaves the rectangle at its previous size.
            if (String.IsNullOrWhiteSpace(textBlock.Text))
            {
                //不创建文本
                return;
            }
            Rectangle rectangle = canvas.Children[0] as Rectangle;
            rectangle.Width = textBlock.ActualWidth + 15;
            rectangle.Height = textBlock.ActualHeight + 5;

        }
        #endregion

    }
}
