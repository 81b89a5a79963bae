/*
 * Shows a window that covers the screen bounds and is hidden from the task switcher. It shows a
 * background image stretched to the window's size, with a capture-area element placed on a canvas
 * at given coordinates.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Garsatra.Helpers;
using NativeHelpers;

namespace Garsatra.UI.SnippingTool
{
    /// <summary>
    /// Interaction logic for SnippingTool_Overlay.xaml
    /// </summary>
    public partial class SnippingTool_Overlay : PerMonitorDPIWindow
    {
        public SnippingTool_Overlay()
        {
            InitializeComponent();
            // Bounds are set once at construction, and the image element is resized to the
            // window's new width and height.
            SetPosition(this, null);
        }

        private void SnippingTool_Overlay_OnLoaded(object sender, RoutedEventArgs e)
        {
            NativeHelper.RemoveWindowFromTaskSwitcher(this);
        }

        private void SnippingTool_Overlay_OnClosing(object sender, CancelEventArgs e)
        {
            GridImage = null;
        }

        public void SetCaptureArea(Rect area)
        {
            // The rectangle is taken in window coordinates: X and Y set the canvas offsets, and
            // Width and Height set the element's size.
            Canvas.SetLeft(CaptureArea, area.X);
            Canvas.SetTop(CaptureArea, area.Y);
            CaptureArea.Width = area.Width;
            CaptureArea.Height = area.Height;
        }

        public void SetBackGround(ImageSource image)
        {
            GridImage.Source = image;
        }

        private void SetPosition(object sender, System.EventArgs e)
        {
            ScreenHelper.SetWindowBounds(this);
            GridImage.Width = Width;
            GridImage.Height = Height;
        }
    }
}
