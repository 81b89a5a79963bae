using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Garsatra.Services.Files;

namespace Garsatra.Infrastructure.Extensions.Shapes {
    /// <summary>
    /// A drawn annotation: a DrawingVisual that a DrawingCanvas holds, with its style and its id.
    /// </summary>
    public abstract class Shape : DrawingVisual {
        protected ShapeParameters parameters;
        protected uint id;

        /// <summary>
        /// The line width in image pixels.
        /// </summary>
        protected double realWidth;

        /// <summary>
        /// Set when the shape is shown resized; realWidthFactor is then the scale of its width.
        /// </summary>
        protected Transform resizeTransform;
        protected double realWidthFactor = 1;

        protected Shape(ShapeParameters pars, double theRealWidth, uint shapeid) {
            parameters = pars;
            realWidth = theRealWidth;
            id = shapeid;
        }

        protected abstract void DrawMainOnContext(DrawingContext dc);

        /// <summary>
        /// Shapes drawn over the screen are never selected or saved, so these do nothing unless a
        /// shape overrides them.
        /// </summary>
        protected virtual void DrawGlowedOnContext(DrawingContext dc) { }

        protected virtual bool StartWriteSelfToXML(SnackWriter writer, ulong zorder, ulong? siblingZorder) => false;

        public virtual void ReadStateFromXML(ShapeHolder holder) { }

        /// <summary>
        /// The mouse went down at point; scale is the zoom of the view it is drawn in, 1 over the screen.
        /// </summary>
        public abstract void CreateShape(Point point, ModifierKeys modifiers, double scale);

        /// <summary>
        /// The mouse moved to point with the button held.
        /// </summary>
        public abstract void DragMove(Point point, ModifierKeys modifiers);

        /// <summary>
        /// The mouse went up at point: the last move.
        /// </summary>
        public void DragEnd(Point point, ModifierKeys modifiers) {
            DragMove(point, modifiers);
        }

        /// <summary>
        /// Draws the shape anew on its own visual, which the canvas shows.
        /// </summary>
        protected void Draw() {
            using (DrawingContext dc = RenderOpen()) {
                DrawMainOnContext(dc);
            }
        }
    }
}
