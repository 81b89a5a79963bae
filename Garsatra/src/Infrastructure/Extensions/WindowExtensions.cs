using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Garsatra.Infrastructure.Extensions
{
    public static class WindowExtensions
    {
        /// <summary>
        /// The native handle of the window, created now if the window has none yet.
        /// </summary>
        public static IntPtr GetWindowHandle(this Window window)
        {
            return new WindowInteropHelper(window).EnsureHandle();
        }

        /// <summary>
        /// Sends the message to the window's own procedure and returns its answer.
        /// </summary>
        public static IntPtr SendMessage(this Window window, WM message, IntPtr wParam, IntPtr lParam)
        {
            return SendMessage(window.GetWindowHandle(), (uint)message, wParam, lParam);
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
