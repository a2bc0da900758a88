// 替身（stand-in）：代替 Windows 外壳的 COM 互操作程序集 Interop.Shell32（命名空间 Shell32），
// 只有 MusicViewHandle.GetMp3Info 用到的 ShellClass.NameSpace、Folder.ParseName、Folder.GetDetailsOf。
// 详细信息列：13 歌手，14 专辑，21 标题；由 TagLibSharp 从文件标签读出，没有该标签或文件读不出时为空串。
using System.IO;

namespace Shell32
{
    /// <summary>
    /// 外壳
    /// </summary>
    public class ShellClass
    {
        public Folder NameSpace(object vDir)
        {
            // This stub always returns a Folder, even for a missing folder; Shell32 returns null.
            return new Folder(vDir as string);
        }
    }

    /// <summary>
    /// 文件夹
    /// </summary>
    public class Folder
    {
        private readonly string path;

        public Folder(string path)
        {
            this.path = path;
        }

        public FolderItem ParseName(string bName)
        {
            return new FolderItem(Path.Combine(path, bName));
        }

        public object GetDetailsOf(object vItem, int iColumn)
        {
            FolderItem item = vItem as FolderItem;
            // A null item gives "" here; Shell32 returns the column header name.
            if (item == null)
                return "";
            try
            {
                using (TagLib.File file = TagLib.File.Create(item.Path))
                {
                    string value = null;
                    switch (iColumn)
                    {
                        case 13: value = file.Tag.JoinedPerformers; break;
                        case 14: value = file.Tag.Album; break;
                        case 21: value = file.Tag.Title; break;
                    }
                    return value ?? "";
                }
            }
            catch (TagLib.UnsupportedFormatException) { return ""; }
            catch (TagLib.CorruptFileException) { return ""; }
            catch (IOException) { return ""; }
        }
    }

    /// <summary>
    /// 文件夹中的一项
    /// </summary>
    public class FolderItem
    {
        public FolderItem(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
