/*
 * Small window with an ellipse outline that ChangePos centers on a point and ChangeColor restyles;
 * it is removed from the task switcher once loaded.
 */
using System.Windows;
using Core.Common.Helpers;
using NativeHelpers;
using Core.Data.Helpers;

namespace Garsatra.RecordVideo
{
    /// <summary>
    /// Interaction logic for Cursor.xaml
    /// </summary>
    public partial class Cursor : PerMonitorDPIWindow
    {
        public Cursor()
        {
            InitializeComponent();
        }

        private void Cursor_OnLoaded(object sender, RoutedEventArgs e)
        {
            NativeHelper.RemoveWindowFromTaskSwitcher(this);
        }
        public void ChangePos(double x, double y)
        {
            // Width 40 at scale 1.5 gives a half-width of 30, so x=500 puts the left edge at 470.
            var cursorCenterX = Width * DpiHelper.CurrentScale.Width / 2.0;
            var cursorCenterY = Height * DpiHelper.CurrentScale.Height / 2.0;
            var newX = x - cursorCenterX;
            var newY = y - cursorCenterY;
            // NOSIZE makes the zero sizes ignored, and NOACTIVATE keeps focus elsewhere.
            NativeHelper.SetBounds(this, newX, newY, 0, 0, SWP.NOSIZE | SWP.NOACTIVATE);
        }

        public void ChangeColor(System.Windows.Media.Brush brush)
        {
            EllipseCursor.Stroke = brush;
        }
    }
}
