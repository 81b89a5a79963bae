/*
 * Sets the window to the bounds ScreenHelper gives for it and hides it from the task switcher. It
 * has no background image, only a capture-area element that callers place on its canvas.
 */
using System.Windows;
using System.Windows.Controls;
using Garsatra.Helpers;
using NativeHelpers;

namespace Garsatra.UI.SnippingTool
{
    /// <summary>
    /// Interaction logic for SnippingTool_OverlayTransparent.xaml
    /// </summary>
    public partial class SnippingTool_OverlayTransparent : PerMonitorDPIWindow
    {
        public SnippingTool_OverlayTransparent()
        {
            InitializeComponent();
            // Bounds are applied once here; the method's event-handler signature ignores both
            // arguments.
            SetPosition(null, System.EventArgs.Empty);
        }

        private void SnippingTool_OverlayTransparent_OnLoaded(object sender, RoutedEventArgs e)
        {
            NativeHelper.RemoveWindowFromTaskSwitcher(this);
        }

        public void SetCaptureArea(Rect area)
        {
            Canvas.SetLeft(CaptureArea, area.X);
            Canvas.SetTop(CaptureArea, area.Y);
            CaptureArea.Width = area.Width;
            CaptureArea.Height = area.Height;
        }

        private void SetPosition(object sender, System.EventArgs e)
        {
            ScreenHelper.SetWindowBounds(this);
        }
    }
}
