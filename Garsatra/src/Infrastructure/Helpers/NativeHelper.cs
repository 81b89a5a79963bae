using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// user32 and gdi32 calls used for capture, cursor handling and window placement.
    /// </summary>
    public static class NativeHelper
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TOOLWINDOW = 0x00000080;
        private const int WS_EX_APPWINDOW = 0x00040000;
        private const uint GA_ROOT = 2;
        private const uint GW_HWNDNEXT = 2;
        private const int DWMWA_EXTENDED_FRAME_BOUNDS = 9;

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public int Width => Right - Left;

            public int Height => Bottom - Top;

            public bool Contains(System.Windows.Point point)
            {
                return point.X >= Left && point.X < Right && point.Y >= Top && point.Y < Bottom;
            }

            public static implicit operator RECT(Rectangle rectangle)
            {
                return new RECT { Left = rectangle.Left, Top = rectangle.Top, Right = rectangle.Right, Bottom = rectangle.Bottom };
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CURSORINFO
        {
            public int cbSize;
            public int flags;
            public IntPtr hCursor;
            public POINT ptScreenPos;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct ICONINFO
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        /// <summary>
        /// Visible top-level windows and their bounds in screen pixels, as of the last
        /// UpdateTopLvlWindows.
        /// </summary>
        public static Dictionary<IntPtr, RECT> TopLvlWindows { get; private set; } = new Dictionary<IntPtr, RECT>();

        #region user32

        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int x, int y);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")]
        public static extern bool GetCursorInfo(out CURSORINFO pci);

        [DllImport("user32.dll")]
        public static extern bool GetIconInfo(IntPtr hIcon, out ICONINFO piconinfo);

        [DllImport("user32.dll")]
        public static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("user32.dll")]
        public static extern bool DrawIconEx(IntPtr hdc, int xLeft, int yTop, IntPtr hIcon, int cxWidth, int cyWidth, int istepIfAniCur, IntPtr hbrFlickerFreeDraw, int diFlags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "MoveWindow")]
        private static extern bool MoveWindowNative(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll", EntryPoint = "ClipCursor")]
        private static extern bool ClipCursorNative(ref RECT lpRect);

        [DllImport("user32.dll", EntryPoint = "ClipCursor")]
        private static extern bool ClipCursorNative(IntPtr lpRect);

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetShellWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr WindowFromPoint(POINT point);

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hWnd, uint gaFlags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll")]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetTopWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("dwmapi.dll")]
        private static extern int DwmGetWindowAttribute(IntPtr hwnd, int dwAttribute, out RECT pvAttribute, int cbAttribute);

        #endregion

        #region gdi32

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, CopyPixelOperation dwRop);

        #endregion

        /// <summary>
        /// Makes the window a tool window, so it is left out of Alt+Tab and the taskbar.
        /// </summary>
        public static void RemoveWindowFromTaskSwitcher(Window window)
        {
            var handle = new WindowInteropHelper(window).EnsureHandle();
            var style = GetWindowLong(handle, GWL_EXSTYLE);
            SetWindowLong(handle, GWL_EXSTYLE, (style | WS_EX_TOOLWINDOW) & ~WS_EX_APPWINDOW);
        }

        /// <summary>
        /// Position and size are in WPF units and are turned into pixels with the window's own DPI.
        /// </summary>
        public static void MoveWindow(Window window, double left, double top, double width, double height)
        {
            var handle = new WindowInteropHelper(window).EnsureHandle();
            var dpi = VisualTreeHelper.GetDpi(window);
            MoveWindowNative(handle,
                (int)Math.Round(left * dpi.DpiScaleX), (int)Math.Round(top * dpi.DpiScaleY),
                (int)Math.Round(width * dpi.DpiScaleX), (int)Math.Round(height * dpi.DpiScaleY), true);
        }

        /// <summary>
        /// Confines the cursor to the rectangle, given in screen pixels.
        /// </summary>
        public static void ClipCursor(double x, double y, double width, double height)
        {
            var rect = new RECT
            {
                Left = (int)x,
                Top = (int)y,
                Right = (int)(x + width),
                Bottom = (int)(y + height)
            };
            ClipCursorNative(ref rect);
        }

        public static void UnClipCursor()
        {
            ClipCursorNative(IntPtr.Zero);
        }

        public static string GetForegroundWindowTitle()
        {
            return GetWindowTitle(GetForegroundWindow());
        }

        /// <summary>
        /// Title of the top-level window under the point, in screen pixels.
        /// </summary>
        public static string GetWindowTextAtPosition(System.Drawing.Point point)
        {
            var handle = WindowFromPoint(new POINT { X = point.X, Y = point.Y });
            return GetWindowTitle(GetAncestor(handle, GA_ROOT));
        }

        /// <summary>
        /// Title of the top-level window at the centre of the primary screen.
        /// </summary>
        public static string GetCenterWindowTitle()
        {
            var bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            return GetWindowTextAtPosition(new System.Drawing.Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2));
        }

        /// <summary>
        /// True when the foreground window, other than the desktop, covers its whole monitor.
        /// </summary>
        public static bool DetectFullScreenApp()
        {
            var handle = GetForegroundWindow();
            if (handle == IntPtr.Zero || handle == GetDesktopWindow() || handle == GetShellWindow())
                return false;

            if (!GetWindowRect(handle, out var rect))
                return false;

            var bounds = System.Windows.Forms.Screen.FromHandle(handle).Bounds;
            return rect.Left <= bounds.Left && rect.Top <= bounds.Top && rect.Right >= bounds.Right && rect.Bottom >= bounds.Bottom;
        }

        /// <summary>
        /// Takes a new snapshot of the visible, not minimised top-level windows. The visible frame
        /// from DWM is used where it is available, so the invisible resize borders are left out.
        /// </summary>
        public static void UpdateTopLvlWindows()
        {
            var windows = new Dictionary<IntPtr, RECT>();
            EnumWindows((handle, _) =>
            {
                if (!IsWindowVisible(handle) || IsIconic(handle))
                    return true;

                if (DwmGetWindowAttribute(handle, DWMWA_EXTENDED_FRAME_BOUNDS, out var rect, Marshal.SizeOf(typeof(RECT))) != 0 &&
                    !GetWindowRect(handle, out rect))
                    return true;

                if (rect.Width > 0 && rect.Height > 0)
                    windows[handle] = rect;

                return true;
            }, IntPtr.Zero);

            TopLvlWindows = windows;
        }

        /// <summary>
        /// Of the given windows, the one highest in the z-order, or IntPtr.Zero when none is found.
        /// </summary>
        public static IntPtr GetTopmostHwnd(List<IntPtr> windows)
        {
            for (var handle = GetTopWindow(IntPtr.Zero); handle != IntPtr.Zero; handle = GetWindow(handle, GW_HWNDNEXT))
            {
                if (windows.Contains(handle))
                    return handle;
            }

            return IntPtr.Zero;
        }

        private static string GetWindowTitle(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return string.Empty;

            var builder = new StringBuilder(GetWindowTextLength(handle) + 1);
            GetWindowText(handle, builder, builder.Capacity);
            return builder.ToString();
        }
    }
}
