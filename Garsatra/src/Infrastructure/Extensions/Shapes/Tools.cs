using System.Windows.Media;

namespace Garsatra.Infrastructure.Extensions.Shapes {
    /// <summary>
    /// Brushes shared by the shapes; each call returns a new one.
    /// </summary>
    public static class Tools {
        public static Brush ShapeShadowDarkerBrush() {
            return new SolidColorBrush(Color.FromArgb(120, 0, 0, 0));
        }
    }
}
