/*
 * Runs a singleton photo-browsing control. Mouse double-clicks, touch double-taps and taps on the
 * preview icon each open a PhotoPreView window, loaded with the current path, index and name list
 * read from the PhotoPage singleton at that moment. The share button reads the current file,
 * refuses it with a dialog if it is over the size limit, and otherwise toggles isShowShare,
 * animates the share panel's width and starts a worker thread. That thread uploads a thumbnail, or
 * the raw bytes, over SOAP and stores the returned address on sharePicUserControl.pic.
 * ShareImageSource must fill memory and bytArray before that thread reads them, and the mouse and
 * touch handlers share one clickCount.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Com.Milefen.Common;
using Com.Milefen.Main;
using Main.VoiceAssistantShareService;
using System.Windows.Media.Animation;
using Main.ImplViewHandle;
using Main.UserControls;

namespace Main.View.Photos
{

    /// <summary>
    /// 图片漫游页面
    /// </summary>
    public partial class PhotoCartoon : UserControl
    {
        /// <summary>
        /// 2097152 is 2 × 1024 × 1024 bytes; ShareImageSource refuses only files strictly longer
        /// than this, so a file of exactly 2097152 bytes is still uploaded.
        /// </summary>
        private int Imagebyte = 2097152;//2M,多余上传报错
        #region 实例和构造

        /// <summary>
        /// Shared thumbnail helper, used only by GetShareImageSource on the worker thread.
        /// </summary>
        PhotoView photoView = PhotoView.GetInstance();

        /// <summary>
        /// 是否移动触摸图片
        /// </summary>
        public bool isMoveByTouchPhotos = true;

        /// <summary>
        /// 触摸开始点集合
        /// </summary>
        private Dictionary<int, TouchPoint> startPoints = new Dictionary<int, TouchPoint>();
        /// <summary>
        /// 触摸结束点集合
        /// </summary>
        private Dictionary<int, TouchPoint> endPoints = new Dictionary<int, TouchPoint>();

        /// <summary>
        /// 单例
        /// </summary>
        private static PhotoCartoon instance;

        /// <summary>
        /// 锁
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// 创建实例
        /// </summary>
        /// <returns>返回单例实现</returns>
        public static PhotoCartoon GetInstance()
        {
            // Double-checked locking: the outer test avoids taking the lock once the control
            // exists, and the inner test stops two threads that both saw null from each building a
            // control; the private constructor leaves GetInstance as the only way in.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new PhotoCartoon();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 私有构造方法
        /// </summary>
        private PhotoCartoon()
        {
            InitializeComponent();
        }

        #endregion

        #region 转换界面消除之前所有弹出框
        /// <summary>
        /// 消除弹出框
        /// </summary>
        public void RightAreaChange()
        {
            // Each tracked window is closed and its field set to null, so later handlers see no
            // window to close.
            if (clickPreView != null)
            {
                clickPreView.Close();
                clickPreView = null;
            }

            if (iconPreView != null)
            {
                iconPreView.Close();
                iconPreView = null;
            }
        }

        #endregion

        #region  边框MouseEnter,MouseLeave,MouseDown相关事件

        /// <summary>
        /// Set on every mouse press by ImagePhoto_MouseDown and cleared once a double-click has
        /// been handled.
        /// </summary>
        private object mySender;

        private MouseEventArgs myE;

        /// <summary>
        /// Presses counted inside the current timer window; both ImagePhoto_MouseDown and
        /// ImagePhoto_TouchDown increment it, and a timer tick or a detected double resets it to 0.
        /// </summary>
        private int clickCount;

        private PhotoPreView clickPreView;

        /// <summary>
        /// Stays 0 until the first double-click, and DoubleCkickShowPreview uses that to choose
        /// FirstClickShowPreview over ClickShowPreview.
        /// </summary>
        private int doubleClickImageCount;

        /// <summary>
        /// Counts calls to PreviewImage_MouseLeftButtonDown; 0 selects the first-click branch.
        /// </summary>
        private int previewClickCount;

        /// <summary>
        /// 图片缩略图计数
        /// </summary>
        private PhotoPreView iconPreView;

        /// <summary>
        /// 下次单击分享按钮是否展开分享面板（面板起初收起）
        /// </summary>
        public bool isShowShare = true;

        /// <summary>
        /// Filled by ShareImageSource on the UI thread and read by GetShareImageSource on the
        /// worker thread; a new share click replaces both this stream and bytArray.
        /// </summary>
        MemoryStream memory;

        byte[] bytArray;
        /// <summary>
        /// 读取当前图片并获取分享地址
        /// </summary>
        private void ShareImageSource()
        {
            PhotoPage photo = PhotoPage.GetInstance();
            string path = photo.path;
            // The whole file is copied into the stream and rewound to position 0, so
            // Image.FromStream on the worker thread reads from the first byte.
            memory = new MemoryStream();
            bytArray = File.ReadAllBytes(path);
            memory.Write(bytArray, 0, bytArray.Length);
            memory.Position = 0;
            // Example: a 3,000,000-byte file exceeds 2097152, so the panel is collapsed, the
            // dialog shown and isShowShare left true; the caller then runs the hide animation and
            // nothing is uploaded.
            if (bytArray.Length > Imagebyte)
            {
                sharePicUserControl.Width = 0;
                sharePicUserControl.Visibility = Visibility.Hidden;
                AlertMessageBox messageBox = new AlertMessageBox("提示框", "", "上传图片不可大于2M", null, "确定", null);
                messageBox.Owner = MainView.GetInstance();
                messageBox.btnYes.Click += (s2, ev2) =>
                {
                    messageBox.Close();
                };
                isShowShare = true;
                messageBox.ShowDialog();
            }
            else
            {
                // The flag is flipped before the caller reads it: starting from true, the first
                // click sets false and the caller shows the panel, and the second sets true and
                // the caller hides it.
                if (!isShowShare)
                {
                    isShowShare = true;
                }
                else
                {
                    isShowShare = false;
                }

                //调用方法，赋值到分享地址上；向分享发送
                Thread t = new Thread(GetShareImageSource);
                // The path goes in as the thread's object argument; the upload starts on every
                // click within the size limit, whether the panel is opening or closing.
                t.Start(path);
            }
        }

        /// <summary>
        /// 线程获取分享地址
        /// </summary>
        /// <param name="imagePath"></param>
        private void GetShareImageSource(Object imagePath)
        {
            byte[] b;
            // Decodes the stream that ShareImageSource prepared; when GetThumbnail returns null
            // the original file bytes are sent, otherwise the thumbnail is re-encoded as BMP.
            System.Drawing.Image imageFile = System.Drawing.Image.FromStream(memory);
            Bitmap thumBmp = photoView.GetThumbnail(imageFile, Const.ThumbDestWidth, Const.ThumbDestHeight);
            if (thumBmp == null)
            {
                b = bytArray;
            }
            else
            {
                b = BitmapToBytes(thumBmp);
            }
            // The extension is taken from the original path, e.g. "photo.jpg" gives ".jpg".
            string extension = System.IO.Path.GetExtension(imagePath.ToString());
            // The SOAP header carries the service user name and password, and the client uses the
            // "SharePictureSoap" endpoint configuration at the address in Const.SharePicUrl.
            MySoapHeader mysoapHeader = new MySoapHeader();
            mysoapHeader.UserName = "VoiceAssistant";
            mysoapHeader.Password = "SHARE_SERVICE_PASSWORD_PLACEHOLDER";
            SharePictureSoapClient client = new SharePictureSoapClient("SharePictureSoap", Const.SharePicUrl);
            // On any service error the message is logged and pic is set to an empty string, so the
            // value from an earlier share is not kept; pic is assigned from the worker thread.
            try
            {

                sharePicUserControl.pic = client.GetShareNetworkPath(mysoapHeader, b, extension);
            }
            catch (Exception e)
            {
                Log.Error("PhotoCartoon || GetShareImageSource " + e.Message);
                sharePicUserControl.pic = String.Empty;
            }

        }

        /// <summary>
        /// 将Bitmap对象转换成byte[]数组的函数
        /// </summary>
        /// <param name="bmp">System.Drawing.Bitmap类型的参数，欲转换的Bitmap对象</param>
        /// <returns>返回转换后的byte[]数组</returns>
        public byte[] BitmapToBytes(Bitmap bmp)
        {

            //定义一个内存流数据缓冲区
            MemoryStream ms = new MemoryStream();

            //将Bitmap对象的信息保存到内存流中
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);

            //关闭当前流，并且释放所占用的系统资源
            ms.Close();

            //返回转换后的byte[]数组
            return ms.ToArray();

        }

        /// <summary>
        /// 开始分享动画
        /// </summary>
        /// <param name="shareUserControl"></param>
        /// <param name="isHidden"></param>
        private void StartShareAnimation(ShareUserControl shareUserControl, bool isHidden)
        {
            // The width runs between 0 (hidden) and 125 (shown); hiding also sets isShowShare back
            // to true so the next click opens the panel.
            const double show = 125;
            const double hide = 0;
            double fromValue = hide;  //移动初始值    
            double toValue = show;    //移动结束值 
            if (isHidden)  //隐藏
            {
                isShowShare = true;
                fromValue = show;
                toValue = hide;
            }

            //定义动画
            DoubleAnimation animation = new DoubleAnimation(fromValue, toValue, new Duration(TimeSpan.FromSeconds(1.5)), FillBehavior.HoldEnd);
            // With HoldEnd the final width stays in force after 1.5 s and takes precedence over
            // later local Width assignments until another animation on the property replaces it.
            shareUserControl.BeginAnimation(Canvas.WidthProperty, animation);
        }

        /// <summary>
        /// 点击展示预览
        /// </summary>
        /// <param name="photoPage"></param>
        private void ClickShowPreview(PhotoPage photoPage)
        {
            // Only the window held in clickPreView is closed here; windows opened by the touch
            // handlers are not tracked.
            if (clickPreView != null)
            {
                // The earlier window is closed before the field is overwritten, so at most one
                // tracked click preview stays open.
                clickPreView.Close();
            }
            //开启图片预览界面
            clickPreView = new PhotoPreView();
            clickPreView.PhotoPreViewLoad(photoPage.path, photoPage.index, photoPage.totalPhotoNames);
            clickPreView.Show();
        }

        /// <summary>
        /// 第一次点击展示预览
        /// </summary>
        /// <param name="e"></param>
        private void FirstClickShowPreview(MouseEventArgs e, PhotoPage photoPage)
        {
            // Mouse events that WPF promotes from stylus or touch input carry a StylusDevice and
            // open nothing here; inside this branch Handled is therefore always set to true.
            if (e.StylusDevice == null)
            {
                //开启图片预览界面
                clickPreView = new PhotoPreView();
                clickPreView.PhotoPreViewLoad(photoPage.path, photoPage.index, photoPage.totalPhotoNames);
                clickPreView.Show();
                e.Handled = e.StylusDevice == null;
            }
        }

        /// <summary>
        /// 双击展示预览
        /// </summary>
        /// <param name="e"></param>
        private void DoubleCkickShowPreview(MouseEventArgs e)
        {
            PhotoPage photoPage = PhotoPage.GetInstance();
            // The icon preview is closed, but its field is not cleared, before the click preview
            // opens.
            if (iconPreView != null)
            {
                iconPreView.Close();
            }
            // The first double-click opens a preview without closing an earlier clickPreView, and
            // later double-clicks replace it.
            if (doubleClickImageCount == 0)
            {
                FirstClickShowPreview(e, photoPage);
            }
            else
            {
                ClickShowPreview(photoPage);
                // Handled is set only for plain mouse input, never for stylus-promoted events.
                e.Handled = e.StylusDevice == null;
            }
        }

        /// <summary>
        /// 鼠标点击单张图片放大预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImagePhoto_MouseDown(object sender, MouseEventArgs e)
        {
            mySender = sender;
            myE = e;
            // Touch input is handled by ImagePhoto_TouchDown, so promoted mouse events are ignored
            // here.
            if (e.StylusDevice == null)
            {
                //点击预览实现
                clickCount++;//添加一条记录
                // Each press arms a new 300 ms timer. Example: the first press sets clickCount to
                // 1 (odd, nothing happens); a second press within 300 ms makes it 2 (even), a
                // double-click. If the tick fires first, the count returns to 0 and the next press
                // counts as 1 again.
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
                timer.Tick += (s, e1) =>
                {
                    timer.IsEnabled = false;
                    clickCount = 0;
                };
                timer.IsEnabled = true;

                //双击  
                if (clickCount % 2 == 0)
                {
                    timer.IsEnabled = false;
                    clickCount = 0;
                    DoubleCkickShowPreview(e);
                    doubleClickImageCount++;
                    mySender = null;
                    myE = null;
                }
            }
        }

        /// <summary>
        /// 图片菜单栏MouseEnter事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImagePhotoMuneGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            // The image and the menu grid both show the menu on enter and hide it on leave, so
            // moving from the image onto the menu leaves it visible.
            imgPhotoMenuGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 图片菜单栏MouseLeave事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImagePhotoMuneGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            imgPhotoMenuGrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 图片漫游左侧图片部分MouseEnter事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImagePhoto_MouseEnter(object sender, MouseEventArgs e)
        {
            imgPhotoMenuGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 图片漫游左侧图片部分MouseLeave事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImagePhoto_MouseLeave(object sender, MouseEventArgs e)
        {
            imgPhotoMenuGrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 第一次预览预览后恢复预览图片资源的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewImage_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            PhotoPage photoPage = PhotoPage.GetInstance();
            // The click preview is closed but its field keeps the closed window until
            // ClickShowPreview or RightAreaChange replaces or clears it.
            if (clickPreView != null)
            {
                clickPreView.Close();
            }
            // A stylus first click opens nothing but still increments previewClickCount, so the next
            // click takes the branch that closes and reopens.
            if (previewClickCount == 0)
            {
                if (e.StylusDevice == null)
                {
                    //开启图片预览界面
                    iconPreView = new PhotoPreView();
                    iconPreView.PhotoPreViewLoad(photoPage.path, photoPage.index, photoPage.totalPhotoNames);
                    iconPreView.Show();
                }

            }
            else
            {
                if (iconPreView != null)
                {
                    iconPreView.Close();
                }
                //开启图片预览界面
                iconPreView = new PhotoPreView();
                iconPreView.PhotoPreViewLoad(photoPage.path, photoPage.index, photoPage.totalPhotoNames);
                iconPreView.Show();
            }
            e.Handled = e.StylusDevice == null;
            // The counter grows on every call, including stylus clicks, so only the very first
            // call can take the first-click branch.
            previewClickCount++;
        }

        /// <summary>
        /// 分享图片框左部预览单击事件
        /// </summary>
        public void ShareImage_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // FindName returns the same named element that the generated field sharePicUserControl
            // refers to. The control is made visible before ShareImageSource toggles isShowShare,
            // and the branch below reads the toggled value.
            ShareUserControl shareUserControl = (ShareUserControl)this.FindName("sharePicUserControl");
            sharePicUserControl.Visibility = Visibility.Visible;
            ShareImageSource();

            if (isShowShare)
            {
                StartShareAnimation(shareUserControl, true);
            }
            else
            {
                shareUserControl.Visibility = Visibility.Visible;
                StartShareAnimation(shareUserControl, false);
            }

        }

        /// <summary>
        /// 右边窗体右键事件
        /// </summary>
        public void Edit_MouseRightClick(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region 触屏事件

        /// <summary>
        /// 图片漫游左侧图片部分TouchDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImagePhoto_TouchDown(object sender, TouchEventArgs e)
        {
            // Shares clickCount with the mouse handler but uses a 600 ms window; each double tap
            // opens a new, untracked preview that Activate brings to the front.
            clickCount++;//添加一条记录
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 600);
            timer.Tick += (s, e1) =>
            {
                timer.IsEnabled = false;
                clickCount = 0;
            };
            timer.IsEnabled = true;
            if (clickCount % 2 == 0)
            {
                timer.IsEnabled = false;
                clickCount = 0;
                PhotoPage photoPage = PhotoPage.GetInstance();
                //开启图片预览界面
                PhotoPreView photoPre = new PhotoPreView();
                photoPre.PhotoPreViewLoad(photoPage.path, photoPage.index, photoPage.totalPhotoNames);
                photoPre.Show();
                photoPre.Activate();
            }
            // Marking every TouchDown handled stops WPF from promoting it to mouse events, so
            // ImagePhoto_MouseDown is not also triggered.
            e.Handled = true;
        }

        /// <summary>
        /// 触屏事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewImage_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                isMoveByTouchPhotos = false;

                // Each touch's start position is stored relative to PreviewImage under its device
                // id, replacing any earlier entry for that id; any exception is swallowed.
                startPoints[e.TouchDevice.Id] = e.GetTouchPoint(PreviewImage);
                e.Handled = true;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 触屏事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewImage_TouchUp(object sender, TouchEventArgs e)
        {
            try
            {
                // Only a touch that went down on the preview icon is handled (the system assigns
                // touch device ids freely); others reach e.Handled without opening a preview.
                if (startPoints.ContainsKey(e.TouchDevice.Id))  //只响应在预览图标上按下的触点
                {
                    endPoints[e.TouchDevice.Id] = e.GetTouchPoint(PreviewImage);
                    System.Windows.Point startPoint = startPoints[e.TouchDevice.Id].Position;
                    System.Windows.Point endPoint = endPoints[e.TouchDevice.Id].Position;
                    double moveX = endPoint.X - startPoint.X;
                    double moveXAbsolute = Math.Abs(moveX);
                    // Only horizontal travel is measured. Example: start X 40, end X 41.5 gives
                    // 1.5 < 2 and opens a preview; end X 43 gives 3 and is treated as a swipe.
                    if (moveXAbsolute < 2)  //防止滑动误点击
                    {
                        PhotoPage photoPage = PhotoPage.GetInstance();
                        //开启图片预览界面
                        PhotoPreView photoPre = new PhotoPreView();
                        photoPre.PhotoPreViewLoad(photoPage.path, photoPage.index, photoPage.totalPhotoNames);
                        photoPre.Show();
                        photoPre.Activate();
                    }
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // Failures are logged, and Handled is then left unset for that event.
                Log.Error("PhotoCartoon || PreviewImage_TouchUp " + ex.Message);
            }
        }

        #endregion
    }
}
