/*
 * Plays the current ringback tone by voice and reloads music from a path.
 */
namespace Com.Milefen.ViewHandle
{
    /// <summary>
    /// 音乐视图接口（MusicViewHandle 实现）
    /// </summary>
    public interface IMusicView
    {
        void PlayCurrentDiyRingByVoice();
        void ReLoadMusicList(string path);
    }
}
