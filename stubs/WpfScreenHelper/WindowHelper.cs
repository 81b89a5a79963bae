// Stand-in for WpfScreenHelper's WindowHelper: places a window on a monitor and reads its placement.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using WpfScreenHelper.Enum;

namespace WpfScreenHelper
{
    public static class WindowHelper
    {
        /// <summary>
        /// Center keeps the window's size and centres it on the monitor's WpfBounds; Maximize makes
        /// it cover them.
        /// </summary>
        public static void SetWindowPosition(Window window, WindowPositions position, Screen screen)
        {
            var bounds = screen.WpfBounds;
            switch (position)
            {
                case WindowPositions.Center:
                    window.Left = bounds.X + (bounds.Width - window.Width) / 2;
                    window.Top = bounds.Y + (bounds.Height - window.Height) / 2;
                    break;
                case WindowPositions.Maximize:
                    window.Left = bounds.X;
                    window.Top = bounds.Y;
                    window.Width = bounds.Width;
                    window.Height = bounds.Height;
                    break;
            }
        }

        /// <summary>
        /// The window's rectangle on the desktop in physical pixels.
        /// </summary>
        public static Rect GetWindowAbsolutePlacement(Window window)
        {
            GetWindowRect(new WindowInteropHelper(window).Handle, out var rect);
            return new Rect(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);
    }
}
