using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Garsatra.Infrastructure.Extensions.Shapes {
    /// <summary>
    /// A shape from one point to another.
    /// </summary>
    public abstract class Line : Shape {
        protected Point realStart;
        protected Point realEnd;

        /// <summary>
        /// Set when start and end have swapped roles after an edit.
        /// </summary>
        protected bool modified;

        /// <summary>
        /// Drawn at the given zoom: the width is divided by the zoom, and a scaleX/scaleY other
        /// than 1 shows the shape resized.
        /// </summary>
        protected Line(ShapeParameters pars, double scale, double scaleX, double scaleY, uint shapeid)
            : base(pars, pars.Width / scale, shapeid) {
            if (scaleX != 1 || scaleY != 1) {
                resizeTransform = new ScaleTransform(scaleX, scaleY);
                realWidthFactor = Math.Sqrt(scaleX * scaleY);
            }
        }

        /// <summary>
        /// Without useRealWidth the width comes from the parameters.
        /// </summary>
        protected Line(ShapeParameters pars, double realWidth, uint shapeid, bool useRealWidth)
            : base(pars, useRealWidth ? realWidth : pars.Width, shapeid) {
        }

        /// <summary>
        /// The line starts where the mouse went down.
        /// </summary>
        public override void CreateShape(Point point, ModifierKeys modifiers, double scale) {
            realStart = point;
            DragMove(point, modifiers);
        }

        /// <summary>
        /// The end follows the mouse.
        /// </summary>
        public override void DragMove(Point point, ModifierKeys modifiers) {
            realEnd = point;
            Draw();
        }
    }
}
