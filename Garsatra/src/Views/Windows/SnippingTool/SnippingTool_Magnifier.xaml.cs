/*
 * Shows a magnified bitmap with size, color and coordinate labels in a small window that callers
 * move with SetPosition and fill with SetContent. The clicked flag shows either the selection size
 * border or the coordinate and color borders. On a DPI change the window repositions itself just
 * below and right of the cursor.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Helpers;

namespace Garsatra.Views.Windows.SnippingTool;

/// <summary>
/// Interaction logic for SnippingTool_Magnifier.xaml
/// </summary>
public partial class SnippingTool_Magnifier
{
    public SnippingTool_Magnifier()
    {
        InitializeComponent();
    }

    private void SnippingTool_Magnifier_OnDPIChanged(object sender, DpiChangedEventArgs e)
    {
        var mousePos = System.Windows.Forms.Control.MousePosition;
        // The Forms cursor position is in pixels, so it is divided by the current scale, e.g.
        // (1500, 900) at scale 1.5 gives (1000, 600) and the window goes to (1010, 610).
        var mousePosWpf = new Point(mousePos.X / ScreenHelper.GetCurrentScale(), mousePos.Y / ScreenHelper.GetCurrentScale());
        SetPosition(mousePosWpf.X + 10, mousePosWpf.Y + 10);
    }

    public void SetPosition(double left, double top)
    {
        NativeHelper.MoveWindow(this, left, top, Width, Height);
    }

    public void SetContent(BitmapSource bitmap, bool clicked, string coords, string color, string size)
    {
        MagnifierImage.Source = bitmap;
        SwapVisibility(clicked);
        SnippingWidthHeight.Content = size;
        ColorLabel.Content = color;
        CoordsLabel.Content = coords;
    }

    /// <summary>
    /// Hidden keeps each border's layout space, so the window does not reflow when the borders
    /// swap.
    /// </summary>
    private void SwapVisibility(bool clicked)
    {
        if (clicked)
        {
            SnippingCoordsBorder.Visibility = Visibility.Visible;
            CoordsBorder.Visibility = Visibility.Hidden;
            ColorBorder.Visibility = Visibility.Hidden;
        }
        else
        {
            SnippingCoordsBorder.Visibility = Visibility.Hidden;
            CoordsBorder.Visibility = Visibility.Visible;
            ColorBorder.Visibility = Visibility.Visible;
        }
    }
}
