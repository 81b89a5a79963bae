/*
 * Event data carrying a screen region in units, which Webcam.HandlePositionChanged passes on as
 * the new overlay position.
 */
using System;
using System.Windows;

namespace Garsatra.Streaming.UI
{
    public class UnitsScreenRectEventArgs : EventArgs
    {
        public UnitsScreenRectEventArgs(Rect unitsRegion)
        {
            RegionInUnits = unitsRegion;
        }

        public Rect RegionInUnits { get; }
    }
}
