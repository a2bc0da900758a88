/*
 * Loads photos by subfolder name, reloads on folder or setting changes, and reports the current
 * folder.
 */
namespace Com.Milefen.ViewHandle
{
    /// <summary>
    /// 图片视图接口（PhotoView 实现）
    /// </summary>
    public interface IPhotoView
    {
        void LoadPhotos(string subFolderName);
        void ReLoadPhotosByFolderChange(string subFolderName);
        void ReLoadPhotosBySetChange(string newFolderName);
        void SetFolderChangedState(bool flag);
        string GetFolderPath();
        string GetSubFolderName();
    }
}
