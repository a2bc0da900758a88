using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Com.Milefen.Common;
using Com.Milefen.Common.Model;
using Com.Milefen.Common.Model.DiyRing;
using Com.Milefen.ParamConfigHelper.Model;
using Com.Milefen.Service.Impl;
using Com.Milefen.Service.Interface;
using Helper.MediaPlayerHelper;
using StandIn.Server;
using Xunit;

namespace Main.Tests
{
    /// <summary>
    /// The stand-in server for the tests. When the test assembly loads, a free port is picked and
    /// the appSettings of src/App.config, with their addresses moved to that port, become this
    /// process's configuration (Const reads it). The server is started on that port the first time
    /// it is asked for.
    /// </summary>
    public static class StandInFixture
    {
        public static int Port;
        /// <summary>
        /// Lazy starts the server once, on first use, after the initializer has chosen the port;
        /// its default thread-safe mode keeps concurrent first uses down to one start.
        /// </summary>
        private static readonly Lazy<StandInServer> server = new Lazy<StandInServer>(() => StandInServer.Start(Port));

        public static StandInServer Server
        {
            get { return server.Value; }
        }

        [ModuleInitializer]
        public static void UseLoopbackConfig()
        {
            // Binding to port 0 lets the OS choose a free port, which is read back from the local
            // endpoint; the probe is then stopped so the server can bind that port later.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string config = Path.Combine(Path.GetTempPath(), "Main.Tests." + Port + ".config");
            // Only appSettings: .NET's configuration knows no system.serviceModel section.
            XElement appSettings = XDocument.Load(AppConfig()).Root.Element("appSettings");
            File.WriteAllText(config, new XElement("configuration", appSettings).ToString().Replace("127.0.0.1:8765", "127.0.0.1:" + Port));
            // APP_CONFIG_FILE must be set before the configuration is first read, which is why
            // this runs as a module initializer.
            AppContext.SetData("APP_CONFIG_FILE", config);
        }

        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so App.config is found
        /// two levels above the test folder, under src, whatever the working directory is.
        /// </summary>
        private static string AppConfig([CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), "..", "..", "src", "App.config");
        }
    }

    public class ServiceTests
    {
        private static readonly HttpClient http = new HttpClient();

        public ServiceTests()
        {
            // Reading Server starts the server on the first test; the assert only checks that it
            // was created.
            Assert.NotNull(StandInFixture.Server);
        }

        [Fact]
        public void AppStore_ListsTheCatalogue_WhoseFilesMatchTheirMd5AndSize()
        {
            List<AppStoreInfo> apps = AppStoreService.GetInstance().GetAppList();
            Assert.NotEmpty(apps);
            foreach (AppStoreInfo app in apps)
            {
                // Each download path must serve a file whose MD5, compared in any letter case, and
                // whose length match the catalogue.
                byte[] file = http.GetByteArrayAsync(app.downLoadPath).Result;
                Assert.Equal(app.md5, Convert.ToHexString(System.Security.Cryptography.MD5.HashData(file)), StringComparer.OrdinalIgnoreCase);
                Assert.Equal(app.size, file.Length);
                Assert.Equal(AppState.UnInStall, app.appState);
            }
        }

        [Fact]
        public void DiyRing_SearchCodeLoginStatusOpenSet_WithTheErrorsCallersBranchOn()
        {
            IDiyRingService service = DiyRingService.GetInstance();
            // MusicViewHandle searches with artist and title joined.
            List<SongInfo> rings = service.SearchRing("光良" + "童话").songInfos;
            Assert.Equal("光良", rings[0].Artist);
            Assert.Equal(RingType.Personal, rings[0].ringtype);
            // An unknown search gives an empty list, not null.
            Assert.Empty(service.SearchRing("无名氏" + "无题").songInfos);

            string phone = "13912345678";
            Assert.False(service.Randomcode("12345", RandomcodeUseType.Login).IsSucess());
            Assert.True(service.Randomcode(phone, RandomcodeUseType.Login).IsSucess());
            // A wrong code fails and leaves no account.
            Assert.False(service.Login(phone, "wrong").IsSucess());
            Assert.Null(service.GetAccountInfo());
            // The login code is read back from the server's sms endpoint, so the test logs in with
            // whatever code the server issued.
            string code = http.GetStringAsync(Const.DiyRingUrl + "sms?phone=" + phone).Result;
            Assert.True(service.Login(phone, code).IsSucess());
            Assert.Equal(phone, service.GetAccountInfo().phoneNo);

            Assert.Equal("0", service.GetRingStatus().diyringstatus);
            // Setting a ring fails until the business is opened, which moves diyringstatus from
            // "0" to "1".
            Assert.False(service.SetRing(rings[0]).IsSucess());
            Assert.True(service.OpenRingBusiness(Registertype.Person).IsSucess());
            Assert.Equal("1", service.GetRingStatus().diyringstatus);
            Assert.True(service.SetRing(rings[0]).IsSucess());
        }

        [Fact]
        public void BasePlayer_ScansAFolder_AndFindsTheSpokenTitle()
        {
            string root = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            WriteMp3(Path.Combine(root, "a.mp3"), "童话", "光良");
            WriteMp3(Path.Combine(root, "sub", "b.mp3"), "后来", "刘若英");
            WriteMp3(Path.Combine(root, "无标签.mp3"), null, null);
            File.WriteAllText(Path.Combine(root, "sub", "电影.mp4"), "");
            File.WriteAllText(Path.Combine(root, "notes.txt"), "");
            BasePlayer player = new BasePlayer();

            player.GetAllSongsForPath(root);
            // songInfoList is static. The scan descends into sub and counts only the three .mp3
            // files, so the .txt and .mp4 files are left out.
            Assert.Equal(3, BasePlayer.songInfoList.Count);
            Assert.Equal(Path.Combine(root, "sub", "b.mp3"), player.SelectSongInFo(new SongInfo { Title = "后来" }).SongPath);
            Assert.Equal("后来", player.SelectSongInFo(new SongInfo { Artist = "刘若英" }).Title);
            // A file with no tags must still be found when asked for as 无标签.
            Assert.NotNull(player.SelectSongInFo(new SongInfo { Title = "无标签" }));
            // A title that matches nothing gives null.
            Assert.Null(player.SelectSongInFo(new SongInfo { Title = "不存在" }));

            player.GetAllVideoForPath(root);
            // Videos go into the static voideInfoList, and the empty .mp4 file is listed with its
            // name, without extension, as its title.
            Assert.Equal("电影", Assert.Single(BasePlayer.voideInfoList).Title);
            Assert.NotNull(player.SelectVideoInFo("电影"));
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Ten silent MPEG-1 Layer III frames, with title and artist tags written by TagLibSharp.
        /// </summary>
        private static void WriteMp3(string path, string title, string artist)
        {
            byte[] frame = new byte[417];
            frame[0] = 0xFF;
            frame[1] = 0xFB;
            frame[2] = 0x90;
            using (FileStream stream = File.Create(path))
            {
                for (int i = 0; i < 10; i++)
                {
                    stream.Write(frame, 0, frame.Length);
                }
            }
            // With a null title no tags are written, which gives the untagged file used above.
            if (title != null)
            {
                // Tagging runs after the stream is closed, so TagLib opens the finished file on
                // its own.
                using (TagLib.File file = TagLib.File.Create(path))
                {
                    file.Tag.Title = title;
                    file.Tag.Performers = new[] { artist };
                    file.Save();
                }
            }
        }
    }
}
