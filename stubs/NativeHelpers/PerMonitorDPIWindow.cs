// Stand-in for NativeHelpers' PerMonitorDPIWindow: a Window that reports moving to a monitor with another DPI.
using System;
using System.Windows;
using System.Windows.Media;

namespace NativeHelpers
{
    /// <summary>
    /// WPF rescales the window itself when its DPI changes; DPIChanged is raised after that.
    /// </summary>
    public class PerMonitorDPIWindow : Window
    {
        public event EventHandler DPIChanged;

        /// <summary>
        /// The DPI the window is drawn at now: 144 on a monitor at 150%.
        /// </summary>
        public double WpfDPI => VisualTreeHelper.GetDpi(this).PixelsPerInchX;

        protected override void OnDpiChanged(DpiScale oldDpi, DpiScale newDpi)
        {
            base.OnDpiChanged(oldDpi, newDpi);
            DPIChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
