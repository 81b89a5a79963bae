/*
 * Full-screen overlay that shows a background image and places the CaptureArea element over the
 * selected rectangle on its canvas. The constructor sizes the window to the screen bounds and
 * stretches GridImage to match.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Garsatra.Infrastructure.Helpers;

namespace Garsatra.Views.Windows.SnippingTool;

/// <summary>
///     Interaction logic for SnippingTool_Overlay.xaml
/// </summary>
public partial class SnippingTool_Overlay
{
    public SnippingTool_Overlay()
    {
        InitializeComponent();
        SetPosition(this, null);
    }

    private void SnippingTool_Overlay_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // With the field cleared, SetBackGround must not be called once the window is closing.
        GridImage = null;
    }

    /// <summary>
    /// The rectangle is in canvas units; its X and Y become the element's Left and Top.
    /// </summary>
    public void SetCaptureArea(Rect area)
    {
        Canvas.SetLeft(CaptureArea, area.X);
        Canvas.SetTop(CaptureArea, area.Y);
        CaptureArea.Width = area.Width;
        CaptureArea.Height = area.Height;
    }

    public void SetBackGround(System.Windows.Media.ImageSource image)
    {
        GridImage.Source = image;
    }

    private void SetPosition(object sender, EventArgs e)
    {
        ScreenHelper.SetWindowBounds(this);
        
        GridImage.Width = this.Width;
        GridImage.Height = this.Height;
    }
}
