/*
 * Overlay like SnippingTool_Overlay but with no background image. It fits itself to the screen
 * bounds when constructed and places CaptureArea over the selected rectangle on its canvas.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Garsatra.Infrastructure.Helpers;

namespace Garsatra.Views.Windows.SnippingTool;

/// <summary>
///     Interaction logic for SnippingTool_OverlayTransparent.xaml
/// </summary>
public partial class SnippingTool_OverlayTransparent
{
    public SnippingTool_OverlayTransparent()
    {
        InitializeComponent();
        // Called directly with placeholder arguments; SetPosition ignores both and only uses this
        // window.
        SetPosition(null, EventArgs.Empty);
    }

    public void SetCaptureArea(Rect area)
    {
        Canvas.SetLeft(CaptureArea, area.X);
        Canvas.SetTop(CaptureArea, area.Y);
        CaptureArea.Width = area.Width;
        CaptureArea.Height = area.Height;
    }

    private void SetPosition(object sender, EventArgs e)
    {
        ScreenHelper.SetWindowBounds(this);
    }
}
