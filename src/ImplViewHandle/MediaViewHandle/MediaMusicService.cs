/*
 * Carries out music commands such as play, pause, skip and play-mode changes on the music page.
 * Each command posts its work to the UI dispatcher Const.Patcher. Each one answers at once with a
 * shared static ResultMessage that holds a Chinese reply, so the reply reports the request and not
 * its outcome. Two static flags coordinate pausing around tips. PauseByTip pauses music that is
 * playing and marks it. PlayGoOnByTip later resumes that music only if no explicit Pause came in
 * between. The song library is reached through Helper.MediaPlayerHelper.BasePlayer, whose static
 * songInfoList holds the scanned songs.
 */
using System;
using System.Collections.Generic;
using Com.Milefen.Service.Interface;
using Com.Milefen.Common;
using System.Windows.Threading;
using Main.View.Music;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Threading;
using Com.Milefen.Common.Model;
using Com.Milefen.Main.ImplViewHandle;

namespace Main.ImplViewHandle.MediaViewHandle
{
    public class MediaMusicService : IMediaService
    {

        private MainView mainWindow;
        private EngineView engineView;
        private MainViewHandle mainViewHandle;
        private MusicPage musicPage;
       /// <summary>
       /// Every command overwrites and returns this one static object. A caller that keeps an
       /// earlier result will see its Result and Message change on the next command from any
       /// instance.
       /// </summary>
       public static ResultMessage<bool, string> resultMessage = new ResultMessage<bool, string>(false, "");
        /// <summary>
        /// Set by an explicit Pause. It stops the next PlayGoOnByTip from resuming playback, then
        /// is cleared; a tip that finds the music playing again also clears it.
        /// </summary>
        private static bool MusicPauseByOrder = false;
        /// <summary>
        /// This is set only when PauseByTip actually pauses playing music. PlayGoOnByTip resumes
        /// playback only while it is true.
        /// </summary>
        private static bool MusicPauseByTip = false;
        public MediaMusicService()
        {
            // The page and handler singletons are fetched on the dispatcher, so these fields stay
            // null until this queued delegate runs. Later methods read musicPage inside their own
            // BeginInvoke calls, which are queued behind this one when they come from the same
            // dispatcher.
            Const.Patcher.BeginInvoke((Action)(delegate
            {
                //没办法，只能这样了
                mainWindow = MainView.GetInstance();
                engineView = EngineView.GetInstance();
                mainViewHandle = MainViewHandle.GetInstance();             
                musicPage = MusicPage.GetInstance();
            }));
        }


        /// <summary>
        /// Resumes playback only when four things hold: the music page is open, a tip paused it, no
        /// explicit Pause has come since, and MainViewHandle.PlayOrSuspend says music is not
        /// playing.
        /// </summary>
        public void PlayGoOnByTip()
        {
            // The catch only covers queuing the delegate. An exception thrown inside the delegate
            // surfaces on the dispatcher thread and is not logged here.
            try
            {
                Const.Patcher.BeginInvoke((Action)(delegate
                {
                    if (MainViewHandle.ISMusicOpen && MusicPauseByTip == true && MusicPauseByOrder == false)
                    {
                        MediaElement mediaElement = musicPage.mediaElement;
                        if (mediaElement != null && !MainViewHandle.PlayOrSuspend)
                        {
                            musicPage.mediaPlay.Source = new BitmapImage(new Uri("../../Images/media/zenvobex_start.png", UriKind.RelativeOrAbsolute));

                            mediaElement.Play();
                            MusicPauseByTip = false;
                            MainViewHandle.PlayOrSuspend = true;
                        }
                    }
                    // Trace: PauseByTip sets ByTip true, Pause then sets ByOrder true, and this
                    // call skips the resume. ByTip is then cleared here and ByOrder is cleared
                    // below, so the next tip end starts from a clean state.
                    if (MusicPauseByOrder == true)
                    {
                        MusicPauseByTip = false;
                    }
                    // ByOrder is consumed by a single tip end, so a later tip cycle can resume
                    // again.
                    MusicPauseByOrder = false;
                }));
            }
            catch (Exception e)
            {
                Log.Error("MediaMusicService|PlayGoOnByTip|Error: " + e.Message);
            }
        }


