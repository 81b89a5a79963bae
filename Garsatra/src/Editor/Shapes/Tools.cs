/*
 * Static helpers for drawing editor shapes. They build pens in three cap and join styles with
 * translucent black shadow versions, plus a dashed frame pen and a glow colour, and convert points
 * between real and scaled coordinates. Each call creates a new Pen or Brush, so a caller can
 * change the result without affecting others.
 */
using System.Windows;
using System.Windows.Media;

namespace Garsatra.Editor.Shapes
{
    class Tools
    {
        public static void InitPoint(ref Point point)
        {
            point = new Point(0D, 0D);
        }

        public static double GetShadowDrawingOffset(double drawingWidth)
        {
            // The shadow is offset by one fifth of the drawing width, so a width of 50 gives 10.
            return drawingWidth * 0.2;
        }

        public static Pen GetFramePen()
        {
            // Dash lengths are multiples of the pen thickness, so at thickness 1 the pattern 4, 4
            // gives 4-unit dashes and 4-unit gaps.
            return new Pen(Brushes.Black, 1) { DashStyle = new DashStyle { Dashes = new DoubleCollection(new double[] { 4, 4 }) } };
        }

        public static Color GetGlowColor(Color normalColor)
        {
            // Keeps the colour's RGB values and replaces its alpha with 70 out of 255.
            return Color.FromArgb(70, normalColor.R, normalColor.G, normalColor.B);
        }

        public static Pen ShapeShadowPen(Color shapeColor, double thickness, DashStyle dashStyle)
        {
            return ShapePen(Color.FromArgb(90, 0, 0, 0), thickness, dashStyle);
        }

        public static Pen ShapeShadowPenMiter(Color shapeColor, double thickness, DashStyle dashStyle)
        {
            return ShapePenMiter(Color.FromArgb(90, 0, 0, 0), thickness, dashStyle);
        }
        public static Pen ShapeShadowPenSharp(Color shapeColor, double thickness, DashStyle dashStyle)
        {
            return ShapePenSharp(Color.FromArgb(90, 0, 0, 0), thickness, dashStyle);
        }

        public static Brush ShapeShadowBrush()
        {
            return new SolidColorBrush(Color.FromArgb(90, 0, 0, 0));
        }
        public static Brush ShapeShadowDarkerBrush()
        {
            return new SolidColorBrush(Color.FromArgb(120, 0, 0, 0));
        }

        /// <summary>
        /// Uses round caps and joins. The three pen builders differ only in their line caps and
        /// joins, and all of them use flat dash ends.
        /// </summary>
        public static Pen ShapePen(Color shapeColor, double thickness, DashStyle dashStyle)
        {
            return new Pen(new SolidColorBrush(shapeColor), thickness)
            {
                DashCap = PenLineCap.Flat,
                DashStyle = dashStyle,
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round,
                LineJoin = PenLineJoin.Round,
            };
        }

        public static Pen ShapePenMiter(Color shapeColor, double thickness, DashStyle dashStyle)
        {
            return new Pen(new SolidColorBrush(shapeColor), thickness)
            {
                DashCap = PenLineCap.Flat,
                DashStyle = dashStyle,
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round,
                LineJoin = PenLineJoin.Miter,
            };
        }

        public static Pen ShapePenSharp(Color shapeColor, double thickness, DashStyle dashStyle)
        {
            return new Pen(new SolidColorBrush(shapeColor), thickness)
            {
                DashCap = PenLineCap.Flat,
                DashStyle = dashStyle,
                StartLineCap = PenLineCap.Flat,
                EndLineCap = PenLineCap.Flat,
            };
        }

        /// <summary>
        /// The result is written into the caller's point through ref, for example (15, 6) at scale
        /// 2 gives (30, 12).
        /// </summary>
        public static void RealToScaled(Point real, double scale, ref Point scaled)
        {
            scaled.X = real.X * scale;
            scaled.Y = real.Y * scale;
        }

        public static void ScaledToReal(Point scaled, double scale, ref Point real)
        {
            // A zero scale leaves real unchanged instead of dividing by zero. For example, (30,
            // 12) at scale 2 gives (15, 6).
            if (scale != 0)
            {
                real.X = scaled.X / scale;
                real.Y = scaled.Y / scale;
            }
        }
    }
}
