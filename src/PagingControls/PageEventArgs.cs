/*
 * Immutable arguments for the pager's two events: the index before a move and the index after it,
 * each fixed at construction.
 */
using System;

namespace Main.PagingControls
{
    /// <summary>
    /// 翻页前事件参数
    /// </summary>
    public class PageChangingEventArgs : EventArgs
    {
        public PageChangingEventArgs(int oldPageIndex)
        {
            OldPageIndex = oldPageIndex;
        }

        public int OldPageIndex { get; private set; }
    }

    /// <summary>
    /// 翻页后事件参数
    /// </summary>
    public class PageChangedEventArgs : EventArgs
    {
        public PageChangedEventArgs(int currentPageIndex)
        {
            CurrentPageIndex = currentPageIndex;
        }

        public int CurrentPageIndex { get; private set; }
    }
}
