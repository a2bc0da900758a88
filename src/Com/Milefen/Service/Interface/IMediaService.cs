/*
 * Playback contract shared by a music service and a video service. Init takes a path string and a
 * refresh flag, and GetBaseSongList and GetMediaInfo supply items. The play, pause, step and
 * play-mode calls each return a ResultMessage that pairs a success flag with a text.
 */
using System.Collections.Generic;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;

namespace Com.Milefen.Service.Interface
{
    /// <summary>
    /// 媒体服务接口（MediaMusicService、MediaVideoService 实现）
    /// </summary>
    public interface IMediaService
    {
        void Init(string filePaths, bool isRefresh);
        List<SongInfo> GetBaseSongList();
        SongInfo GetMediaInfo(SongInfo songInfo, MediaType mediaType);
        ResultMessage<bool, string> PlaySong(SongInfo songInfo);
        ResultMessage<bool, string> PlayGoOn();
        ResultMessage<bool, string> Pause();
        ResultMessage<bool, string> Previous();
        ResultMessage<bool, string> Next();
        ResultMessage<bool, string> Stop();
        ResultMessage<bool, string> Disorder();
        ResultMessage<bool, string> Repeat();
        ResultMessage<bool, string> Order();
        ResultMessage<bool, string> SingleCircle();
    }
}
