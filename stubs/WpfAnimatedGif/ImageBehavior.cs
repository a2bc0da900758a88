// 替身（stand-in）：代替 WpfAnimatedGif 库的 ImageBehavior.SetAnimatedSource(Image, ImageSource)
// （PhotoPage、PhotoPreView 用它显示 GIF）。把图片的各帧解码出来，按每帧的延时轮流放进 Image.Source，
// 一直循环；只有一帧时就是静止图片。帧按整幅显示，不做局部帧的合成。
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
    /// <summary>
    /// GIF 动画
    /// </summary>
    public static class ImageBehavior
    {
        /// <summary>
        /// 一帧没有写延时时用的延时
        /// </summary>
        private static readonly TimeSpan DefaultDelay = TimeSpan.FromMilliseconds(100);

        public static void SetAnimatedSource(Image image, ImageSource value)
        {
            image.BeginAnimation(Image.SourceProperty, null);
            image.Source = value;
            BitmapDecoder decoder = GetDecoder(value);
            if (decoder == null || decoder.Frames.Count < 2)
                return;
            ObjectAnimationUsingKeyFrames animation = new ObjectAnimationUsingKeyFrames();
            TimeSpan time = TimeSpan.Zero;
            foreach (BitmapFrame frame in decoder.Frames)
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame, KeyTime.FromTimeSpan(time)));
                time += GetDelay(frame);
            }
            animation.Duration = time;
            // This stub always loops forever, while the WpfAnimatedGif library, when no
            // RepeatBehavior is set on the image, uses the repeat count stored in the GIF.
            animation.RepeatBehavior = RepeatBehavior.Forever;
            image.BeginAnimation(Image.SourceProperty, animation);
        }

        private static BitmapDecoder GetDecoder(ImageSource value)
        {
            BitmapFrame frame = value as BitmapFrame;
            if (frame != null)
                return frame.Decoder;
            BitmapImage bitmap = value as BitmapImage;
            if (bitmap != null && bitmap.UriSource != null)
                return BitmapDecoder.Create(bitmap.UriSource, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            return null;
        }

        private static TimeSpan GetDelay(BitmapFrame frame)
        {
            BitmapMetadata metadata = frame.Metadata as BitmapMetadata;
            if (metadata != null && metadata.ContainsQuery("/grctlext/Delay"))
            {
                ushort delay = (ushort)metadata.GetQuery("/grctlext/Delay");
                if (delay > 0)
                    return TimeSpan.FromMilliseconds(delay * 10);
            }
            return DefaultDelay;
        }
    }
}
