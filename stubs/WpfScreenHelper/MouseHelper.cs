// Stand-in for WpfScreenHelper's MouseHelper: the cursor position from Windows Forms' Cursor.
using System.Windows;

namespace WpfScreenHelper
{
    public static class MouseHelper
    {
        /// <summary>
        /// In physical pixels.
        /// </summary>
        public static Point MousePosition
        {
            get
            {
                var position = System.Windows.Forms.Cursor.Position;
                return new Point(position.X, position.Y);
            }
        }
    }
}
