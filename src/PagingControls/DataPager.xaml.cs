/*
 * Pager bar that tracks a 1-based current page against a page count derived from TotalCount and
 * PageSize. Setting either of those refreshes the "/count" label. Every page move goes through
 * OnPageChanging, whether it comes from the previous button, the next button or Enter in the page
 * box. OnPageChanging raises PageChanging with the old index, stores and shows the new one, then
 * raises PageChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Main.PagingControls
{
    /// <summary>
    /// 分页控件：页码从1开始，翻页时先发 PageChanging 再改页码、发 PageChanged
    /// </summary>
    public partial class DataPager : UserControl
    {
        private int totalCount;
        /// <summary>
        /// Starts at 1, so until PageSize is set each item counts as one page.
        /// </summary>
        private int pageSize = 1;

        /// <summary>
        /// 翻页前
        /// </summary>
        public event EventHandler<PageChangingEventArgs> PageChanging;

        /// <summary>
        /// 翻页后
        /// </summary>
        public event EventHandler<PageChangedEventArgs> PageChanged;

        public DataPager()
        {
            InitializeComponent();
            PageIndex = 1;
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 总条数
        /// </summary>
        public int TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; txtPageCount.Text = "/" + PageCount; }
        }

        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; txtPageCount.Text = "/" + PageCount; }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            // Ceiling division: 25 items at 10 per page give (25 + 9) / 10 = 3, and a PageSize of
            // zero or less gives 0.
            get { return pageSize > 0 ? (totalCount + pageSize - 1) / pageSize : 0; }
        }

        /// <summary>
        /// 跳到指定页
        /// </summary>
        public void OnPageChanging(int newPageIndex)
        {
            // Performs no range check itself; the handlers below only call it with an index
            // between 1 and PageCount.
            PageChanging?.Invoke(this, new PageChangingEventArgs(PageIndex));
            PageIndex = newPageIndex;
            txtPageIndex.Text = PageIndex.ToString();
            PageChanged?.Invoke(this, new PageChangedEventArgs(PageIndex));
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            if (PageIndex > 1)
            {
                OnPageChanging(PageIndex - 1);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // With no items PageCount is 0, so Next does nothing.
            if (PageIndex < PageCount)
            {
                OnPageChanging(PageIndex + 1);
            }
        }

        private void txtPageIndex_KeyDown(object sender, KeyEventArgs e)
        {
            int index;
            if (e.Key == Key.Return && int.TryParse(txtPageIndex.Text, out index) && index >= 1 && index <= PageCount)
            {
                OnPageChanging(index);
            }
        }
    }
}
