using System.Windows;
using System.Windows.Media;

namespace Garsatra.Infrastructure.Extensions.Shapes {
    /// <summary>
    /// A frame with its corners where the mouse went down and where it is now.
    /// </summary>
    public class Rectangle : Line {
        public Rectangle(ShapeParameters pars, double realWidth, uint shapeid, bool useRealWidth) : base(pars, realWidth, shapeid, useRealWidth) { }

        protected override void DrawMainOnContext(DrawingContext dc) {
            dc.DrawRectangle(null, new Pen(parameters.ShapeBrush, realWidth), new Rect(realStart, realEnd));
        }
    }
}
