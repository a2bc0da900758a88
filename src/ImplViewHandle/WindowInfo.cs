/*
 * Holds a window's position, size, visibility and WindowType as settable properties, with no
 * behaviour of its own.
 */
using Com.Milefen.Common;

namespace Main.ImplViewHandle
{
    public class WindowInfo
    {
        public double top { get; set; }
        public double left { get; set; }
        public bool isShow { get; set; }
        public double height { get; set; }
        public double width { get; set; }
        public WindowType windowType { get; set; }
    }
}
