/*
 * Shows a magnifier window that stays out of the task switcher. Callers feed it a zoomed bitmap
 * and label texts through SetContent. The clicked flag decides whether the size label or the
 * coordinate and colour labels are visible. When the DPI changes, the window moves below and to
 * the right of the cursor, using the same pixel-to-unit conversion as the hint window.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using Garsatra.Helpers;
using NativeHelpers;

namespace Garsatra.UI.SnippingTool
{
    /// <summary>
    /// Interaction logic for SnippingTool_Magnifier.xaml
    /// </summary>
    public partial class SnippingTool_Magnifier : PerMonitorDPIWindow
    {
        public SnippingTool_Magnifier()
        {
            InitializeComponent();
        }

        private void SnippingTool_Magnifier_OnLoaded(object sender, RoutedEventArgs e)
        {
            NativeHelper.RemoveWindowFromTaskSwitcher(this);
        }

        private void SnippingTool_Magnifier_OnDPIChanged(object sender, System.EventArgs e)
        {
            Dispatcher?.Invoke(() =>
            {
                var mousePos = System.Windows.Forms.Control.MousePosition;
                var mouse = new Point(mousePos.X / DpiHelper.CurrentScale.Width,
                    mousePos.Y / DpiHelper.CurrentScale.Height);

                // The top-left corner is placed 10 units right of and below the converted cursor
                // position, the corner opposite to the hint window's.
                SetPosition(mouse.X + 10, mouse.Y + 10);
            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        public void SetPosition(double left, double top)
        {
            NativeHelper.MoveWindow(this, left, top, Width, Height);
        }

        public void SetContent(BitmapSource bitmap, bool clicked, string coords, string color, string size)
        {
            MagnifierImage.Source = bitmap;
            // When clicked is true, only the size group is visible; otherwise the coordinate and
            // colour groups are visible. Hidden keeps each border's layout space, so nothing
            // shifts when the groups swap.
            SwapVisibility(clicked);

            SnippingWidthHeight.Content = size;
            ColorLabel.Content = color;
            CoordsLabel.Content = coords;
        }

        private void SwapVisibility(bool clicked)
        {
            if (clicked) {
                SnippingCoordsBorder.Visibility = System.Windows.Visibility.Visible;
                CoordsBorder.Visibility = System.Windows.Visibility.Hidden;
                ColorBorder.Visibility = System.Windows.Visibility.Hidden;
            }
            else {
                SnippingCoordsBorder.Visibility = System.Windows.Visibility.Hidden;
                CoordsBorder.Visibility = System.Windows.Visibility.Visible;
                ColorBorder.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }
}
