using System;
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
    }
}
