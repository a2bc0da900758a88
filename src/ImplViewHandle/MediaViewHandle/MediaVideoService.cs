/*
 * Implements IMediaService for video. Play, resume, pause and stop are queued to VideoPage on the
 * UI dispatcher, and every other command reports "not supported". Each method overwrites and
 * returns the same static ResultMessage, so a result kept by a caller changes on the next call
 * from any caller. Result is set to true in every method, and the play commands report success
 * before the queued UI work runs. Init refills BasePlayer's static video list from a folder, and
 * the list and lookup methods read through BasePlayer.
 */
using System;
using System.Collections.Generic;
using Com.Milefen.Common.Model;
using Com.Milefen.Main.ImplViewHandle;
using Com.Milefen.Service;
using Com.Milefen.Service.Impl;
using Com.Milefen.Service.Interface;
using Com.Milefen.Common;
using Helper.MediaPlayerHelper;
using Main.View.Video;

namespace Main.ImplViewHandle.MediaViewHandle
{
    public class MediaVideoService : IMediaService
    {

        private MainView mainWindow;
        private EngineView engineView;
        private MainViewHandle mainViewHandle;
        private VideoPage videoPage;

        /// <summary>
        /// One instance shared by all calls and all instances of this class.
        /// </summary>
        public static ResultMessage<Boolean, string> resultMessage = new ResultMessage<Boolean, string>(false, "");

        /// <summary>
        /// Looks up the shared window and page singletons once. videoPage is the target of the
        /// playback commands.
        /// </summary>
        public MediaVideoService()
        {
            this.mainWindow = MainView.GetInstance();
            engineView = EngineView.GetInstance();
            mainViewHandle = MainViewHandle.GetInstance();
            videoPage = VideoPage.GetInstance();
        }

        /// <summary>
        /// Builds the spoken reply from the title. An empty title falls back to the generic word
        /// for video.
        /// </summary>
        public ResultMessage<bool, string> PlaySong(SongInfo songInfo)
        {
            try
            {
                // BeginInvoke only queues the call, so this try catches queuing errors. An
                // exception from PlayVideo itself is raised on the dispatcher, not here.
                Const.Patcher.BeginInvoke((Action)(() =>
                {
                    videoPage.PlayVideo(songInfo);
                }));
            }
            catch (Exception ex)
            {
                Log.Error("MediaVideoService|PlaySong|Error: " +ex.Message);
            }
            resultMessage.Result = true;
            resultMessage.Message = "正在为您" + "播放" + (songInfo.Title == "" ? "视频" : songInfo.Title);
            return resultMessage;
        }

        public ResultMessage<bool, string> PlayGoOn()
        {
            try
            {
                Const.Patcher.BeginInvoke((Action)(() =>
                {
                    videoPage.VideoPlay();
                }));
            }
            catch (Exception ex)
            {
                Log.Error("MediaVideoService|PlayGoOn|Error: " + ex.Message);
            }
            resultMessage.Result = true;
            resultMessage.Message = "正在为您" + "继续播放";
            return resultMessage;
        }

        public ResultMessage<bool, string> Pause()
        {
            try
            {
                Const.Patcher.BeginInvoke((Action)(() =>
                {
                    videoPage.VideoPause();
                }));
            }
            catch (Exception ex)
            {
                Log.Error("MediaVideoService|Pause|Error: " + ex.Message);
            }
            resultMessage.Result = true;
            resultMessage.Message = "正在为您" + "暂停播放";
            return resultMessage;
        }

        /// <summary>
        /// This and the other unsupported commands still return Result true, with the "not
        /// supported" message.
        /// </summary>
        public ResultMessage<bool, string> Previous()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public ResultMessage<bool, string> Next()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public ResultMessage<bool, string> Stop()
        {
            try
            {
                Const.Patcher.BeginInvoke((Action)(() =>
                {
                    videoPage.VideoStop();
                }));
            }
            catch (Exception ex)
            {
                Log.Error("MediaVideoService|Stop|Error: " + ex.Message);
            }
            resultMessage.Result = true;
            resultMessage.Message = "正在为您" + "停止播放";
            return resultMessage;
        }

        public ResultMessage<bool, string> Disorder()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public ResultMessage<bool, string> Repeat()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public ResultMessage<bool, string> Order()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public ResultMessage<bool, string> SingleCircle()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public ResultMessage<bool, string> SingleOnce()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public ResultMessage<bool, string> Plus()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public ResultMessage<bool, string> Minus()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public ResultMessage<bool, string> Mute()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public ResultMessage<bool, string> MuteNot()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }
        //倍速
        public ResultMessage<bool, string> Speed()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public ResultMessage<bool, string> Back()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public void Init(string filePaths, bool isRefresh)
        {
            // Replaces the static list before scanning, so entries from an earlier folder are
            // dropped, and readers see an empty list from this point.
            BasePlayer.voideInfoList = new List<SongInfo>();
            // A BasePlayer is created only to run the scan. The list lives in the static field.
            new BasePlayer().GetAllVideoForPath(filePaths);
        }

        public ResultMessage<bool, string> OpenPlayer()
        {
            resultMessage.Result = true;
            resultMessage.Message = "暂不支持";
            return resultMessage;
        }

        public List<SongInfo> GetBaseSongList()
        {
            // Returns the static list itself, so callers see later changes made to it.
            return BasePlayer.voideInfoList;
        }

        public SongInfo GetMediaInfo(SongInfo songInfo, MediaType mediaType)
        {
            // Looks the video up by title only.
            return new BasePlayer().SelectVideoInFo(songInfo.Title);
        }
    }
}
