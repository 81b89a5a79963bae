/*
 * A Canvas that hosts DrawingVisual objects directly. It reports its own list to WPF as its visual
 * children and logs failures when adding or removing instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using Core.Data.Logger;

namespace Garsatra.Streaming.UI
{
    public class DrawingCanvas : Canvas
    {
        /// <summary>
        /// Both overrides read only this list, so index order is render order and later visuals
        /// draw on top. Elements in the inherited Children collection are not reported.
        /// </summary>
        private readonly List<DrawingVisual> visuals = new List<DrawingVisual>();
        protected override int VisualChildrenCount => visuals.Count;

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        public void AddVisual(DrawingVisual visual)
        {
            try
            {
                // The visual goes into the list before AddVisualChild so that the child count
                // already includes it when WPF is told.
                visuals.Add(visual);
                AddVisualChild(visual);
                AddLogicalChild(visual);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(
                    "DrawingCanvas.AddVisual",
                    ex,
                    "");
            }
        }

        public void RemoveVisual(DrawingVisual visual)
        {
            try
            {
                RemoveVisualChild(visual);
                RemoveLogicalChild(visual);
                visuals.Remove(visual);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(
                    "DrawingCanvas.RemoveVisual",
                    ex, 
                    "");
            }           
        }
    }
}
