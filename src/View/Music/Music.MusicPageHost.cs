/*
 * Hosts the music panel as a single child window that the coordinator stacks above the main
 * window. Its context-menu handlers turn list items back into IDs for
 * MainViewHandle.DeleteSongInfo, and the play handler reloads the saved playlist into
 * MainViewHandle's static fields before starting a song. The search box asks MediaMusicService for
 * recommendations and lists each result with its thumbnail URLs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Com.Milefen.Common;
using Com.Milefen.ParamConfigHelper.BLL;
using Main.ImplViewHandle;
using System.Windows.Media.Animation;
using Main.ImplViewHandle.MediaViewHandle;
using Com.Milefen.Common.Model;
using Main.View.Video;

namespace Main.View.Music
{
    /// <summary>
    /// Music.xaml 的交互逻辑
    /// </summary>
    public partial class Music
    {
        public MediaMusicService mediaMusicService;

        //语音音乐页单例，构造函数里放入 musicPageHost
        private MusicPage musicPage = MusicPage.GetInstance();

        protected override void OnRequestBringIntoView(RequestBringIntoViewEventArgs e)
        {
            // Re-applies the taskbar icon setting through XWindowIconManager with this window's
            // handle before the base handling runs.
            XWindowIconManager.SetTaskBarIconVisibility(this.Handle);
            base.OnRequestBringIntoView(e);
        }

        private void imgMusicLogo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        //删除音乐列表
        private void listItemDelete_Click(object sender, RoutedEventArgs e)
        {
            List<string> idList = new List<string>();
            // The menu's PlacementTarget is the list item; its Tag is Title|Artist|SongPath|ID.
            idList.Add(((ListBoxItem)((ContextMenu)((MenuItem)sender).Parent).PlacementTarget).Tag.ToString().Split('|')[3]);
            MainViewHandle.GetInstance().DeleteSongInfo(idList);
        }

        //绑定删除所有音乐
        private void listItemDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            List<string> idList = new List<string>();
            // Collects the ID of every song in the current static playlist and deletes them in one
            // DeleteSongInfo call.
            int count = MainViewHandle.songInfoList.Count;
            for (int i = 0; i < count; i++)
            {
                idList.Add(MainViewHandle.songInfoList[i].ID.ToString());
            }
            MainViewHandle.GetInstance().DeleteSongInfo(idList);
        }

        //绑定删除指定歌曲
        private void listItemDeleteOne_Click(object sender, RoutedEventArgs e)
        {

        }

        private void listItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        //播放
        private void menuItemPlay_Click(object sender, RoutedEventArgs e)
        {
            Log.Error("musicPage | menuItemPlay_Click | Enter");
            // The Tag is split on the pipe character; after the saved playlist is reloaded, the
            // song with the Tag's ID becomes songNum, its images are attached, and it is played
            // and the page marked open.
            string[] sourceInformation = ((ListBoxItem)((ContextMenu)((MenuItem)sender).Parent).PlacementTarget).Tag.ToString().Split('|');
            string songtag = sourceInformation[2];
            MainViewHandle.songInfoList = new MusicInfoManager().SelectList();
            MainViewHandle.songNum = MainViewHandle.songInfoList.FindIndex(s => s.ID.ToString() == sourceInformation[3]);
            MainViewHandle.songInfoList = MainViewHandle.GetInstance().GetSongImg(MainViewHandle.songInfoList);

            musicPage.PlayMusic(MainViewHandle.songInfoList[MainViewHandle.songNum], true);
            MainViewHandle.ISMusicOpen = true;
            Log.Error("musicPage | menuItemPlay_Click | End");
        }

        //搜索音乐
        private void imgSearch_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            searchImgInfo(txtMusic.Text.Trim());
        }

        /// <summary>
        /// 根据搜索框搜索
        /// </summary>
        public void searchImgInfo(string keyword)
        {
            // Empty keywords are ignored; otherwise the result list is rebuilt with one row per
            // song, Title——Artist, plus each non-empty comma-separated thumbnail URL on its own
            // line, the row growing 15 px per URL, so two URLs give 24 + 30 = 54.
            if (!string.IsNullOrEmpty(keyword))
            {
                Log.Info(string.Format("{0} | searchImgInfo | 输入 = {1}", "MusicPage", keyword));
                List<SongInfo> songInfoList = mediaMusicService.RecommenedMusic(keyword);
                Log.Info(string.Format("{0} | searchImgInfo | 输出 = {1}", "MusicPage", songInfoList.Count));

                if (songInfoList != null)
                {
                    MainViewHandle.ISShowMusic = true;
                    // 结果成为当前播放列表，点击一行按路径在其中找到并播放
                    MainViewHandle.songInfoList = songInfoList;
                    musicPage.musicListBox.Items.Clear();
                    int length = songInfoList.Count;
                    for (int i = 0; i < length; i++)
                    {
                        var itemList = new ListBoxItem();
                        itemList.Height = 24;
                        itemList.Tag = songInfoList[i].Title + "|" + songInfoList[i].Artist + "|" + songInfoList[i].SongPath + "|" + songInfoList[i].ID;
                        itemList.Content = songInfoList[i].Title + "——" + songInfoList[i].Artist;
                        if (songInfoList[i].AlbumPicThumb != null)
                        {
                            string[] urls = songInfoList[i].AlbumPicThumb.Split(',');
                            foreach (var url in urls)
                            {
                                if (url != "")
                                {
                                    itemList.Content = itemList.Content + "\n" + url;
                                    itemList.Height = itemList.Height + 15;
                                }
                            }

                        }
                        musicPage.musicListBox.Items.Add(itemList);
                    }
                }
                else
                {
                    musicPage.musicListBox.Items.Clear();
                }
            }
        }
    }
}
