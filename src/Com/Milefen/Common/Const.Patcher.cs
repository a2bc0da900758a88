using System.Windows.Threading;

namespace Com.Milefen.Common
{
    public static partial class Const
    {
        /// <summary>
        /// 界面线程的调度器（程序启动时设置），界面操作经它执行
        /// </summary>
        public static Dispatcher Patcher;
    }
}