        /// <summary>
        /// If music is already paused, MusicPauseByTip is cleared so the tip end does not start
        /// music the user had paused.
        /// </summary>
        public void PauseByTip()
        {
            try
            {
                // All the element and flag work runs on the dispatcher, so both flags are only
                // read and written on that thread from here.
                Const.Patcher.BeginInvoke((Action)(delegate
                {
                    if (MainViewHandle.ISMusicOpen)
                    {
                        MediaElement mediaElement = musicPage.mediaElement;
                        if (mediaElement != null)
                        {
                            // Music is paused only if it is currently playing. Otherwise ByTip is
                            // cleared so that the tip end leaves alone music that was already
                            // stopped.
                            if (MainViewHandle.PlayOrSuspend)
                            {
                                musicPage.mediaPlay.Source = new BitmapImage(new Uri("../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
                                // The element is muted, played for 100 ms, paused, and then
                                // unmuted, so the brief play makes no sound. The two sleeps block
                                // the UI thread for about 600 ms in total.
                                Thread.Sleep(500);
                                mediaElement.IsMuted = true;
                                mediaElement.Play();
                                Thread.Sleep(100);
                                mediaElement.Pause();
                                MusicPauseByTip = true;
                                // 音乐在放，之前的命令暂停已被继续播放（语音、点击、换歌）取代
                                MusicPauseByOrder = false;
                                mediaElement.IsMuted = false;
                                // Clearing PlayOrSuspend lets PlayGoOnByTip's !PlayOrSuspend check
                                // pass when the tip ends.
                                MainViewHandle.PlayOrSuspend = false;
                            }
                            else { MusicPauseByTip = false; }
                        }
                    }
                }));
            }
            catch (Exception e)
            {
                Log.Error("MediaMusicService|PauseByTip|Error: " + e.Message);
            }
        }
        /// <summary>
        /// 播放歌曲
        /// </summary>
        /// <param name="songInfo">歌曲信息</param>
        /// <returns></returns>
       public ResultMessage<Boolean, string> PlaySong(SongInfo songInfo)
        {
             try
            {
                Const.Patcher.BeginInvoke((Action)(delegate
                {
                    // MainViewHandle.songNum is reset to 0 before the song is handed to
                    // MusicPage.PlayMusic with false as its second argument.
                    MainViewHandle.songNum = 0;
                    musicPage.PlayMusic(songInfo, false);
                    // 语音播放时显示放着 MusicPage 的音乐窗体（同视频 VideoPlay 显示视频页）
                    mainViewHandle.ShowMusicImg();
                }));
            }
            catch (Exception e)
            {
                Log.Error("MediaMusicService|PlaySong|Error: " + e.Message);
            }
            // Result is false here while the other commands report true. The reply names the song
            // title, or the generic word 歌曲 when Title is exactly "". For example, a Title of ""
            // gives 正在为您播放歌曲. A null Title formats as an empty name.
            resultMessage.Result = false;
            resultMessage.Message = string.Format("正在为您播放{0}", songInfo.Title == "" ? "歌曲" : songInfo.Title);
            return resultMessage;
        }

       public ResultMessage<bool, string> PlayGoOn()
       {
             try
            {
                Const.Patcher.BeginInvoke((Action)(delegate
                {
                    MediaElement mediaElement = musicPage.mediaElement;
                    if (mediaElement != null)
                    {
                        
                        // PlayOrSuspend is cleared and the resume is then left to
                        // ChangePlayOrSuspendImage. This method never calls Play on the element
                        // itself.
                        MainViewHandle.PlayOrSuspend = false;
                        MainViewHandle.GetInstance().ChangePlayOrSuspendImage();
                        // 继续播放的音乐不与正在放的视频同时发声
                        mainViewHandle.ChangeVideoUI();
                    }                   
                }));
            }
            catch (Exception e)
            {
                Log.Error("MediaMusicService|PlayGoOn|Error: " + e.Message);
            }
            resultMessage.Result = true;
            resultMessage.Message = string.Format("正在为您{0}", "继续播放");
            return resultMessage;
       }

       public ResultMessage<bool, string> Pause()
       {
            try
            {
                Const.Patcher.BeginInvoke((Action)(delegate
                {   
                    // The flag is set even when nothing is playing, so the next PlayGoOnByTip will
                    // not resume music after an explicit pause request.
                    MusicPauseByOrder = true;
                    MediaElement mediaElement = musicPage.mediaElement;
                    // The pause sequence matches PauseByTip's muted play-then-pause. It runs only
                    // when music is playing.
                    if (mediaElement != null && MainViewHandle.PlayOrSuspend)
                    {   
                        musicPage.mediaPlay.Source = new BitmapImage(new Uri("../../Images/media/mu_play.png", UriKind.RelativeOrAbsolute));
                        Thread.Sleep(500);
                        mediaElement.IsMuted = true;
                        mediaElement.Play();
                        Thread.Sleep(100);
                        mediaElement.Pause();
                        mediaElement.IsMuted = false;
                        MainViewHandle.PlayOrSuspend = false;                    
                    }
                }));
            }
            catch (Exception e)
            {
                 Log.Error("MediaMusicService|Pause|Error: " + e.Message);
             }
            resultMessage.Result = true;
            resultMessage.Message = string.Format("正在为您{0}", "暂停播放");
            return resultMessage;
       }

       public ResultMessage<bool, string> Previous()
       {
             try
            {
                Const.Patcher.BeginInvoke((Action)(delegate
                {
                    // Previous and Next only delegate to MainViewHandle's PlayBack and PlayNext.
                    // The chosen track is not reflected in the reply.
                    mainViewHandle.PlayBack();
               }));
            }
            catch (Exception e)
            {
                Log.Error("MediaMusicService|Previous|Error: " + e.Message);
            }
            resultMessage.Result = true;
            resultMessage.Message = string.Format("正在为您{0}", "播放上一首");
            return resultMessage;
       }

       public ResultMessage<bool, string> Next()
       {
             try
             {
                 Const.Patcher.BeginInvoke((Action)(delegate
                 {
                     mainViewHandle.PlayNext();
                 }));
             }
             catch (Exception e)
             {
                 Log.Error("MediaMusicService|PlaySong|Next: " + e.Message); 
             }
             resultMessage.Result = true;
             resultMessage.Message = string.Format("正在为您{0}", "播放下一首");
             return resultMessage;
       }

       /// <summary>
       /// This and the other unsupported commands below return Result true with the 当前不存在该操作 reply
       /// and touch no state.
       /// </summary>
       public ResultMessage<bool, string> Stop()
       {
            resultMessage.Result = true;
            resultMessage.Message = "当前不存在该操作";
            return resultMessage;
       }

       public ResultMessage<bool, string> Disorder()
       {
            try
            {
                Const.Patcher.BeginInvoke((Action)(delegate
                {
                    // Turning random on also turns circulate off and swaps both button images, so
                    // the two modes are never on together. If random is already on, nothing
                    // changes but the reply is still sent.
                    if (!MainViewHandle.ISRandomPlay)
                    {
                        musicPage.imageRandom.Source = new BitmapImage(new Uri("../../Images/media/zenvobex_suijip.png", UriKind.RelativeOrAbsolute));
                        MainViewHandle.ISRandomPlay = true;
                        if (MainViewHandle.ISCirculatePlay)
                        {
                            musicPage.imageCirculate.Source = new BitmapImage(new Uri("../../Images/media/zenvobex_xunhuan.png", UriKind.RelativeOrAbsolute));
                            MainViewHandle.ISCirculatePlay = false;
                        }
                    }   
                }));
            }
            catch (Exception e)
            {
                Log.Error("MediaMusicService|Disorder|Error: " + e.Message); 
            }
            resultMessage.Result = true;
            resultMessage.Message = string.Format("正在为您{0}", "随机播放");
            return resultMessage;
       }

       public ResultMessage<bool, string> Repeat()
       {
            try
            {
                Const.Patcher.BeginInvoke((Action)(delegate
                {
                    // This mirrors Disorder. Enabling circulate switches random off along with its
                    // image.
                    if (!MainViewHandle.ISCirculatePlay)
                    {
                        musicPage.imageCirculate.Source = new BitmapImage(new Uri("../../Images/media/zenvobex_xunhuanp.png", UriKind.RelativeOrAbsolute));
                        MainViewHandle.ISCirculatePlay = true;

                        if (MainViewHandle.ISRandomPlay)
                        {
                            musicPage.imageRandom.Source = new BitmapImage(new Uri("../../Images/media/zenvobex_suiji.png", UriKind.RelativeOrAbsolute));
                            MainViewHandle.ISRandomPlay = false;
                        }
                    }    
                }));
            }
            catch (Exception e)
            {
                Log.Error("MediaMusicService|Disorder|Repeat: " + e.Message); 
            }
            resultMessage.Result = true;
            resultMessage.Message = string.Format("正在为您{0}", "循环播放");
            return resultMessage;
       }

       public ResultMessage<bool, string> Order()
       {
            try
            {
                Const.Patcher.BeginInvoke((Action)(delegate
                {
                    musicPage.imageCirculate.Source = new BitmapImage(new Uri("../../Images/media/zenvobex_xunhuan.png", UriKind.RelativeOrAbsolute));
                    musicPage.imageRandom.Source = new BitmapImage(new Uri("../../Images/media/zenvobex_suiji.png", UriKind.RelativeOrAbsolute));

                    // Order clears all three mode flags, including the single-song flag that
                    // SingleCircle sets, and resets both images.
                    MainViewHandle.ISPlayOnly = false;
                    MainViewHandle.ISRandomPlay = false;
                    MainViewHandle.ISCirculatePlay = false;
                }));
            }
            catch (Exception e)
            {
                Log.Error("MediaMusicService|Disorder|Order: " + e.Message); 
            }
            resultMessage.Result = true;
            resultMessage.Message = string.Format("正在为您{0}", "顺序播放");
            return resultMessage;
       }

       public ResultMessage<bool, string> SingleCircle()
       {
             try
            {
                // This runs directly on the calling thread instead of through the dispatcher. It
                // leaves the random and circulate flags and images as they are.
                MainViewHandle.ISPlayOnly = true;
            }
            catch (Exception e)
            {
                Log.Error("MediaMusicService|Disorder|SingleCircle: " + e.Message);
            }
            resultMessage.Result = true;
            resultMessage.Message = string.Format("正在为您{0}", "单曲循环");
            return resultMessage;
       }

       public ResultMessage<bool, string> SingleOnce()
       {
            resultMessage.Result = true;
            resultMessage.Message = "当前不存在该操作";
            return resultMessage;
       }

       public ResultMessage<bool, string> Plus()
       {
            resultMessage.Result = true;
            resultMessage.Message = "当前不存在该操作";
            return resultMessage;
       }

       public ResultMessage<bool, string> Minus()
       {
            resultMessage.Result = true;
            resultMessage.Message = "当前不存在该操作";
            return resultMessage;
       }

       public ResultMessage<bool, string> Mute()
       {
            resultMessage.Result = true;
            resultMessage.Message = "当前不存在该操作";
            return resultMessage;
       }

       public ResultMessage<bool, string> MuteNot()
       {
            resultMessage.Result = true;
            resultMessage.Message = "当前不存在该操作";
            return resultMessage;
       }

       public ResultMessage<bool, string> Speed()
       {
            resultMessage.Result = true;
            resultMessage.Message = "当前不存在该操作";
            return resultMessage;
       }

       public ResultMessage<bool, string> Back()
       {
            resultMessage.Result = true;
            resultMessage.Message = "当前不存在该操作";
            return resultMessage;
       }

        public void Init(string filePaths, bool isRefresh)
        {
                // Each call scans filePaths with a fresh BasePlayer. The results land in
                // BasePlayer's static songInfoList, which GetBaseSongList returns.
                Helper.MediaPlayerHelper.BasePlayer basePlayer = new Helper.MediaPlayerHelper.BasePlayer();
                basePlayer.GetAllSongsForPath(filePaths);
        }
        public ResultMessage<bool, string> OpenPlayer()
        {
            resultMessage.Result = true;
            resultMessage.Message = "当前不存在该操作";
            return resultMessage;
        }

        public List<SongInfo> GetBaseSongList()
        {
            // The shared static list object is returned itself, so callers and later scans work on
            // the same list.
            return Helper.MediaPlayerHelper.BasePlayer.songInfoList;
        }

        /// <summary>
        /// 按歌名或歌手搜索曲库
        /// </summary>
        public List<SongInfo> RecommenedMusic(string keyword)
        {
            // The match is an ordinal, case-sensitive substring test, and a null Title or Artist
            // counts as empty. For example, keyword "Love" matches the title "Lovely" but not
            // "love song". An empty keyword matches every song.
            return GetBaseSongList().FindAll(s => (s.Title ?? "").Contains(keyword) || (s.Artist ?? "").Contains(keyword));
        }

        public SongInfo GetMediaInfo(SongInfo songInfo, MediaType mediaType)
        {
            // Song details are looked up through a new BasePlayer. The mediaType argument is not
            // passed on.
            Helper.MediaPlayerHelper.BasePlayer basePlayer = new Helper.MediaPlayerHelper.BasePlayer();
            return basePlayer.SelectSongInFo(songInfo);
        }
    }
}
