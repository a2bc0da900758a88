using System;
using System.Collections.Generic;

namespace Com.Milefen.Common.Model
{
    /// <summary>
    /// 歌曲（视频）信息
    /// </summary>
    public class SongInfo
    {
        public Guid ID { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public string SongPath { get; set; }
        public string filePath { get; set; }

        /// <summary>
        /// 歌曲类型：0 本地文件，1 在线
        /// </summary>
        public int MusicType { get; set; }

        /// <summary>
        /// 专辑封面
        /// </summary>
        public List<System.Drawing.Image> BImgList { get; set; }

        /// <summary>
        /// 专辑图片地址，逗号分隔
        /// </summary>
        public string AlbumPicThumb { get; set; }

        #region 彩铃
        /// <summary>
        /// 彩铃编号（设置彩铃时使用）
        /// </summary>
        public string ringId { get; set; }
        public RingType ringtype { get; set; }

        /// <summary>
        /// 运营商支持情况 "移动|联通|电信"，如 "1|0|1"
        /// </summary>
        public string opt { get; set; }
        #endregion
    }
}
