/*
 * Declares loading photos from a named subfolder and reloading them from a new folder.
 */
namespace Com.Milefen.IController
{
    /// <summary>
    /// 图片控制器接口
    /// </summary>
    public interface IPhotoController
    {
        void LoadPhotos(string subFolderName);
        void ReLoadPhotosBySetChange(string newFolderName);
    }
}
