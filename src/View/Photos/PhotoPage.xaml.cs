/*
 * Shows a paged grid of picture thumbnails, twelve per page, next to a large preview of one
 * picture held by the PhotoCartoon singleton. FirstShowPhotos stores the full path list and resets
 * the pager to page 1. BindData, also run from the pager's PageChanged event, moves the old page's
 * items into a second list box to slide them out, fills Lbx_Pictures with the new page's slice and
 * slides or fades it in. A single left-click or tap selection asks photoView.WorkedThread to load
 * the picture, and CallBack shows the result through Const.Patcher. Deletion, arrow keys and touch
 * swipes all end in re-binding a page, coordinated through shared one-shot flags that one method
 * sets and another reads and clears.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Com.Milefen.Common;
using Main.ImplViewHandle;
using Com.Milefen.Main;
using Microsoft.VisualBasic.FileIO;

namespace Main.View.Photos
{
    /// <summary>
    /// 无线上传下载 -->  图片展示页面
    /// </summary>
    public partial class PhotoPage : UserControl
    {
        private PhotoView photoView = PhotoView.GetInstance();
        /// <summary>
        /// Thumbnails per page. The key handler hard-codes 11 as the last slot and 2/5/8 and 3/6/9
        /// as row edges, so those numbers move with this one.
        /// </summary>
        private int pageSize = 12;
        private static readonly string TAG = "PhotoPage";
        /// <summary>
        /// Every picture path across all pages, kept by reference, so removals in DelPics also
        /// reach the list the caller passed in.
        /// </summary>
        public List<string> totalPhotoNames;
        /// <summary>
        /// The current page's slice of totalPhotoNames, rebuilt by each BindData call.
        /// </summary>
        public List<string> disPlayPhotoNames;
        private PhotoCartoon photoCartoon = PhotoCartoon.GetInstance();
        /// <summary>
        /// When true, BindData fades the page in without sliding and RightSideSlide only clears the
        /// list; BindData resets it after use.
        /// </summary>
        public static bool isFirstShowPics = false;
        /// <summary>
        /// Set by FirstShowPhotos so BindData loads picture 0 into the preview; cleared there, or
        /// by IsShowRightImage, which then ignores that one selection change.
        /// </summary>
        private bool isFirstShowRightImage;
        /// <summary>
        /// Page number before the latest change; compared with the new page to choose the slide
        /// direction.
        /// </summary>
        private int beforePageIndex;
        /// <summary>
        /// Path and totalPhotoNames index of the picture in the preview.
        /// </summary>
        public string path;
        public int index;
        /// <summary>
        /// -1 means nothing pending; otherwise the totalPhotoNames index that the next BindData
        /// shows in the preview after a delete, then resets to -1.
        /// </summary>
        private int deleteImageIndex = -1;
        public string LastPath;
        /// <summary>
        /// totalPhotoNames index of the current page's first item, e.g. page 3 gives (3 - 1) * 12 =
        /// 24; added to SelectedIndex to get an absolute index.
        /// </summary>
        private int pageChangedIndex;
        /// <summary>
        /// True only while BindData repaints the preview after a delete; IsShowRightImage clears it
        /// and skips that selection.
        /// </summary>
        private bool deleteImage;
        /// <summary>
        /// Whether the last mouse press in the grid was the left button; other buttons select
        /// without changing the preview.
        /// </summary>
        private bool isLeftMouserDown = true;
        /// <summary>
        /// Target box for preview decoding and resizing in SetImageStandard and SetImageSize.
        /// </summary>
        private int imageWidth = 425;
        private int imageHeight = 300;
        /// <summary>
        /// GetGifImage compares this with the decimal text of a file's first two bytes joined
        /// together.
        /// </summary>
        private string gifSignature = "7173";
        /// <summary>
        /// Arguments of the last selection change, kept when IsShowRightImage refused it, so a tap
        /// ending in stkPanel_Photo_TouchUp can replay the handler.
        /// </summary>
        private object mySender;
        private SelectionChangedEventArgs myE;
        /// <summary>
        /// False while a finger is down on the panel, which makes IsShowRightImage defer selection
        /// changes until the touch ends.
        /// </summary>
        public bool isMoveByTouchPhotos = true;
        /// <summary>
        /// Touch positions keyed by TouchDevice.Id, used to measure horizontal swipe distance.
        /// </summary>
        private Dictionary<int, TouchPoint> startPoints = new Dictionary<int, TouchPoint>();
        private Dictionary<int, TouchPoint> endPoints = new Dictionary<int, TouchPoint>();
        /// <summary>
        /// Ids in touch-down order; only the release of the first one is handled.
        /// </summary>
        private List<int> touchDeviceIds = new List<int>();
        /// <summary>
        /// Absolute index selected with a non-left mouse button; DeleteSingleImage checks it
        /// against the last index.
        /// </summary>
        private int clickRightImageIndex;
        /// <summary>
        /// True when no preview load is in flight; selection starts WorkedThread only then, and
        /// each load completion sets it back.
        /// </summary>
        private bool isShowRight;
        /// <summary>
        /// Set by GetGifImage on a signature mismatch; LoadGifImage reads and clears it, showing
        /// the picture as a still.
        /// </summary>
        private bool isGifImageBorken;
        private bool isDeleteOne;
        private bool isDelTheLastPic;
        /// <summary>
        /// Set by the selection handler for GIF paths so CallBack routes the result to
        /// LoadGifImage, which clears it.
        /// </summary>
        private bool isGifImage;

        /// <summary>
        /// Double-checked locking gives one shared page, so paging and preview state persist
        /// between showings.
        /// </summary>
        private static object _lock = new object();
        private static PhotoPage instance;
        private PhotoPage()
        {
            InitializeComponent();
        }

        public static PhotoPage GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                        instance = new PhotoPage();
                }
            }
            return instance;
        }

        /// <summary>
        /// Queued on Const.Patcher, so it returns before the page is filled. Resets the pager to
        /// page 1, binds it, then selects the first thumbnail, which raises
        /// Lbx_Pictures_SelectionChanged.
        /// </summary>
        public void FirstShowPhotos(List<string> fileNamesList)
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                totalPhotoNames = fileNamesList;
                lbl_PhotoNumber.Content = totalPhotoNames.Count.ToString();
                if (totalPhotoNames.Count > 0)
                {
                    DataPager_Photo.TotalCount = fileNamesList.Count;
                }
                else
                {
                    DataPager_Photo.TotalCount = 0;
                }

                DataPager_Photo.PageIndex = 1;
                DataPager_Photo.txtPageIndex.Text = "1";
                DataPager_Photo.PageSize = pageSize;
                isFirstShowPics = true;
                isFirstShowRightImage = true;
                BindData(DataPager_Photo.PageIndex, pageSize);
                Lbx_Pictures.SelectedIndex = 0;
            }));
        }

        /// <summary>
        /// Fills the list for a 1-based page. Order matters: the old items slide out first, the
        /// post-delete preview is drawn, then the new slice is added and animated in.
        /// </summary>
        private void BindData(int currentPageIndex, int pageSize)
        {
            // A missing folder shows a tip and switches to the settings page without touching the
            // list.
            if (!System.IO.Directory.Exists(photoView.pictureFolderPath))
            {
                photoView.PlayTip("图片目录不存在", true);
                SetView.GetInstance().ShowSetPage();
                return;
            }

            // Must run before ShowPhotos, because it moves the current items out of Lbx_Pictures
            // into the sliding copy.
            RightSideSlide(currentPageIndex);

            disPlayPhotoNames = new List<string>();
            pageChangedIndex = (currentPageIndex - 1) * pageSize;

            // 没有图片时右侧不显示大图
            if (isFirstShowRightImage && totalPhotoNames.Count > 0)
            {
                FirstLoadRightAreaImage();
            }
            // After a delete, redraws the preview from deleteImageIndex, choosing the GIF or still
            // path by extension, then clears the one-shot state.
            if (deleteImageIndex != -1)
            {
                deleteImage = true;
                path = totalPhotoNames[deleteImageIndex];
                index = deleteImageIndex;
                var type = Path.GetExtension(path);
                if (type.ToLower().Contains(Const.GifExtension))
                {
                    LoadGifImage(GetGifImage(totalPhotoNames[deleteImageIndex]));
                }
                else
                {
                    ShowDeleteCommonImage();
                }

                photoCartoon.RightAreaChange();
                deleteImage = false;
                deleteImageIndex = -1;
            }
            if (totalPhotoNames == null || totalPhotoNames.Count <= 0)
            {
                return;
            }
            // Example: 26 pictures on page 3 gives i from 24 while below 36 and 26, so two items
            // are added.
            for (int i = (currentPageIndex - 1) * pageSize; i < currentPageIndex * pageSize && i < DataPager_Photo.TotalCount; ++i)
            {
                disPlayPhotoNames.Add(totalPhotoNames[i]);
            }

            ShowPhotos(disPlayPhotoNames);

            // First showing: -999 turns off the slide, so the page only fades in over 0.8 s. Later
            // pages slide in from 455 px right when moving forward, from the left when moving
            // back.
            if (isFirstShowPics)
            {
                StartPicSlideAnimation(dockPanel_Photo, -999, 0, 0.8, 0, 1);
                isFirstShowPics = false;
            }
            else
            {
                if (currentPageIndex > beforePageIndex)
                {
                    StartPicSlideAnimation(dockPanel_Photo, 455, 0, 1, 0, 1);
                }
                else
                {
                    StartPicSlideAnimation(dockPanel_Photo, -455, 0, 1, 0, 1);
                }
            }
        }

        /// <summary>
        /// Loads path as a still preview after a delete; BindData has already set path and index
        /// from deleteImageIndex.
        /// </summary>
        private void ShowDeleteCommonImage()
        {
            if (isDeleteOne)
            {
                LoadCommonImage(path);
            }
            else
            {
                if (deleteImageIndex > index)
                {
                    path = totalPhotoNames[index];
                    LoadCommonImage(path);
                }
                else
                {
                    LoadCommonImage(path);
                }
            }

        }

        /// <summary>
        /// Previews the first picture, fading it in over 2 s with no horizontal movement (from and
        /// to are both 0), and clears isFirstShowRightImage.
        /// </summary>
        private void FirstLoadRightAreaImage()
        {
            photoCartoon.ImageLodingGIF.Visibility = System.Windows.Visibility.Hidden;
            index = 0;
            path = totalPhotoNames[index];
            string type = Path.GetExtension(path);
            if (type.ToLower().Contains(Const.GifExtension))
            {
                LoadGifImage(GetGifImage(path));
                StartHelpAnimation(photoCartoon.ImageGIF, 0, 0, 2, 0, 1);
            }
            else
            {
                LoadCommonImage(path);
                StartHelpAnimation(photoCartoon.ImagePhoto, 0, 0, 2, 0, 1);
            }

            isFirstShowRightImage = false;
            photoCartoon.RightAreaChange();
        }

        /// <summary>
        /// A null from GetImage (any decode failure) shows unusual.png. Setting isShowRight lets
        /// the next selection start a load.
        /// </summary>
        private void LoadCommonImage(string imagePath)
        {
            BitmapSource bitmapSource = GetImage(imagePath);
            if (bitmapSource == null)
            {
                photoCartoon.ImagePhoto.Source = new BitmapImage(new Uri("../../Images/Photo/unusual.png", UriKind.Relative));
            }
            else
            {
                photoCartoon.ImagePhoto.Source = bitmapSource;
            }
            ShowCommonImage();
            isShowRight = true;
        }

        /// <summary>
        /// Three outcomes: a signature mismatch shows the source as a still, null shows
        /// unusual.png, otherwise WpfAnimatedGif plays it in ImageGIF. isGifImageBorken must be set
        /// by GetGifImage just before this call.
        /// </summary>
        private void LoadGifImage(BitmapSource bitmapSource)
        {
            if (isGifImageBorken)
            {
                photoCartoon.ImagePhoto.Source = bitmapSource;
                ShowCommonImage();
                isGifImageBorken = false;
            }
            else
            {
                if (bitmapSource == null)
                {
                    photoCartoon.ImagePhoto.Source = new BitmapImage(new Uri("../../Images/Photo/unusual.png", UriKind.Relative));
                    ShowCommonImage();
                }
                else
                {
                    WpfAnimatedGif.ImageBehavior.SetAnimatedSource(photoCartoon.ImageGIF, bitmapSource);
                    ShowGifImage();
                }
            }


            isShowRight = true;
            isGifImage = false;
        }

        /// <summary>
        /// Exactly one of ImageGIF and ImagePhoto stays visible; DownOnly shrinks large pictures
        /// but never enlarges small ones.
        /// </summary>
        private void ShowGifImage()
        {
            photoCartoon.ImagePhoto.Visibility = System.Windows.Visibility.Hidden;
            photoCartoon.ImageGIF.Visibility = System.Windows.Visibility.Visible;
            photoCartoon.ShowImageGrid.Visibility = System.Windows.Visibility.Visible;
            photoCartoon.ImageGIF.StretchDirection = StretchDirection.DownOnly;
        }

        private void ShowCommonImage()
        {
             photoCartoon.ImageGIF.Visibility = System.Windows.Visibility.Hidden;
            photoCartoon.ImagePhoto.Visibility = System.Windows.Visibility.Visible;
            photoCartoon.ShowImageGrid.Visibility = System.Windows.Visibility.Visible;
            photoCartoon.ImagePhoto.StretchDirection = StretchDirection.DownOnly;
        }

        /// <summary>
        /// Appends to Lbx_Pictures, so callers clear it first. Each item's Tag holds the full path
        /// that selection, copy and delete read back.
        /// </summary>
        private void ShowPhotos(List<string> fileNamesList)
        {
            Log.Info(TAG + " | ShowPhotos |Begin");
            foreach (string fileName in fileNamesList)
            {
                ListBoxItem item = new ListBoxItem();
                item.Tag = fileName;
                item.Content = SetPicListBoxItem(fileName);
                Lbx_Pictures.Items.Add(item);
            }
            Log.Info(TAG + " | ShowPhotos |End");
        }

        /// <summary>
        /// Builds a 128x90 cell holding the system thumbnail, or image_broken.png if fetching it
        /// throws.
        /// </summary>
        private StackPanel SetPicListBoxItem(string fileName)
        {
            StackPanel panel = new StackPanel { Width = 128, Height = 90 };
            System.Windows.Controls.Image image = new System.Windows.Controls.Image { Width = 120, Height = 80 };
            image.StretchDirection = StretchDirection.DownOnly;
            try
            {
                image.Source = SystemThumbnail.GetLocalFileThumbnail(fileName);
            }
            catch (Exception)
            {
                image.Source = new BitmapImage(new Uri("../../Images/Photo/image_broken.png", UriKind.Relative));
            }

            // Text after the last dot, compared case-insensitively; a name without a dot yields
            // the whole name.
            string ext = fileName.Substring(fileName.LastIndexOf('.') + 1);
            if (ext.ToLower() == "gif")
            {
                // GIF files get a small badge at the cell's top right, drawn above the thumbnail
                // by its z-index; the thumbnail moves up 10 px to make room.
                System.Windows.Controls.Image gifImage = new System.Windows.Controls.Image();
                gifImage.Source = new BitmapImage(new Uri("../../Images/Photo/GIF.jpg", UriKind.Relative));
                gifImage.Width = 20;
                gifImage.Height = 12;
                gifImage.Margin = new Thickness(105, 3, 0d, 0d);
                Panel.SetZIndex(gifImage, 999);
                image.Margin = new Thickness(0, -10, 0, 0);
                panel.Children.Add(gifImage);
            }
            else
            {
                image.Margin = new Thickness(0, 5, 0, 0);
            }

            image.HorizontalAlignment = HorizontalAlignment.Center;
            image.VerticalAlignment = VerticalAlignment.Center;
            panel.Children.Add(image);
            return panel;
        }

        /// <summary>
        /// Moves the current thumbnails into Lbx_Pictures2 and slides that copy 455 px out while
        /// fading it, opposite to the direction the new page enters.
        /// </summary>
        private void RightSideSlide(int currentPageIndex)
        {
            // On the first fill, or with nothing shown, there is no old page to slide out; the
            // thumbnails of an earlier showing are only removed.
            if (Lbx_Pictures.Items.Count == 0 || isFirstShowPics)
            {
                Lbx_Pictures.Items.Clear();
                return;
            }
            Lbx_Pictures2.Items.Clear();

            // j stays 0: each Remove shifts the rest down, so the loop ends when Lbx_Pictures is
            // empty.
            int j = 0;
            while (j < Lbx_Pictures.Items.Count)
            {
                ListBoxItem item = Lbx_Pictures.Items[j] as ListBoxItem;
                Lbx_Pictures.Items.Remove(item);
                Lbx_Pictures2.Items.Add(item);
            }

            dockPanel_Photo2.Visibility = Visibility.Visible;

            if (currentPageIndex > beforePageIndex)
            {
                StartPicSlideAnimation(dockPanel_Photo2, 0, -455, 1, 1, 0);
            }
            else
            {
                StartPicSlideAnimation(dockPanel_Photo2, 0, 455, 1, 1, 0);
            }

        }

        /// <summary>
        /// A from value of -999 turns off that part: opacity when fromOpacity is -999, the slide
        /// when fromX is -999. Animations target the panel by Name, so the panel must be named in
        /// this control's XAML for sb.Begin(this).
        /// </summary>
        private void StartPicSlideAnimation(DockPanel dockPanel, double fromX, double toX, double time, double fromOpacity, double toOpacity)
        {
            Storyboard sb = new Storyboard();

            if (fromOpacity != -999)
            {
                DoubleAnimation opacityAnimation = new DoubleAnimation();
                opacityAnimation.From = fromOpacity;
                opacityAnimation.To = toOpacity;
                opacityAnimation.Duration = new Duration(TimeSpan.FromSeconds(time));
                Storyboard.SetTargetName(opacityAnimation, dockPanel.Name);
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(DockPanel.OpacityProperty));
                sb.Children.Add(opacityAnimation);
            }

            if (fromX != -999)
            {
                // A new TranslateTransform each call drops any offset left from the last slide.
                dockPanel.RenderTransform = new TranslateTransform();
                DependencyProperty[] propertyChain = new DependencyProperty[]
                {
                    DockPanel.RenderTransformProperty,
                    TranslateTransform.XProperty
                };

                DoubleAnimation translateAnimation = new DoubleAnimation();
                translateAnimation.From = fromX;
                translateAnimation.To = toX;
                translateAnimation.Duration = new Duration(TimeSpan.FromSeconds(time));
                Storyboard.SetTargetName(translateAnimation, dockPanel.Name);
                Storyboard.SetTargetProperty(translateAnimation, new PropertyPath("(0).(1)", propertyChain));
                sb.Children.Add(translateAnimation);
            }

            sb.Begin(this);
        }

        /// <summary>
        /// Drops both preview sources so the displayed bitmaps are released.
        /// </summary>
        public void ClosePhotoCartoon()
        {
            photoCartoon.ImagePhoto.Source = null;
            photoCartoon.ImageGIF.Source = null;
        }

        /// <summary>
        /// Receives a decoded picture, null on failure, and applies it on the dispatcher. GIFs go
        /// through LoadGifImage; others show as stills. It then re-enables loading and hides the
        /// loading indicator.
        /// </summary>
        public void CallBack(BitmapSource imageSource)
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                if (isGifImage)
                {
                    LoadGifImage(imageSource);
                }
                else
                {
                    if (imageSource == null)
                    {
                        photoCartoon.ImagePhoto.Source = new BitmapImage(new Uri("../../Images/Photo/unusual.png", UriKind.Relative));
                    }
                    else
                    {
                        photoCartoon.ImagePhoto.Source = imageSource;
                    }
                    ShowCommonImage();
                }

                isShowRight = true;
                photoCartoon.ImageLodingGIF.Visibility = System.Windows.Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Returns a preview bitmap no larger than about 425x300.
        /// </summary>
        public BitmapSource GetImage(string fileName)
        {
            try
            {
                string ext = Path.GetExtension(fileName);
                // Extensions containing Const.GifExtension go through GetGifImage without
                // resizing. The rest are decoded small and then resized. Any failure returns null.
                if (ext.ToLower().Contains(Const.GifExtension))
                {
                    return GetGifImage(fileName);
                }

                // Reads only the first frame's size from a stream, then decodes the file at a
                // reduced size, then resizes to the final box.
                BitmapFrame frame = GetImageInfo(fileName);
                BitmapImage original = GetImageSource(fileName, frame);

                int width, height;
                SetImageSize(original, out width, out height);
                return photoView.CreateResizedImage(original, width, height);
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Fits the picture to 425 px on its longer side unless it is already smaller than 425x300.
        /// Example: 850x600 gives ratio 0.5 and 425x300; 300x200 stays 300x200.
        /// </summary>
        private void SetImageSize(BitmapImage original, out int width, out int height)
        {
            double ratio = (double)imageWidth / (double)Math.Max(original.PixelWidth, original.PixelHeight);

            if (original.PixelWidth < imageWidth && original.PixelHeight < imageHeight)
            {
                width = original.PixelWidth;
                height = original.PixelHeight;
            }
            else
            {
                width = (int)Math.Round(ratio * original.PixelWidth);
                height = (int)Math.Round(ratio * original.PixelHeight);
            }
        }

        /// <summary>
        /// OnLoad reads the whole file during EndInit so the file is not held open, and Freeze
        /// makes the bitmap usable from other threads.
        /// </summary>
        private BitmapImage GetImageSource(string fileName, BitmapFrame frame)
        {
            BitmapImage orignal = new BitmapImage();
            orignal.BeginInit();

            SetImageStandard(frame, orignal);
            orignal.CacheOption = BitmapCacheOption.OnLoad;
            orignal.UriSource = new Uri(fileName);
            orignal.EndInit();
            orignal.Freeze();

            return orignal;
        }

        /// <summary>
        /// Sets decode size from the frame's size. Below 425 wide it keeps its own size. Landscape
        /// 1700x1200 gives 425x300; portrait 1200x1800 gives 200x300. A square at least 425 wide
        /// matches neither branch and decodes at full size.
        /// </summary>
        private void SetImageStandard(BitmapFrame frame, BitmapImage original)
        {
            if (frame.Width < imageWidth)
            {
                original.DecodePixelWidth = Convert.ToInt32(frame.Width);
                original.DecodePixelHeight = Convert.ToInt32(frame.Height);
                return;
            }

            if (frame.Width > frame.Height)
            {
                original.DecodePixelWidth = imageWidth;
                double proportion = (frame.Height / frame.Width) * imageWidth;
                original.DecodePixelHeight = (int)proportion;
            }

            if (frame.Width < frame.Height)
            {
                original.DecodePixelHeight = imageHeight;
                double proportion = (frame.Width / frame.Height) * imageHeight;
                original.DecodePixelWidth = (int)proportion;
            }
        }

        /// <summary>
        /// DelayCreation avoids decoding pixels; only the first frame is needed for its size. With
        /// no frames this returns null, and the caller's catch turns the resulting exception into
        /// null.
        /// </summary>
        private BitmapFrame GetImageInfo(string fileName)
        {
            MemoryStream ms = photoView.GetImageUseStream(fileName);
            BitmapDecoder decoder = BitmapDecoder.Create(ms, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
            BitmapFrame frame = decoder.Frames.FirstOrDefault();
            ms.Close();
            ms.Dispose();
            return frame;
        }

        /// <summary>
        /// Loads the whole GIF from its path, skipping the image cache so an edited file is read
        /// again. Any exception returns null.
        /// </summary>
        private BitmapImage GetGifImage(string fileName)
        {
            try
            {
                byte[] bytes = photoView.GetImageByMemoryStream(fileName);
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bi.UriSource = new Uri(fileName);
                bi.EndInit();
                bi.Freeze();

                // Joins the decimal text of the first two bytes and compares it with
                // gifSignature. Any mismatch sets isGifImageBorken, which LoadGifImage reads
                // and clears, so this call must come right before that one. A file shorter than
                // two bytes throws here and yields null.
                if (bytes[0].ToString() + bytes[1].ToString() != this.gifSignature)
                {
                    this.isGifImageBorken = true;
                }
                return bi;
            }

            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Fades the preview image in while sliding it on X. The storyboard begins on the
        /// PhotoCartoon instance because that is where the image names live.
        /// </summary>
        public void StartHelpAnimation(System.Windows.Controls.Image image, double fromX, double toX, double time, double fromOpacity, double toOpacity)
        {
            Storyboard storyboard = new Storyboard();
            DoubleAnimation opacityAnimation = new DoubleAnimation();
            opacityAnimation.From = fromOpacity;
            opacityAnimation.To = toOpacity;
            opacityAnimation.Duration = new Duration(TimeSpan.FromSeconds(time));
            Storyboard.SetTargetName(opacityAnimation, image.Name);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(System.Windows.Controls.Image.OpacityProperty));

            image.RenderTransform = new TranslateTransform();
            DependencyProperty[] propertyChain = new DependencyProperty[]
            {
                UIElement.RenderTransformProperty,
                TranslateTransform.XProperty
            };
            DoubleAnimation translateAnimation = new DoubleAnimation();
            translateAnimation.From = fromX;
            translateAnimation.To = toX;
            translateAnimation.Duration = new Duration(TimeSpan.FromSeconds(time));
            Storyboard.SetTargetName(translateAnimation, image.Name);
            Storyboard.SetTargetProperty(translateAnimation, new PropertyPath("(0).(1)", propertyChain));

            storyboard.Children.Add(opacityAnimation);
            storyboard.Children.Add(translateAnimation);
            storyboard.Begin(PhotoCartoon.GetInstance());
        }

        /// <summary>
        /// Called once per selected item. Finds the last index whose path equals fileName; if none
        /// matches, deleteIndex keeps the value passed in. The single or multiple rule then updates
        /// deleteImageIndex, and the found index is returned for the next call.
        /// </summary>
        private int GetDeleteImageIndex(int deleteIndex, string fileName)
        {
            for (int i = 0; i < totalPhotoNames.Count; i++)
            {
                if (fileName == totalPhotoNames[i])
                {
                    deleteIndex = i;
                }
            }

            if (Lbx_Pictures.SelectedItems.Count == 1)
            {
                DeleteSingleImage(deleteIndex);
            }
            else
            {
                DeleteSomeImage(deleteIndex);
            }
            return deleteIndex;
        }

        /// <summary>
        /// Multiple selection: keeps the smallest deleted index, except that deleting the list's
        /// last picture sets 0. Example: deleting 7 then 5 of 20 leaves 5.
        /// </summary>
        private void DeleteSomeImage(int deleteIndex)
        {
            isDeleteOne = false;
            if (deleteIndex == totalPhotoNames.Count - 1)
            {
                deleteImageIndex = 0;
            }
            if (deleteImageIndex == -1)
            {
                deleteImageIndex = deleteIndex;
            }
            if (deleteImageIndex >= deleteIndex)
            {
                deleteImageIndex = deleteIndex;
            }
        }

        /// <summary>
        /// Single selection: if the previewed picture is the last one and is deleted, or the
        /// non-left-click item was last, the preview goes to 0. Otherwise it keeps index, or index
        /// - 1 when an earlier picture goes, e.g. preview 4, delete 2 gives 3, the same picture one
        /// slot down.
        /// </summary>
        private void DeleteSingleImage(int deleteIndex)
        {
            isDeleteOne = true;
            if (deleteIndex == totalPhotoNames.Count - 1 && deleteIndex == index || clickRightImageIndex == totalPhotoNames.Count - 1)
            {
                deleteImageIndex = 0;
            }
            else
            {
                if (deleteIndex >= index)
                {
                    deleteImageIndex = index;
                }
                if (deleteIndex < index)
                {
                    deleteImageIndex = index - 1;
                }
            }
        }

        /// <summary>
        /// Places the selected paths on the clipboard as a file drop list, so pasting in a file
        /// manager copies the files.
        /// </summary>
        private void MenuItem_Copy_Click(object sender, RoutedEventArgs e)
        {
            List<string> copyImageFileList = new List<string>();
            foreach (var item in Lbx_Pictures.SelectedItems)
            {
                string imageFile = (item as ListBoxItem).Tag as string;
                if (!string.IsNullOrEmpty(imageFile))
                {
                    copyImageFileList.Add(imageFile);
                }
            }
            if (copyImageFileList.Count > 0)
            {
                StringCollection files = new StringCollection();
                files.AddRange(copyImageFileList.ToArray());
                Clipboard.SetFileDropList(files);
            }
        }

        /// <summary>
        /// Works out deleteImageIndex before asking, then deletes only if the user confirms. The
        /// page's last path and its count are captured first so DelPics and AfterDelHandle can see
        /// what changed.
        /// </summary>
        private void MenuItem_Delete_Click(object sender, RoutedEventArgs e)
        {
            List<string> delFileNameList = new List<string>();

            int deleteIndex = 0;
            foreach (var item in Lbx_Pictures.SelectedItems)
            {
                string deleteFileName = (item as ListBoxItem).Tag as string;
                deleteIndex = GetDeleteImageIndex(deleteIndex, deleteFileName);
                if (!string.IsNullOrEmpty(deleteFileName))
                {
                    delFileNameList.Add(deleteFileName);
                }
            }

            int beforeDisplayCount = disPlayPhotoNames.Count;
            string lastPicPathBeforeDel = disPlayPhotoNames[disPlayPhotoNames.Count - 1];

            if (delFileNameList.Count>0)
            {
                AlertMessageBox delMessageBox = new AlertMessageBox("提示框", "", "确定删除 " + delFileNameList.Count + " 张图片？", null, "确定", "取消");
                delMessageBox.Owner = MainView.GetInstance();
                // Order matters: files are deleted and the dialog is closed before the page is
                // re-bound.
                delMessageBox.btnYes.Click += (s, ev) =>
                {
                    DelPics(delFileNameList,lastPicPathBeforeDel);
                    delMessageBox.Close();
                    AfterDelHandle(beforeDisplayCount);
                };
                delMessageBox.btnNo.Click += (s, ev) =>
                {
                    delMessageBox.Close();
                };
                delMessageBox.ShowDialog();
                // 取消、全部删除失败或删光图片时没有重新加载用掉删除后要显示的序号，
                // 这里清掉它，免得下次翻页把预览换成别的图片
                this.deleteImageIndex = -1;
            }
        }

        /// <summary>
        /// Sends each file to the recycle bin and removes it from both lists only if that worked; a
        /// failure shows a message and leaves the file listed.
        /// </summary>
        private void DelPics(List<string> delFileNameList, string lastPicPathBeforeDel)
        {
            foreach (var item in delFileNameList)
            {
                try
                {
                    FileSystem.DeleteFile(item, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                    totalPhotoNames.Remove(item);
                    disPlayPhotoNames.Remove(item);
                }
                catch (Exception)
                {
                    AlertMessageBox failMessageBox = new AlertMessageBox("提示框", "", "图片："+"''"+ item +"''"+" 被占用，无法删除", null, "确定", null);
                    failMessageBox.Owner = MainView.GetInstance();
                    failMessageBox.btnYes.Click += (s2, ev2) =>
                    {
                        failMessageBox.Close();
                    };
                  failMessageBox.ShowDialog();
                }
            }
            // On the last of several pages, losing the page's final picture marks isDelTheLastPic
            // so AfterDelHandle goes back to page 1.
            if (DataPager_Photo.PageCount > 1 && DataPager_Photo.PageCount == DataPager_Photo.PageIndex
                      && !disPlayPhotoNames.Contains(lastPicPathBeforeDel))
            {
                isDelTheLastPic = true;
            }
        }

        /// <summary>
        /// Acts only when the page's count changed, meaning at least one delete succeeded.
        /// isFirstShowPics makes the re-bind fade in without the slide-out.
        /// </summary>
        private void AfterDelHandle(int beforeDisplayCount)
        {
            if (beforeDisplayCount != disPlayPhotoNames.Count)
            {
                PhotoView.isUserDel = true;
                isFirstShowPics = true;

                DataPager_Photo.TotalCount = totalPhotoNames.Count;
                lbl_PhotoNumber.Content = totalPhotoNames.Count.ToString();

                if (isDelTheLastPic)
                {
                    ReLoadPicsAfterDel("firstPage", beforeDisplayCount);
                }
                else
                {
                    // Everything deleted: clears PhotoView's flags and shows a tip instead of
                    // re-binding.
                    if (totalPhotoNames.Count == 0)
                    {
                        PhotoView.isUserDel = false;
                        PhotoView.isShowingPics = false;
                        photoView.PlayTip("已删除所有图片", true);
                    }
                    else
                    {
                        // An emptied page goes through the pager; a page that only shrank is
                        // re-bound in place.
                        if (disPlayPhotoNames.Count == 0 && DataPager_Photo.PageIndex == 1)
                        {
                            ReLoadPicsAfterDel("newPage", beforeDisplayCount);
                        }
                        else if (disPlayPhotoNames.Count == 0 && DataPager_Photo.PageIndex == DataPager_Photo.PageCount)
                        {
                            ReLoadPicsAfterDel("newPage", beforeDisplayCount);
                        }
                        else if (disPlayPhotoNames.Count == 0 && DataPager_Photo.PageIndex > 1)
                        {
                            ReLoadPicsAfterDel("newPage", beforeDisplayCount);
                        }
                        else if (disPlayPhotoNames.Count < beforeDisplayCount)
                        {
                            ReLoadPicsAfterDel("thisPage", beforeDisplayCount);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records how many pictures left the page, clears the list and re-binds by the given mode,
        /// then shows a tip.
        /// </summary>
        private void ReLoadPicsAfterDel(string pageDirection, int beforeDisplayCount)
        {
            photoView.delPicNumbers = beforeDisplayCount - disPlayPhotoNames.Count;
            Lbx_Pictures.Items.Clear();
            switch (pageDirection)
            {
                case "firstPage":
                    BindData(1, pageSize);
                    DataPager_Photo.PageIndex = 1;
                    DataPager_Photo.txtPageIndex.Text = "1";
                    isDelTheLastPic = false;
                    break;
                case "thisPage":
                    int pageIndex = DataPager_Photo.PageIndex;
                    BindData(pageIndex, pageSize);
                    DataPager_Photo.PageIndex = pageIndex;
                    DataPager_Photo.txtPageIndex.Text = pageIndex.ToString();
                    break;
                // Asks the pager for the current page again with the lowered TotalCount, leaving
                // the re-bind to PageChanged, which calls BindData.
                case "newPage":
                    beforePageIndex = DataPager_Photo.PageIndex;
                    DataPager_Photo.OnPageChanging(DataPager_Photo.PageIndex);
                    DataPager_Photo.txtPageIndex.Text = DataPager_Photo.PageIndex.ToString();
                    break;
            }

            photoView.PlayTip("图片已删除", false);
        }

        #region Pictures***********************************
        /// <summary>
        /// Arrow keys with one item selected: at row edges they move focus across rows, and at slot
        /// 11 or 0 they turn to the next or previous page and focus its first or last item.
        /// </summary>
        private void dockPanel_Photo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (disPlayPhotoNames.Count <= 0 || e.IsRepeat || Lbx_Pictures.SelectedItems.Count != 1)
            {
                return;
            }

            int selectedItemIndex = Lbx_Pictures.SelectedIndex;

            if (selectedItemIndex == 2 || selectedItemIndex == 5 || selectedItemIndex == 8)
            {
                if (disPlayPhotoNames.Count - 1 > selectedItemIndex)
                {
                    if (Key.Right == e.Key)
                    {
                        e.Handled = true;
                        ListBoxItem nextItem = Lbx_Pictures.Items[selectedItemIndex + 1] as ListBoxItem;
                        nextItem.Focus();
                        return;
                    }
                }
            }
            if (selectedItemIndex == 3 || selectedItemIndex == 6 || selectedItemIndex == 9)
            {
                if (Key.Left == e.Key)
                {
                    e.Handled = true;
                    ListBoxItem beforeitem = Lbx_Pictures.Items[selectedItemIndex - 1] as ListBoxItem;
                    beforeitem.Focus();
                    return;
                }
            }

            if (selectedItemIndex == 11)
            {
                if (Key.Right == e.Key)
                {
                    if (DataPager_Photo.PageIndex < DataPager_Photo.PageCount)
                    {
                        e.Handled = true;
                        beforePageIndex = DataPager_Photo.PageIndex;
                        DataPager_Photo.OnPageChanging(DataPager_Photo.PageIndex + 1);
                        DataPager_Photo.txtPageIndex.Text = DataPager_Photo.PageIndex.ToString();

                        ListBoxItem firstItem = Lbx_Pictures.Items[0] as ListBoxItem;
                        firstItem.Focus();
                        return;
                    }
                }
            }

            if (selectedItemIndex == 0)
            {
                if (Key.Left == e.Key)
                {
                    if (DataPager_Photo.PageIndex > 1)
                    {
                        e.Handled = true;
                        beforePageIndex = DataPager_Photo.PageIndex;
                        DataPager_Photo.OnPageChanging(DataPager_Photo.PageIndex - 1);
                        DataPager_Photo.txtPageIndex.Text = DataPager_Photo.PageIndex.ToString();

                        ListBoxItem lastItem = Lbx_Pictures.Items[11] as ListBoxItem;
                        lastItem.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Records which button started the press; IsShowRightImage uses it to keep right-click
        /// selections from changing the preview.
        /// </summary>
        private void WrapPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                isLeftMouserDown = true;
                return;
            }
            isLeftMouserDown = false;
        }

        /// <summary>
        /// Deferred through Const.Patcher. Computes the absolute index from pageChangedIndex. If a
        /// load is already in flight, only path and index change; otherwise it starts WorkedThread
        /// and hides the share panel.
        /// </summary>
        private void Lbx_Pictures_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Const.Patcher.BeginInvoke(new Action(() =>
            {
                mySender = sender;
                myE = e;
                if (!IsShowRightImage())
                {
                    return;
                }

                path = (Lbx_Pictures.SelectedItem as ListBoxItem).Tag as string;
                index = pageChangedIndex + Lbx_Pictures.SelectedIndex;
                string type = Path.GetExtension(path);
                if (type.ToLower().Contains(Const.GifExtension))
                {
                    isGifImage = true;
                }
                photoCartoon.ImageLodingGIF.Visibility = System.Windows.Visibility.Visible;
                if (isShowRight)
                {
                    isShowRight = false;

                    photoView.WorkedThread(path, true);
                    photoCartoon.sharePicUserControl.Width = 0;
                    photoCartoon.sharePicUserControl.Visibility = System.Windows.Visibility.Hidden;
                    photoCartoon.isShowShare = true;
                }

                mySender = null;
                myE = null;
            }));
        }

        /// <summary>
        /// Decides whether a selection change updates the preview. Checks run in order; the
        /// first-show and delete flags are consumed when they refuse. Multiple selections and
        /// selections during a touch are refused.
        /// </summary>
        private bool IsShowRightImage()
        {
            if (!isLeftMouserDown)
            {
                clickRightImageIndex = pageChangedIndex + Lbx_Pictures.SelectedIndex;
                return false;
            }

            if (isFirstShowRightImage)
            {
                isFirstShowRightImage = false;
                return false;
            }

            if (deleteImage)
            {
                deleteImage = false;
                return false;
            }

            if (Lbx_Pictures.SelectedItems.Count == 0 || Lbx_Pictures.SelectedItems.Count > 1)
            {
                return false;
            }
            else if (!isMoveByTouchPhotos)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region -保存图片************************************
        /// <summary>
        /// Opens the picture folder through the shell when it exists.
        /// </summary>
        private void btn_OpenFolder_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(photoView.pictureFolderPath) && System.IO.Directory.Exists(photoView.pictureFolderPath))
            {
                System.Diagnostics.Process.Start(photoView.pictureFolderPath);
            }
        }
        #endregion

        /// <summary>
        /// Stores the old page so BindData can choose the slide direction.
        /// </summary>
        private void DataPager_Photo_PageChanging(object sender, PagingControls.PageChangingEventArgs e)
        {
            beforePageIndex = e.OldPageIndex;
        }

        //页码变化后激发此函数  
        private void DataPager_Photo_PageChanged(object sender, PagingControls.PageChangedEventArgs e)
        {
            BindData(e.CurrentPageIndex, pageSize);
        }

        #region 图片查看触摸事件************

        /// <summary>
        /// Records the finger and where it landed; clearing isMoveByTouchPhotos defers selection
        /// until the finger lifts.
        /// </summary>
        private void stkPanel_Photo_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                touchDeviceIds.Add(e.TouchDevice.Id);
                isMoveByTouchPhotos = false;
                startPoints[e.TouchDevice.Id] = e.GetTouchPoint(this.stkPanel_Photo);
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only the first finger's release counts. Under 2 px of horizontal movement is a tap and
        /// replays the deferred selection; a leftward swipe goes to the next page, a rightward one
        /// to the previous.
        /// </summary>
        private void stkPanel_Photo_TouchUp(object sender, TouchEventArgs e)
        {
            try
            {
                if (touchDeviceIds.FirstOrDefault() != e.TouchDevice.Id)
                {
                    return;
                }
                touchDeviceIds.Clear();

                endPoints[e.TouchDevice.Id] = e.GetTouchPoint(this.stkPanel_Photo);
                Point startPoint = startPoints[e.TouchDevice.Id].Position;
                Point endPoint = endPoints[e.TouchDevice.Id].Position;
                double moveX = endPoint.X - startPoint.X;
                double moveXAbsolute = Math.Abs(moveX);
                if (moveXAbsolute < 2)
                {
                    isMoveByTouchPhotos = true;
                    Lbx_Pictures_SelectionChanged(mySender, myE);
                }
                else if (moveX < 0 && DataPager_Photo.PageIndex < DataPager_Photo.PageCount)
                {
                    beforePageIndex = DataPager_Photo.PageIndex;
                    DataPager_Photo.OnPageChanging(DataPager_Photo.PageIndex + 1);
                    DataPager_Photo.txtPageIndex.Text = DataPager_Photo.PageIndex.ToString();
                }
                else if (moveX > 0 && DataPager_Photo.PageIndex > 1)
                {
                    beforePageIndex = DataPager_Photo.PageIndex;
                    DataPager_Photo.OnPageChanging(DataPager_Photo.PageIndex - 1);
                    DataPager_Photo.txtPageIndex.Text = DataPager_Photo.PageIndex.ToString();
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Log.Error("图片展示列表触摸滑动发生异常：" + ex.Message);
            }
            // Re-enables preview updates after a swipe, a tap or an exception.
            isMoveByTouchPhotos = true;
            return;
        }


        #endregion
    }
}
