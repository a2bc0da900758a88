/*
 * A WPF window that shows one picture at a time from a list of file paths, with next and previous
 * buttons, a three-second slideshow, 90-degree rotation and background preloading of the pictures
 * ahead into a concurrent dictionary. PhotoPreViewLoad has to supply the list before the window
 * loads. Window_Loaded then hands the first path to photoView, whose result arrives through
 * CallBack and is rendered by ShowImagePreView. Navigating shows a cached picture when one exists.
 * Otherwise it shows a thumbnail or small version at once, and a one-shot 300 ms timer loads the
 * full picture. The width and height fields are filled by GetImageInfo and steer the decode size
 * in GetImageSource and GetGifImageSource, so GetImageInfo must run for a path before it is
 * decoded.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Com.Milefen.Common;
using Main.ImplViewHandle;
using Main.View.Photos;
using System;
using System.ComponentModel;
using System.Threading;
using System.Timers;
namespace Main
{
    public partial class PhotoPreView : Window
    {
        private List<string> photoPaths;
        private DispatcherTimer timer;
        /// <summary>
        /// Index into photoPaths of the picture on screen; Next, Up and the slideshow wrap it
        /// around at both ends.
        /// </summary>
        private int current;
        private string photoPath;
        private bool isGifImage;
        private Thread thread;
        private BackgroundWorker backWorker;
        private bool isHave = false;
        /// <summary>
        /// Size of the last picture read by GetImageInfo, in pixels or device-independent units as
        /// chosen there.
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// One-shot timer that loads the full picture after the placeholder; a new one is created
        /// for each out-of-cache navigation.
        /// </summary>
        private System.Timers.Timer hiddenColckTimer;
        /// <summary>
        /// When true, ShowImagePreView neither clears the cache nor starts a new preload batch.
        /// </summary>
        private bool isClickPrePhoto;
        /// <summary>
        /// Accumulated rotation in degrees, kept within -270..270 by the modulo and reset to 0
        /// whenever a new picture is shown.
        /// </summary>
        private double m_Angle;
        private double screenHeight = SystemParameters.PrimaryScreenHeight;
        private double screenWidth = SystemParameters.PrimaryScreenWidth;
        /// <summary>
        /// Only the first load reads the picture size inside BingImage; later paths have it read
        /// beforehand by ShowDimImage or ShowImage.
        /// </summary>
        private bool isFirstPreview=true;
        private PhotoCartoon photo = PhotoCartoon.GetInstance();
        /// <summary>
        /// Set to index + count by each preload batch; reaching index nextCacheIndex - 1 in
        /// ShowImageInCache starts the next batch.
        /// </summary>
        private int nextCacheIndex = 0;

        // 预加载线程（可能同时有几个）写入，界面线程读取、移除和清空，所以用线程安全的字典
        private ConcurrentDictionary<string, BitmapImage> images=new ConcurrentDictionary<string,BitmapImage>();
        private PhotoView photoView = PhotoView.GetInstance();//Main.ImplViewHandle.PhotoView
        private MemoryStream memory;
        /// <summary>
        /// Byte-size bounds for preloading: only files strictly between 300 KB and 6 MB are cached.
        /// </summary>
        private int ImageMaxLength = 6 * 1024 * 1024;
        private int ImageMinLength = 300 * 1024 ;

        public PhotoPreView()
        {
            InitializeComponent();
            // Created stopped; it only runs while the slideshow is on, and each tick advances one
            // picture.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(3);
            timer.Tick += timer_Tick;
        }

        //播放下一张
        private void Next_Click(object sender, RoutedEventArgs e)
        {             
            ImageLodingGIF.Visibility = Visibility.Visible;
            isClickPrePhoto = false;
            // On the last index, or past it, the index wraps to -1 so the increment lands on 0.
            // With 10 photos, current 9 becomes 0, and a batch preloads indexes 0 to 5.
            if (current > photoPaths.Count-2)
            {
                images.Clear();
                current = -1;
                SatrtSaveImage(current + 1, 5);
            }
            current++;
            // The cached entry is used only when it exists and its Width is not 1; otherwise the
            // placeholder-then-load path runs.
            if (images.Keys.Contains(photoPaths[current])&& images[photoPaths[current]].Width!=1)
            {
                ShowImageInCache();
            }
            else
            {
                ShowImageOutCache();
            }
        }
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, so the work is queued on
        /// Const.Patcher, and it loads whichever index is current when it fires.
        /// </summary>
        private void HiddenColock(object source, ElapsedEventArgs e)
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                ClearImageSource();
                ShowImagePreView(BingImage(photoPaths[current]));
            }));
        }
        //播放上一张
        private void Up_Click(object sender, RoutedEventArgs e)
        {
            // From index 0 the index goes to Count and the decrement lands on the last picture.
            if (current <= 0)
            {
                current = photoPaths.Count;
            }
            current--;
            // Preloading reads ahead, so stepping backwards skips the preload restart in
            // ShowImagePreView.
            isClickPrePhoto = true;
            ShowImageOutCache();       
        }

        private void autoPlayImg_Click(object sender, RoutedEventArgs e)
        {
            isClickPrePhoto = false;
            // Stopping the slideshow restarts preloading from the current picture, because each
            // slideshow tick clears the cache. The buttons are hidden while it plays.
            if (timer.IsEnabled)
            {
                SatrtSaveImage(current, 5);
                timer.Stop();
                autoPlayImg.Content = "自动预览";
                IsShowButton(Visibility.Visible);
            }
            else
            {
                timer.Start();
                autoPlayImg.Content = "暂停预览";
                IsShowButton(Visibility.Collapsed);
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Same wrap-around as Next_Click, but ShowImage loads synchronously on the UI thread
            // and bypasses both the cache and the placeholder step.
            if (current > photoPaths.Count-2)
            {
                current = -1;
            }
            current++;
            ShowImage(photoPaths[current]);
        }

        //左旋
        private void trunLeft_Click(object sender, RoutedEventArgs e)
        {
            ImageTrunning(true);
        }

        //右旋
        private void trunRight_Click(object sender, RoutedEventArgs e)
        {
            ImageTrunning(false);
        }

        #region 反射
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ImageLodingGIF.Visibility = Visibility.Visible;
            Top = 9999f;
            WindowStyle = WindowStyle.ThreeDBorderWindow;
            WindowState = WindowState.Maximized;
            Rect rect = SystemParameters.WorkArea;
            this.Width = rect.Width;
            this.Height = rect.Height;
            this.MinHeight = 500;
            this.MinWidth = 600;
            timer.Stop();
            isClickPrePhoto = false;
            // The window registers itself with photoView before the first load starts, so that the
            // load's result can come back through CallBack.
            photoView.SetPhotoPreView(this);
            photoView.WorkedThread(photoPath,false);
        }
        #endregion

        #region 播放与关闭

        private void Window_Closed(object sender, EventArgs e)
        {
            images.Clear();
            // 第一张图片回调之前关闭时还没有启动过预加载线程
            backWorker?.Dispose();
            timer.Stop();
            // The tick handler is detached only by dropping the reference after stopping.
            timer = null;
            Close();
        }
        #endregion
        #region 显示图片集
        private void ShowImagePreView(BitmapSource imageSource)
        {  
            // isGifImage was set by LoadImageSource during the load and is reset here before
            // rendering.
            if (isGifImage)
            {
                ImageLodingGIF.Visibility = Visibility.Visible;
                isGifImage = false;
                GetGifImage(imageSource);
            }
            else
            {
                GetCommonImage(imageSource);
            }
            // Forward navigation restarts preloading at current, covering indexes current to
            // current + 5.
            if (!isClickPrePhoto)
            {
                images.Clear();
                SatrtSaveImage(current, 5);
            }
            ImageLodingGIF.Visibility = Visibility.Collapsed;
            isFirstPreview = false;
            // The one-shot timer has done its work once a picture is rendered; releasing it lets
            // the next navigation create a fresh one.
            if (hiddenColckTimer!=null)
            {
                hiddenColckTimer.Stop();
                hiddenColckTimer = null;
            }
        }

        #endregion
        #region Image操作
        private void ImageTrunning(bool isLeft)
        {
            // The file is opened again only to get its size in device-independent units for the
            // rotation centre.
            BitmapImage bitmap = new BitmapImage(new Uri(photoPaths[current]));
            double width = bitmap.Width;
            double height = bitmap.Height;
            // Left adds 90 and right subtracts 90. Four left clicks give 90, 180, 270 and then 360
            // % 360 = 0; one right click from 0 gives -90.
            if (isLeft)
            {
                m_Angle += 90;
            }
            else
            {
                m_Angle -= 90;
            }
            m_Angle %= 360;
            // Both image controls are rotated, so whichever of them is visible turns.
            centerImag.LayoutTransform = new RotateTransform(m_Angle, width / 2, height / 2);
            ImageGIF.LayoutTransform = new RotateTransform(m_Angle, width / 2, height / 2);
        }
        //显示或隐藏按钮
        private void IsShowButton(Visibility visibility)
        {
            Next.Visibility = visibility;
            Up.Visibility = visibility;
            trunLeft.Visibility = visibility;
            trunRight.Visibility = visibility;
        }
        #endregion

        #region 显示图片
        private void ShowImageOutCache()
        {
            ClearImageSource();
            // Leaving the cached path drops every preloaded picture; the next forward display
            // refills it through ShowImagePreView.
            images.Clear();
            ShowDimImageUseClock();
        }

        private void ClearImageSource()
        {
            ImageGIF.Source = null;
            centerImag.Source = null;
            dimImage.Source = null;
            dimGifImage.Source = null;
            ImageGIF.Visibility = System.Windows.Visibility.Collapsed;
            centerImag.Visibility = System.Windows.Visibility.Collapsed;
            dimGifImage.Visibility = System.Windows.Visibility.Collapsed;
            dimImage.Visibility = Visibility.Collapsed;
        }

        private void ShowDimImageUseClock()
        {
            // A pending timer from a quick earlier click is stopped so that only one full load
            // follows the latest navigation.
            if (hiddenColckTimer!=null)
            {
                hiddenColckTimer.Stop();
                hiddenColckTimer = null;

            }
            hiddenColckTimer = new System.Timers.Timer();
            hiddenColckTimer.Interval = 300;
            hiddenColckTimer.Elapsed += new ElapsedEventHandler(HiddenColock);
            hiddenColckTimer.AutoReset = false;
            // The placeholder is drawn synchronously before the timer starts, and HiddenColock
            // replaces it 300 ms later.
            ShowDimImage(photoPaths[current]);//停顿300毫秒后显示真正的图片
            hiddenColckTimer.Enabled = true;
            hiddenColckTimer.Start();
        }

        private void ShowImageInCache()
        {
            if (hiddenColckTimer != null)
            {
                hiddenColckTimer.Enabled = false;
                hiddenColckTimer.Stop();
                hiddenColckTimer = null;
            }
            ClearImageSource();
            // Pictures shorter than the screen are never scaled up (DownOnly), while taller ones
            // may stretch either way to fit.
            centerImag.StretchDirection = StretchDirection.Both;
            centerImag.Source = images[photoPaths[current]];
            if (images[photoPaths[current]].PixelHeight<screenHeight)
            {
                centerImag.StretchDirection = StretchDirection.DownOnly;
            }
            ShowCommonImage();
            // A batch from 0 with count 5 sets nextCacheIndex to 5, so showing index 4 starts the
            // next batch at 4 to 9.
            if (current==nextCacheIndex-1)
            {
                SatrtSaveImage(current, 5);
            }
            // The shown picture leaves the cache, so returning to it goes through the out-of-cache
            // path.
            images.TryRemove(photoPaths[current], out _);
        }
        private void ShowCommonImage()
        {
            dimImage.Visibility = Visibility.Collapsed;
            dimGifImage.Visibility = System.Windows.Visibility.Collapsed;
            centerImag.Visibility = Visibility.Visible;
            ImageGIF.Visibility = System.Windows.Visibility.Collapsed;
            ImageLodingGIF.Visibility = Visibility.Collapsed;
            centerImag.LayoutTransform = new RotateTransform(0, centerImag.Width / 2, centerImag.Height / 2);
            // 显示复位为不旋转，再旋转时从0度算起
            m_Angle = 0;
        }

        private void SatrtSaveImage(int index,int count)
        {
            // Earlier workers are not cancelled and may still be filling the dictionary; the field
            // only keeps the latest one for disposal on close.
            backWorker = new BackgroundWorker();
            backWorker.DoWork += (s, e) =>
            {
               CacheImageList(index,count);
            };
            backWorker.RunWorkerAsync();
        }
        
        private void ShowDimImage(string path)
        {
            ImageLodingGIF.Visibility = Visibility.Visible;
            ClearImageSource();
            // A null frame means the file could not be read or decoded, and the broken-picture
            // image is shown instead.
            BitmapFrame origin = GetImageInfo(path);
            if (origin == null)
            {
                ShowBrokenImage();
            }
            else if (origin.PixelHeight < screenHeight)
            {
                // A picture shorter than the screen is cheap enough to show at once in full
                // instead of as a thumbnail.
                ShowImageLessScreenHeight(path);                
            }
            else
            {
                // For tall pictures the shell thumbnail is stretched as a placeholder until
                // HiddenColock loads the real picture.
                dimImage.Source = SystemThumbnail.GetLocalFileThumbnail(path);
                dimImage.StretchDirection = StretchDirection.Both;
                dimImage.Visibility = Visibility.Visible;
            }
        }

        private void ShowBrokenImage()
        {
            ClearImageSource();
            dimGifImage.Visibility = Visibility.Visible;
            dimGifImage.StretchDirection = StretchDirection.DownOnly;
            // The URI is relative, so it resolves against the application's base location.
            dimGifImage.Source = new BitmapImage(new Uri("../../Images/Photo/unusual.png", UriKind.Relative));
        }
        private void ShowImageLessScreenHeight(string path)
        {            
            dimImage.Visibility = Visibility.Collapsed;
            dimImage.Source = null;
            dimGifImage.Visibility = Visibility.Visible;
            // Uses the width and height just set by GetImageInfo in ShowDimImage. Because the
            // height is below the screen height, no decode scaling applies.
            BitmapSource source = GetImageSource(path);
            string ImageExtension = Path.GetExtension(path);
            // For animated files the loading indicator stays visible until the full load replaces
            // this picture.
            if (!ImageExtension.ToLower().Contains(Const.GifExtension))
            {
                ImageLodingGIF.Visibility = System.Windows.Visibility.Collapsed;
            }
            dimGifImage.Source = source;            
        }

       #endregion

        #region  缓存

        #region 计时器
        public void StopTimer()
        {
            timer.Stop();
        }
        #endregion

        #region 缓存Image
        public void PhotoPreViewLoad(string path,int index,List<string> photos)
        {
            // Must be called before the window is shown; index is the position of path within
            // photos.
            current = index;
            photoPath = path;
            photoPaths = photos;
        }

        private void CacheImageList(int index, int count)
        {
            try
            {
                // The loop bound is inclusive, so index 3 with count 5 reads indexes 3 to 8. If
                // the batch runs past the list end, indexing throws and the catch ends the batch:
                // with 10 photos and index 7, only 7 to 9 are read.
                nextCacheIndex = index + count;
                for (int i = index; i < index + count+1; i++)
                {
                    // The whole file is read only to learn its byte length for the size filter
                    // below.
                    byte[] bytes = photoView.GetImageByMemoryStream(photoPaths[i]);
                    string ImageExtension = Path.GetExtension(photoPaths[i]);
                    // Only files larger than 300 KB and smaller than 6 MB without the animated
                    // extension are cached. A 200 KB or 7 MB file is always loaded on demand.
                    // ContainsKey skips a picture another batch has already cached.
                    if (bytes.Length < ImageMaxLength&& bytes.Length > ImageMinLength
                        && !ImageExtension.ToLower().Contains(Const.GifExtension)
                        && !images.ContainsKey(photoPaths[i]))
                    {
                        CacheImage(i);
                    }
                }
            }
            catch
            {
                // Any failure, including one from reading a file, ends the whole batch and leaves
                // what was already cached.
                isHave = true;
            }
        }

        private void CacheImage(int index)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(photoPaths[index]);
            // OnLoad decodes the whole file during EndInit, so nothing is read later, and
            // IgnoreImageCache makes it read from disk instead of WPF's image cache.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            bitmap.EndInit();
            // 先冻结再放入字典，界面线程取到的总是可跨线程使用的图片
            bitmap.Freeze();
            // If another batch added the same path in the meantime, TryAdd keeps the existing
            // entry and this bitmap is dropped.
            images.TryAdd(photoPaths[index], bitmap);
        }
        #endregion

        #region 委托回调
        public void CallBack(BitmapSource imageSource)
        {
            // The caller may be on any thread, so rendering is queued on the dispatcher held in
            // Const.Patcher.
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                ShowImagePreView(imageSource);
            }));
        }
        #endregion
        #region 图片
        private void GetCommonImage(BitmapSource imageSource)
        {
            // A null source means the load failed in BingImage, which returns null on any
            // exception.
            if (imageSource == null)
            {
               ShowBrokenImage();
               return;
            }
            ShowCenterImage(imageSource);
           ShowCommonImage();
         }

        private void GetGifImage(BitmapSource imageSource)
        {
            try
            {
                if (imageSource == null)
                {
                    ShowBrokenImage();
                }
                else
                {
                    centerImag.Visibility = Visibility.Visible;
                    ImageGIF.Visibility = System.Windows.Visibility.Visible;
                    ImageLodingGIF.Visibility = System.Windows.Visibility.Visible;
                    WpfAnimatedGif.ImageBehavior.SetAnimatedSource(ImageGIF, imageSource);
                    ShowGifImage();
                }
            }
            catch
            {
                // If the animation setup throws, the picture is shown as a still image in
                // centerImag instead.
                ShowCenterImage(imageSource);
            }
        }
        private void ShowCenterImage(BitmapSource imageSource)
        {
            ImageGIF.Visibility = Visibility.Collapsed;
            centerImag.StretchDirection = StretchDirection.Both;
            centerImag.Source = imageSource;
            // With a 1080-pixel screen, an 800-pixel-tall picture gets DownOnly and is shown no
            // larger than its natural size.
            if (imageSource.PixelHeight < screenHeight)
            {
                centerImag.StretchDirection = StretchDirection.DownOnly;
            }
            centerImag.Visibility = Visibility.Visible;
            centerImag.LayoutTransform = new RotateTransform(0, centerImag.Width / 2, centerImag.Height / 2);            
            m_Angle = 0;
        }

        private void ShowGifImage()
        {
            ImageLodingGIF.Visibility = Visibility.Collapsed;
            centerImag.Visibility = Visibility.Collapsed;
            ImageGIF.Visibility = System.Windows.Visibility.Visible;
            ImageGIF.LayoutTransform = new RotateTransform(0, ImageGIF.Width / 2, ImageGIF.Height / 2);
            m_Angle = 0;
        }
        #endregion

        #endregion

        #region 图片大小处理

        public BitmapSource BingImage(string path)
        {
            try
            {
                string ImageExtension = System.IO.Path.GetExtension(path);
                if (isFirstPreview)
                {
                    // Fills width and height for the very first picture; the returned frame is not
                    // used.
                    GetImageInfo(path);
                }
                return LoadImageSource(path, ImageExtension);
            }
            catch
            {
                return null;
            }
        }
        private BitmapSource LoadImageSource(string path,string ImageExtension)
        {
            // The extension is matched by lowercase Contains, and a match sets isGifImage as a
            // side effect that the callers read and reset.
            if (ImageExtension.ToLower().Contains(Const.GifExtension))
            {
                isGifImage = true;
                return GetGifImageSource(path);
            }
            else
            {
                return GetImageSource(path);
            }
        }

        private BitmapSource GetGifImageSource(string path)
        {
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            // Unlike GetImageSource, a tall animated picture is decoded at the full width and
            // height from GetImageInfo rather than reduced to screen height.
            if (height > screenHeight)
            {
                bi.DecodePixelHeight = height;
                bi.DecodePixelWidth = width;
            }
            bi.UriSource = new Uri(path);
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.EndInit();
            bi.Freeze();
            return bi;
        }
        private BitmapSource GetImageSource(string path)
        {            
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            // A 4000 x 3000 picture on a 1080-pixel screen decodes to a height of 1080 and a width
            // of 4000 / 3000 * 1080 = 1440, keeping the aspect ratio.
            if (height > screenHeight)
            {
                bi.DecodePixelHeight = Convert.ToInt32(screenHeight);
                double width_change = (width / (double)height) * screenHeight;
                bi.DecodePixelWidth = (int)width_change;       
            }
            bi.UriSource = new Uri(path);
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.EndInit();
            bi.Freeze();
            // The decoded bitmap is passed on at its decoded pixel size.
            return photoView.CreateResizedImage(bi, bi.PixelWidth, bi.PixelHeight);
        }

        private BitmapFrame GetImageInfo(string path)
        {
            try
            {
                memory = photoView.GetImageUseStream(path);
                // DelayCreation with no caching reads the frame's header for size and DPI without
                // decoding the pixels.
                BitmapDecoder decoder = BitmapDecoder.Create(memory, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                BitmapFrame bitmapFrame = decoder.Frames.FirstOrDefault();
                // The pixel size is used when the DPI is 1 x 1 or when the pixel size is below the
                // device-independent size (DPI under 96). Otherwise the device-independent size is
                // used: a 3000-pixel-wide frame at 300 DPI gives 3000 * 96 / 300 = 960.
                if (bitmapFrame.DpiX == 1 && bitmapFrame.DpiY == 1 || (bitmapFrame.PixelWidth < bitmapFrame.Width || bitmapFrame.PixelHeight < bitmapFrame.Height))
                {
                    width = bitmapFrame.PixelWidth;
                    height = bitmapFrame.PixelHeight;
                }
                else
                {
                    width = Convert.ToInt32(bitmapFrame.Width);
                    height = Convert.ToInt32(bitmapFrame.Height);

                }
                bitmapFrame.Freeze();
                memory.Close();
                memory.Dispose();
                return bitmapFrame;
            }
            catch
            {
                // The callers treat null as an unreadable picture; width and height keep their
                // previous values here.
                return null;
            }
            
        }
        #endregion

        #region 播放图片
        private void ShowImage(string path)
        {
            try
            {
                try
                {
                    // Each slideshow step drops the preloaded pictures, since the slideshow never
                    // reads the cache.
                    images.Clear();
                    GetImageInfo(path);
                    BitmapSource imageSource = BingImage(path);
                    if (isGifImage)
                    {
                        isGifImage = false;
                        GetGifImage(imageSource);
                    }
                    else
                    {
                        GetCommonImage(imageSource);
                    }
                }
                catch
                {
                    ShowBrokenImage();
                    // The broken-picture image appears in dimGifImage, while this resets the
                    // rotation left on centerImag.
                    centerImag.LayoutTransform = new RotateTransform(0, centerImag.Width / 2, centerImag.Height / 2);
                }
            }
            finally
            {
                // Runs on success and failure alike, so the loading indicator never stays up and
                // the next rotation starts from 0.
                ImageLodingGIF.Visibility = System.Windows.Visibility.Collapsed;
                m_Angle = 0;
            }
        }
        #endregion
    }
}
