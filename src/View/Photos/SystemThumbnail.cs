/*
 * Produces a shell thumbnail for an existing file as a WPF image. GetLocalFileThumbnail checks the
 * path and holds a static lock so only one thumbnail is fetched at a time, then calls
 * GetFileShellThumbnail. That uses ShellFile's large thumbnail when ShellObject reports platform
 * support, and otherwise asks ShellThumbnail for a 200 by 150 bitmap and re-encodes it as PNG into
 * a BitmapImage. Missing files raise ArgumentException, and any other exception is rethrown to the
 * caller.
 */
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
namespace Main.View.Photos
{
    /// <summary>
    /// 文件系统预览图
    /// </summary>
    public class SystemThumbnail
    {
        /// <summary>
        /// 获取文件的系统预览图
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns>预览图</returns>
        public static ImageSource GetLocalFileThumbnail(string filepath)
        {
            // The existence check runs outside the lock, so a file removed afterwards meets the
            // second check in GetFileShellThumbnail.
            if (!File.Exists(filepath))
                throw new ArgumentException("filepath is invalid");

              //同一时间只加载一张图片
             ImageSource image = null;
              lock (_thumbFetchLocked)
              {
                  try
                  {
                      image = GetFileShellThumbnail(filepath);

                  }
                  catch (Exception e)
                  {
                      throw e;
                  }

              }
            return image; 
        }

        private static BitmapSource GetFileShellThumbnail(string filePath)
        {
            if (!File.Exists(filePath))
                throw new ArgumentException("invalid file path:" + filePath);

            // Stays null, and is returned as null, when the fallback path gets no bitmap.
            BitmapSource image = null;
            try
            {
                if (ShellObject.IsPlatformSupported)
                {
                    // 外壳对象占着本机句柄，取完缩略图即释放
                    using (ShellFile shellFile = ShellFile.FromFilePath(filePath))
                    {
                        image = shellFile.Thumbnail.LargeBitmapSource;
                    }
                }
                else
                {
                    Size size = new Size(200, 150);
                    using (ShellThumbnail sht = new ShellThumbnail())
                    {
                        sht.DesiredSize = size;
                        using (System.Drawing.Bitmap sysBmp = sht.GetThumbnail(filePath))
                        {
                            if (sysBmp != null)
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    sysBmp.Save(ms, ImageFormat.Png);
                                    // Rewinds the stream that Save left at its end, so the decoder
                                    // reads from the first byte.
                                    ms.Position = 0;
                                    BitmapImage img = new BitmapImage();
                                    img.BeginInit();
                                    //关闭image后仍要显示图片，不能用src=uri指明路径，因为关闭image时不能删除文件
                                    img.StreamSource = ms;
                                    // OnLoad decodes the whole stream during EndInit, so the image
                                    // remains usable after the using block disposes the stream.
                                    img.CacheOption = BitmapCacheOption.OnLoad;
                                    img.EndInit();
                                    image = img;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return image;
        }

        /// <summary>
        /// Static, so the one-at-a-time rule covers every caller in the process.
        /// </summary>
        private static readonly object _thumbFetchLocked = new object();
    }
}
