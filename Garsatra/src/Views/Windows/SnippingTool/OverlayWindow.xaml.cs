/*
 * Hosts the snipping tool view model and keeps a hint popup beside the cursor. On each mouse move
 * it records the monitor under the cursor, picks a corner around the cursor where the hint fits
 * within that monitor, and places the popup there, closing it when no corner is chosen. Corner
 * choice works in screen pixels, and placement works in window units, dividing sizes by the
 * monitor's scale factor.
 */
using System.Windows;
using System.Windows.Input;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Views.UserControls.SnippingTool;
using WpfScreenHelper;

namespace Garsatra.Views.Windows.SnippingTool;

/// <summary>
/// Interaction logic for OverlayWindow.xaml
/// </summary>
public partial class OverlayWindow
{
    /// <summary>
    /// Pixel bounds and scale of the monitor under the cursor, refreshed on every mouse move before
    /// they are used.
    /// </summary>
    private Rect _currentScreenBounds;
    private double _scaleFactor;

    private const int PopUpMargin = 5;

    private MouseMarginPositions _magnifierPosition;

    public OverlayWindow(bool isFrozen)
    {
        InitializeComponent();
        DataContext = new ViewModels.SnippingTool.SnippingToolViewModel(isFrozen);
    }

    private void OverlayWindow_OnLoaded(object sender, RoutedEventArgs e)
    {
    }

    private void OverlayWindow_OnMouseMove(object sender, MouseEventArgs e)
    {
        var mouseRelative = e.GetPosition(this);
        var mousePixel = PointToScreen(mouseRelative);
        CheckCurrentScreen(mousePixel);
        var newPosition = GetElementPositionOnScreen(mousePixel, (HintControl)HintPopup.Child);
        SetElementPositionOnScreen(mouseRelative, (HintControl)HintPopup.Child, newPosition);
    }

    private void CheckCurrentScreen(Point mousePixel)
    {
        var screen = Screen.FromPoint(mousePixel);
        _currentScreenBounds = screen.Bounds; 
        _scaleFactor = screen.ScaleFactor;
    }

    private MouseMarginPositions GetElementPositionOnScreen(Point mousePixel, FrameworkElement element)
    {
        var position = MouseMarginPositions.None;
        if (element is not HintControl) return position;
        if (_magnifierPosition == MouseMarginPositions.TopLeft) return MouseMarginPositions.None;
        
        // Left and top edges the hint would have if placed above and left of the cursor; only the
        // monitor's left and top edges are compared with them.
        var toScreenX = mousePixel.X - element.ActualWidth - PopUpMargin;
        var toScreenY = mousePixel.Y - element.ActualHeight - PopUpMargin;

        // Above-left is chosen when there is room on both axes, otherwise the side without room
        // flips; if either value exactly equals the monitor edge, no branch matches and None
        // closes the popup.
        if (_currentScreenBounds.X < toScreenX && _currentScreenBounds.Y < toScreenY)
        {
            position = MouseMarginPositions.TopLeft;
        }

        if (_currentScreenBounds.X > toScreenX && _currentScreenBounds.Y < toScreenY)
        {
            position = MouseMarginPositions.TopRight;
        }

        if (_currentScreenBounds.X > toScreenX && _currentScreenBounds.Y > toScreenY)
        {
            position = MouseMarginPositions.BottomRight;
        }

        if (_currentScreenBounds.X < toScreenX && _currentScreenBounds.Y > toScreenY)
        {
            position = MouseMarginPositions.BottomLeft;
        }

        return position;
    }

    private void SetElementPositionOnScreen(Point mouseRelative, FrameworkElement element,
        MouseMarginPositions position)
    {
        if (element is not HintControl) return;
        
        var offsetH = 0.0;
        var offsetV = 0.0;
        
        // E.g. an ActualWidth of 195 plus the margin of 5, at scale 1.25, gives 160, so a
        // left-side hint starts 160 units left of the cursor.
        var elementW = (element.ActualWidth + PopUpMargin) / _scaleFactor;
        var elementH = (element.ActualHeight + PopUpMargin) / _scaleFactor;

        switch (position)
        {
            case MouseMarginPositions.None:
                HintPopup.IsOpen = false;
                return;
            case MouseMarginPositions.TopLeft:
                // Offsets are built from the cursor position within this window.
                offsetH = mouseRelative.X - elementW;
                offsetV = mouseRelative.Y - elementH;
                break;
            case MouseMarginPositions.TopRight:
                offsetH = mouseRelative.X + PopUpMargin / _scaleFactor;
                offsetV = mouseRelative.Y - elementH;
                break;
            case MouseMarginPositions.BottomLeft:
                offsetH = mouseRelative.X - elementW;
                offsetV = mouseRelative.Y + PopUpMargin / _scaleFactor;
                break;
            case MouseMarginPositions.BottomRight:
                offsetH = mouseRelative.X + PopUpMargin / _scaleFactor;
                offsetV = mouseRelative.Y + PopUpMargin / _scaleFactor;
                break;
        }

        HintPopup.HorizontalOffset = offsetH;
        HintPopup.VerticalOffset = offsetV;
        if (!HintPopup.IsOpen)
        {
            HintPopup.IsOpen = true;
        }
    }
}
