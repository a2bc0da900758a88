/*
 * Holds a video's display name and its file path as strings.
 */
namespace Com.Milefen.Common.Model
{
    /// <summary>
    /// 视频信息
    /// </summary>
    public class VideoInfo
    {
        public string videoName { get; set; }
        public string videoPath { get; set; }
    }
}
