// 替身（stand-in）：代替 Windows API Code Pack 的 Microsoft.WindowsAPICodePack.Shell，只有 SystemThumbnail
// 用到的成员：ShellObject.IsPlatformSupported、ShellFile.FromFilePath(path).Thumbnail.LargeBitmapSource 及其 Dispose，
// 以及 new ShellThumbnail { DesiredSize }.GetThumbnail(path)。缩略图不向外壳要，而是自己把图片解码缩小。
using System;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Shell
{
    /// <summary>
    /// 外壳对象
    /// </summary>
    public class ShellObject : IDisposable
    {
        /// <summary>
        /// 外壳缩略图要 Vista 以上
        /// </summary>
        public static bool IsPlatformSupported
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
        }

        public ShellThumbnail Thumbnail { get; protected set; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// 外壳中的文件
    /// </summary>
    public class ShellFile : ShellObject
    {
        public static ShellFile FromFilePath(string path)
        {
            return new ShellFile { Thumbnail = new ShellThumbnail(path) };
        }
    }

    /// <summary>
    /// 文件的缩略图
    /// </summary>
    public class ShellThumbnail : IDisposable
    {
        /// <summary>
        /// 大缩略图的宽度
        /// </summary>
        private const int LargeSize = 256;

        private readonly string path;

        public ShellThumbnail()
        {
        }

        internal ShellThumbnail(string path)
        {
            this.path = path;
        }

        public Size DesiredSize { get; set; }

        /// <summary>
        /// 宽 256 的缩略图，按原图比例
        /// </summary>
        public BitmapSource LargeBitmapSource
        {
            get
            {
                // This stub decodes the file itself as an image, so a file that is not a picture
                // throws here. The Code Pack asks the shell, which also supplies thumbnails or
                // icons for other files.
                BitmapImage img = new BitmapImage();
                img.BeginInit();
                img.UriSource = new Uri(path);
                img.DecodePixelWidth = LargeSize;
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.EndInit();
                img.Freeze();
                return img;
            }
        }

        /// <summary>
        /// 按原图比例缩到 DesiredSize 以内的缩略图
        /// </summary>
        public Bitmap GetThumbnail(string fileName)
        {
            using (Image src = Image.FromFile(fileName))
            {
                double scale = Math.Min((double)DesiredSize.Width / src.Width, (double)DesiredSize.Height / src.Height);
                int w = Math.Max(1, (int)(src.Width * scale));
                int h = Math.Max(1, (int)(src.Height * scale));
                return new Bitmap(src, w, h);
            }
        }

        public void Dispose()
        {
        }
    }
}
