using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Garsatra.Infrastructure.Extensions.Shapes {
    /// <summary>
    /// A free line through every point the mouse passed.
    /// </summary>
    public class FreePen : Shape {
        private readonly List<Point> points = new List<Point>();

        public FreePen(ShapeParameters pars, double realWidth, uint shapeid, bool useRealWidth) : base(pars, useRealWidth ? realWidth : pars.Width, shapeid) { }

        public override void CreateShape(Point point, ModifierKeys modifiers, double scale) {
            DragMove(point, modifiers);
        }

        public override void DragMove(Point point, ModifierKeys modifiers) {
            points.Add(point);
            Draw();
        }

        protected override void DrawMainOnContext(DrawingContext dc) {
            StreamGeometry line = new StreamGeometry();
            using (StreamGeometryContext context = line.Open()) {
                context.BeginFigure(points[0], false, false);
                context.PolyLineTo(points, true, true);
            }

            // Round ends and joins keep a quick stroke smooth.
            Pen pen = new Pen(parameters.ShapeBrush, realWidth) {
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round,
                LineJoin = PenLineJoin.Round
            };
            dc.DrawGeometry(null, pen, line);
        }
    }
}
