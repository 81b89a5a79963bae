/*
 * Canvas that hosts DrawingVisual objects directly. A private list backs the VisualChildrenCount
 * and GetVisualChild overrides, so only visuals added through AddVisual count as visual children,
 * not elements in Children.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Infrastructure.Extensions.Canvas {
    public class DrawingCanvas : System.Windows.Controls.Canvas {
        protected override int VisualChildrenCount {
            get { return _visuals.Count; }
        }

        protected override Visual GetVisualChild(int index) {
            return _visuals[index];
        }

         public void AddVisual(DrawingVisual visual) {
            try {
                // The list grows before AddVisualChild, so the count and indexer already include
                // the visual when WPF queries them; errors are logged, not thrown.
                _visuals.Add(visual);
                AddVisualChild(visual);
                AddLogicalChild(visual);
            } catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("AddVisual", ex);
            }
        }

        public void RemoveVisual(DrawingVisual visual) {
            try
            {
                // Detaches the visual from both trees before it leaves the list.
                RemoveVisualChild(visual);
                RemoveLogicalChild(visual);
                _visuals.Remove(visual);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("RemoveVisual", ex);
            }
        }

        private readonly System.Collections.Generic.List<DrawingVisual> _visuals = new List<DrawingVisual>();
    }
}
