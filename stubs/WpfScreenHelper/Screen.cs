// Stand-in for WpfScreenHelper's Screen: a monitor over Windows Forms' Screen, with WPF Rect bounds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace WpfScreenHelper
{
    public class Screen
    {
        private const uint MONITOR_DEFAULTTONEAREST = 2;
        private const int MDT_EFFECTIVE_DPI = 0;

        private readonly System.Windows.Forms.Screen _screen;

        private Screen(System.Windows.Forms.Screen screen)
        {
            _screen = screen;
        }

        public static IEnumerable<Screen> AllScreens => System.Windows.Forms.Screen.AllScreens.Select(s => new Screen(s));

        /// <summary>
        /// The point is in physical pixels; a point outside every monitor gives the nearest one.
        /// </summary>
        public static Screen FromPoint(Point point) =>
            new Screen(System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)point.X, (int)point.Y)));

        public static Screen FromHandle(IntPtr hwnd) => new Screen(System.Windows.Forms.Screen.FromHandle(hwnd));

        /// <summary>
        /// The monitor holding most of the window. A window without a handle yet gives the primary one.
        /// </summary>
        public static Screen FromWindow(Window window) => FromHandle(new WindowInteropHelper(window).Handle);

        public string DeviceName => _screen.DeviceName;

        public bool Primary => _screen.Primary;

        /// <summary>
        /// In physical pixels.
        /// </summary>
        public Rect Bounds => new Rect(_screen.Bounds.X, _screen.Bounds.Y, _screen.Bounds.Width, _screen.Bounds.Height);

        /// <summary>
        /// Bounds in WPF units: a 3840x2160 monitor at 150% gives 2560x1440.
        /// </summary>
        public Rect WpfBounds
        {
            get
            {
                var bounds = Bounds;
                var scale = ScaleFactor;
                return new Rect(bounds.X / scale, bounds.Y / scale, bounds.Width / scale, bounds.Height / scale);
            }
        }

        /// <summary>
        /// The monitor's effective DPI over 96: 1.5 at 144 DPI.
        /// </summary>
        public double ScaleFactor
        {
            get
            {
                var center = new POINT
                {
                    X = _screen.Bounds.X + _screen.Bounds.Width / 2,
                    Y = _screen.Bounds.Y + _screen.Bounds.Height / 2
                };
                GetDpiForMonitor(MonitorFromPoint(center, MONITOR_DEFAULTTONEAREST), MDT_EFFECTIVE_DPI, out var dpiX, out _);
                return dpiX / 96.0;
            }
        }

        public override bool Equals(object obj) => obj is Screen other && _screen.Equals(other._screen);

        public override int GetHashCode() => _screen.GetHashCode();

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(POINT pt, uint dwFlags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out uint dpiX, out uint dpiY);
    }
}
