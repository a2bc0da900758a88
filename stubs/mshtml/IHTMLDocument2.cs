// 替身（stand-in）：代替 MSHTML 的互操作程序集 mshtml，只有 VideoPlayListPage 读取的
// IHTMLDocument2.body.innerHTML。在 Windows 上按接口号向浏览器的文档对象查询，成员按名字经 IDispatch 调用。
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// 网页文档
    /// </summary>
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        IHTMLElement body { get; }
    }

    /// <summary>
    /// 网页元素
    /// </summary>
    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        string innerHTML { get; }
    }
}
