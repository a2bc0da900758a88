/*
 * Keeps a static, in-memory library of local songs and videos and matches spoken names against it.
 * A scan walks each semicolon-separated folder recursively and builds SongInfo entries, each with
 * a fresh Guid. It then replaces the whole static list, so a new scan discards the previous one.
 * Songs take their title and artist from Shell folder details and their covers from TagLib.
 * Lookups try an exact, trimmed, case-insensitive title match before a two-way substring match,
 * and an empty title yields the first entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Shell32;

namespace Helper.MediaPlayerHelper
{
    /// <summary>
    /// 本地媒体库：扫描歌曲与视频目录，按语音说出的名称查找
    /// </summary>
    public class BasePlayer
    {
        private const string TAG = "BasePlayer";

        /// <summary>
        /// 本地歌曲列表
        /// </summary>
        public static List<SongInfo> songInfoList = new List<SongInfo>();

        /// <summary>
        /// 本地视频列表
        /// </summary>
        public static List<SongInfo> voideInfoList = new List<SongInfo>();

        #region 扫描

        /// <summary>
        /// 扫描目录（多个以 ; 分隔）下的全部 .mp3，读取标签与封面，替换歌曲列表
        /// </summary>
        public void GetAllSongsForPath(string filePaths)
        {
            // Entries collect in a local list and are assigned to songInfoList only after the
            // loop. Readers of the static field therefore see the old list or the finished one,
            // never one this scan is still filling.
            List<SongInfo> list = new List<SongInfo>();
            // One Shell object serves every file in this scan.
            ShellClass sh = new ShellClass();
            foreach (string file in GetFiles(filePaths, ".mp3"))
            {
                try
                {
                    Folder dir = sh.NameSpace(Path.GetDirectoryName(file));
                    FolderItem item = dir.ParseName(Path.GetFileName(file));
                    string title = dir.GetDetailsOf(item, 21) as string;
                    // When the detail read into title is null or empty, the file name without
                    // extension becomes the title; for example, C:\Music\a.mp3 gives "a".
                    SongInfo songInfo = NewInfo(file, string.IsNullOrEmpty(title) ? Path.GetFileNameWithoutExtension(file) : title);
                    songInfo.Artist = dir.GetDetailsOf(item, 13) as string;
                    // 先加入列表：封面读不出（TagLib不认的文件）时歌曲仍可语音播放，用默认封面
                    list.Add(songInfo);
                    songInfo.BImgList = GetCovers(file);
                }
                catch (Exception ex)
                {
                    // A failure before list.Add leaves the file out of the list. A failure after
                    // it keeps the song without covers. Either way the scan moves on to the next
                    // file.
                    Log.Error(TAG + " | GetAllSongsForPath | " + file + " | " + ex.Message);
                }
            }
            songInfoList = list;
            Log.Info(TAG + " | GetAllSongsForPath | count:" + list.Count);
        }

        /// <summary>
        /// 扫描目录（多个以 ; 分隔）下 Const.VIDEOTYPE 中的视频，文件名为标题，替换视频列表
        /// </summary>
        public void GetAllVideoForPath(string filePaths)
        {
            // Passing a null extension makes GetFiles pick files whose extension appears in
            // Const.VIDEOTYPE. ToList forces the lazy walk to finish before the field is replaced.
            voideInfoList = GetFiles(filePaths, null).Select(f => NewInfo(f, Path.GetFileNameWithoutExtension(f))).ToList();
            Log.Info(TAG + " | GetAllVideoForPath | count:" + voideInfoList.Count);
        }

        private static IEnumerable<string> GetFiles(string filePaths, string extension)
        {
            // A null filePaths becomes an empty string. Pieces that are not existing directories,
            // including the empty piece after a trailing ';', are skipped without error.
            foreach (string path in (filePaths ?? "").Split(';').Where(p => Directory.Exists(p)))
            {
                // Recursive listing: a folder listed twice, or nested inside another listed
                // folder, yields its files twice.
                foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                {
                    // Lowercasing lets ".MP3" match ".mp3".
                    string ext = Path.GetExtension(file).ToLower();
                    // With no extension given, the length check keeps files without an extension
                    // from being tested against Const.VIDEOTYPE. Otherwise the extension must
                    // equal the given one exactly.
                    if (extension == null ? ext.Length > 1 && Const.VIDEOTYPE.Contains(ext) : ext == extension)
                    {
                        yield return file;
                    }
                }
            }
        }

        private static SongInfo NewInfo(string file, string title)
        {
            SongInfo songInfo = new SongInfo();
            // Each scan assigns new Guids, so IDs held from an earlier scan do not match the new
            // entries.
            songInfo.ID = Guid.NewGuid();
            songInfo.Title = title;
            songInfo.SongPath = file;
            songInfo.filePath = file;
            songInfo.MusicType = MusicType.GENERAL;
            return songInfo;
        }

        /// <summary>
        /// 歌曲内嵌的封面图片，没有时为空列表
        /// </summary>
        private static List<System.Drawing.Image> GetCovers(string file)
        {
            List<System.Drawing.Image> images = new List<System.Drawing.Image>();
            // The TagLib file is disposed once its pictures are read. Each MemoryStream stays open
            // because System.Drawing needs the stream for the lifetime of an Image built from it.
            using (TagLib.File tagFile = TagLib.File.Create(file))
            {
                // A file with no embedded pictures gives an empty list rather than null.
                foreach (TagLib.IPicture picture in tagFile.Tag.Pictures)
                {
                    images.Add(System.Drawing.Image.FromStream(new MemoryStream(picture.Data.Data)));
                }
            }
            return images;
        }

        #endregion

        #region 查找

        /// <summary>
        /// 按说出的歌名（可带歌手）查找歌曲：歌名相同优先，其次互相包含；说了歌手时先在该歌手的歌中找，
        /// 只说歌手时取其第一首；找不到为 null
        /// </summary>
        public SongInfo SelectSongInFo(SongInfo songInfo)
        {
            // With no artist, the title is searched over all songs. An empty title then returns
            // the first song, or null when the list is empty.
            if (string.IsNullOrEmpty(songInfo.Artist))
            {
                return Find(songInfoList, songInfo.Title);
            }
            // With an artist, the search first covers only songs whose artist contains the spoken
            // one or is contained in it. With an empty title, this returns that artist's first
            // song.
            SongInfo found = Find(songInfoList.Where(s => Like(s.Artist, songInfo.Artist)).ToList(), songInfo.Title);
            // If the artist filter finds nothing but a title was spoken, the title is searched
            // across all songs: a title by another singer still matches. With no title, the result
            // is null rather than an arbitrary first song.
            return found ?? (string.IsNullOrEmpty(songInfo.Title) ? null : Find(songInfoList, songInfo.Title));
        }

        /// <summary>
        /// 按说出的名称查找视频
        /// </summary>
        public SongInfo SelectVideoInFo(string title)
        {
            return Find(voideInfoList, title);
        }

        private static SongInfo Find(List<SongInfo> list, string title)
        {
            // A null or empty title returns the first entry, or null for an empty list.
            if (string.IsNullOrEmpty(title))
            {
                return list.FirstOrDefault();
            }
            // Exact matches win over partial ones even when the partial match comes first: for
            // "hello", the list ["hello world", "Hello"] returns "Hello".
            return list.FirstOrDefault(s => Same(s.Title, title)) ?? list.FirstOrDefault(s => Like(s.Title, title));
        }

        private static bool Same(string a, string b)
        {
            // Compares ordinally and case-insensitively after trimming; null on either side never
            // matches.
            return a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private static bool Like(string a, string b)
        {
            // Blank values never match. Without this check, an empty spoken name would be
            // contained in every title.
            if (string.IsNullOrWhiteSpace(a) || string.IsNullOrWhiteSpace(b))
            {
                return false;
            }
            a = a.Trim().ToLower();
            b = b.Trim().ToLower();
            // Containment works either way: spoken "moon" matches "Moon River", and spoken "moon
            // river live" also matches "Moon River".
            return a.Contains(b) || b.Contains(a);
        }

        #endregion
    }
}
