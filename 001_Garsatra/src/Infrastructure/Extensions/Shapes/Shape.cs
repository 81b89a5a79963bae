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
        /// Set when the shape is shown resized; realWidthFractor is then the scale of its width.
        /// </summary>
        protected Transform resizeTransform;
        protected double realWidthFractor = 1;

        protected Shape(ShapeParameters pars, double theRealWidth, uint shapeid) {
            parameters = pars;
            realWidth = theRealWidth;
            id = shapeid;
        }

        protected abstract void DrawMainOnContext(DrawingContext dc);

        protected abstract void DrawGlowedOnContext(DrawingContext dc);

        protected abstract bool StartWriteSelfToXML(SnackWriter writer, ulong zorder, ulong? siblingZorder);

        public abstract void ReadStateFromXML(ShapeHolder holder);
    }
}
