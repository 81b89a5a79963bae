/*
 * Draws a filled, shaded arrow between the two end points held by Line, and saves and restores
 * those points as an Arrow shape. GetArrow builds the outline in an unrotated, horizontal layout,
 * with the tail at the transformed pivot point and the tip one arrow-length to its left. It also
 * reports the angle and pivot that turn this layout onto the real direction. DrawMainOnContext and
 * DrawGlowedOnContext both rotate the context by that angle before filling the outline: the first
 * with a shadow and a two-tone gradient, the second with a translucent flat colour.
 */
using Garsatra.Services;
using Garsatra.Services.Files;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Garsatra.Infrastructure.Extensions.Shapes {
    public class Arrow : Line {
        /// <summary>
        /// Both constructors only pass their arguments to Line; Arrow declares no fields of its
        /// own.
        /// </summary>
        public Arrow(ShapeParameters pars, double scale, double scaleX, double scaleY, uint shapeid) : base(pars, scale, scaleX, scaleY, shapeid) { }
        public Arrow(ShapeParameters pars, double realWidth, uint shapeid, bool useRealWidth) : base(pars, realWidth, shapeid, useRealWidth) { }

        /// <summary>
        /// Every push is matched by a pop, so no transform pushed here leaks into later drawing on
        /// the same context.
        /// </summary>
        protected override void DrawMainOnContext(DrawingContext dc) {
            PathGeometry line = GetArrow(out double angle, out Point rotationCenter);
            if (line is null) {
                return;
            }

            // The translation is pushed before the rotation, so it applies after the geometry is
            // rotated, and the shadow falls straight down the screen whatever the arrow's
            // direction. The offset is 1, scaled by realWidthFactor when a resize transform is
            // present.
            if (parameters.HasShadow) {
                Brush shadowBrush = Tools.ShapeShadowDarkerBrush();
                double shadowOffset = 1 * (resizeTransform != null ? realWidthFactor : 1);

                dc.PushTransform(new TranslateTransform(0, shadowOffset));
                dc.PushTransform(new RotateTransform(angle, rotationCenter.X, rotationCenter.Y));
                dc.DrawGeometry(shadowBrush, null, line);

                dc.Pop();
                dc.Pop();
            }

            dc.PushTransform(new RotateTransform(angle, rotationCenter.X, rotationCenter.Y));

            // Atan2 yields an angle in (-180, 180]. Outside -90..90 the rotation turns the shape
            // over, so the gradient is reversed to keep its lighter half on the upper side on
            // screen.
            Brush brush = GetGradientBrush(angle <= 90 && angle >= -90);
            dc.DrawGeometry(brush, null, line);

            dc.Pop();
        }

        /// <summary>
        /// The brush spans the geometry's bounds vertically. It is solid lighter from 0 to 0.4,
        /// blends across the middle, and is solid darker from 0.6 to 1; StartPoint decides which
        /// edge is lighter.
        /// </summary>
        protected Brush GetGradientBrush(bool lighterLower = true) {
            LinearGradientBrush gradient = new LinearGradientBrush();
            gradient.StartPoint = lighterLower ? new Point(0, 0) : new Point(0, 1);
            gradient.EndPoint = lighterLower ? new Point(0, 1) : new Point(0, 0);

            Color lighter = MixTwoColors(parameters.ShapeColor, Colors.White, 0.9);
            Color darker = MixTwoColors(parameters.ShapeColor, Colors.Black, 0.9);

            gradient.GradientStops.Add(new GradientStop(lighter, 0.0));
            gradient.GradientStops.Add(new GradientStop(lighter, 0.4));
            gradient.GradientStops.Add(new GradientStop(darker, 0.6));
            gradient.GradientStops.Add(new GradientStop(darker, 1.0));

            return gradient;
        }

        /// <summary>
        /// Blends each channel, keeping mixingPercent of baseColor and the rest of the
        /// supplementary colour, and the casts truncate. Red 200 mixed with white at 0.9 gives
        /// 200·0.9 + 255·0.1 = 205.5, stored as 205; mixed with black it gives 180.
        /// </summary>
        protected Color MixTwoColors(Color baseColor, Color supplementaryColor, double mixingPercent)
            => Color.FromArgb(
                (byte)(baseColor.A * mixingPercent + supplementaryColor.A * (1 - mixingPercent)),
                (byte)(baseColor.R * mixingPercent + supplementaryColor.R * (1 - mixingPercent)),
                (byte)(baseColor.G * mixingPercent + supplementaryColor.G * (1 - mixingPercent)),
                (byte)(baseColor.B * mixingPercent + supplementaryColor.B * (1 - mixingPercent)));

        /// <summary>
        /// angle and rotationCenter are set before the length check, so callers receive them even
        /// when null is returned for an arrow shorter than 2 units.
        /// </summary>
        protected PathGeometry GetArrow(out double angle, out Point rotationCenter) {
            PathGeometry line = new PathGeometry();

            // The modified flag decides which stored point becomes the pivot. The tip lands on the
            // other point, because rotating the left-running layout by the startR-to-endR
            // direction carries a1 onto startR.
            Point end = modified ? realEnd : realStart;
            Point start = modified ? realStart : realEnd;
            // f sets the shaft thickness: its half-width is 0.9/f beside the tip and 1/f at the
            // tail. With Width equal to realWidth, f is 1.5, so those half-widths are 0.6 and
            // about 0.67.
            double f = parameters.Width / realWidth * 1.5;

            Point endR = resizeTransform?.Transform(end) ?? end;
            Point startR = resizeTransform?.Transform(start) ?? start;
            double hor = endR.X - startR.X;
            double ver = endR.Y - startR.Y;
            double len = Math.Sqrt(hor * hor + ver * ver);

            double realFactor = resizeTransform != null ? realWidth * realWidthFactor : realWidth;

            // s is the barb corner radius. With realFactor 1 and f1 1, s is 0.57 and a3h about
            // 4.38, which puts the inner barb corners a7 and a2 slightly nearer the tip than the
            // outer corners a6 and a3 at 4.7.
            double s = 0.57 * realFactor;

            double arcAngle = Math.Atan2(ver, hor) * 180 / Math.PI;

            // f1 shrinks the head on short arrows. With realFactor 1 and len 6, f1 = 12 / 6 = 2,
            // so every head dimension is halved. At len 12 or more, f1 is 1.
            double f1 = len < 12 * realFactor ? 12 * realFactor / len : 1;

            angle = arcAngle;
            rotationCenter = endR;

            if (len < 2)
                return null;

            double ss = 1.14 * realFactor / f1;
            double a3h = 7.68 * s / f1;

            Point a1 = new Point(endR.X - len, endR.Y);
            Point a2 = new Point(a1.X + a3h, a1.Y + ss);
            Point a3 = new Point(a1.X + 4.7 * realFactor / f1, a1.Y + 2.65 * realFactor / f1);
            Point a4 = new Point(a1.X, a1.Y + 0.9 / f);
            Point a5 = new Point(a1.X, a1.Y - 0.9 / f);
            Point a6 = new Point(a1.X + 4.7 * realFactor / f1, a1.Y - 2.65 * realFactor / f1);
            Point a7 = new Point(a1.X + a3h, a1.Y - ss);
            Point a8 = new Point(endR.X, endR.Y + 1 / f);
            Point a9 = new Point(endR.X, endR.Y - 1 / f);
            // The outline runs from the tail centre along the upper edge to the flat tip a5–a4,
            // then back along the lower edge; IsClosed joins a8 back to endR.
            PathFigure arrow = new PathFigure {
                StartPoint = endR
            };
            PathSegmentCollection segments = new PathSegmentCollection();

            segments.Add(new LineSegment { Point = a9 });
            segments.Add(new LineSegment { Point = a7 });

            // Finds where the line through a7, parallel to a5–a6, meets the perpendicular through
            // a6. The arc on the upper barb starts at that point. a6.X − a5.X is
            // 4.7·realFactor/f1, so the slope is finite while realFactor is positive.
            double k1 = (a6.Y - a5.Y) / (a6.X - a5.X);
            double k2 = -1 / k1;
            double b2 = a6.Y - k2 * a6.X;
            double b1 = a7.Y - k1 * a7.X;

            double outx1 = (b2 - b1) / (k1 - k2);
            double outy1 = k1 * outx1 + b1;

            Point arc1toRemove = new Point(outx1, outy1);
            segments.Add(new LineSegment { Point = arc1toRemove });
            // The 180 is the ellipse rotation, which has no effect on a circle. The small
            // counterclockwise arc rounds the outer corner of the upper barb.
            segments.Add(new ArcSegment(a6, new Size(s / f1, s / f1), 180, false, SweepDirection.Counterclockwise, true));
            segments.Add(new LineSegment { Point = a5 });
            segments.Add(new LineSegment { Point = a4 });
            segments.Add(new LineSegment { Point = a3 });

            // Mirrors the upper barb: the lower arc ends where the line through a2, parallel to
            // a4–a3, meets the perpendicular through a3.
            k1 = (a3.Y - a4.Y) / (a3.X - a4.X);
            k2 = -1 / k1;
            b2 = a3.Y - k2 * a3.X;
            b1 = a2.Y - k1 * a2.X;

            double outx2 = (b2 - b1) / (k1 - k2);
            double outy2 = k1 * outx2 + b1;

            ArcSegment arc2 = new ArcSegment(new Point(outx2, outy2), new Size(s / f1, s / f1), 180, false, SweepDirection.Counterclockwise, true);

            segments.Add(arc2);
            segments.Add(new LineSegment { Point = a2 });
            segments.Add(new LineSegment { Point = a8 });

            arrow.Segments = segments;

            arrow.IsClosed = true;

            line.Figures.Add(arrow);
            return line;
        }

        /// <summary>
        /// Uses the same outline and rotation as the main drawing but fills it flat and
        /// translucent, and draws nothing when GetArrow returns null.
        /// </summary>
        protected override void DrawGlowedOnContext(DrawingContext dc) {
            PathGeometry glow = GetArrow(out double angle, out Point center);
            if (glow != null) {
                dc.PushTransform(new RotateTransform(angle, center.X, center.Y));
                Brush glowBrush = GetGlowBrush();

                dc.DrawGeometry(glowBrush, null, glow);

                dc.Pop();
            }
        }

        /// <summary>
        /// Color is a struct, so setting alpha to 70 of 255 changes only this copy, not
        /// parameters.ShapeColor.
        /// </summary>
        protected Brush GetGlowBrush() {
            Color color = parameters.ShapeColor;
            color.A = 70;
            return new SolidColorBrush(color);
        }

        public override string ToString() {
            return "arrow";
        }

        /// <summary>
        /// Writes the unresized realStart and realEnd under the names that ReadStateFromXML reads
        /// back; the swap by modified used when drawing is not applied here.
        /// </summary>
        protected override bool StartWriteSelfToXML(SnackWriter writer, ulong zorder, ulong? siblingZorder) {
            writer.StartWriteShape("Arrow", zorder, id);

            writer.WritePoint("Start", realStart);
            writer.WritePoint("End", realEnd);

            return true;
        }

        public override void ReadStateFromXML(ShapeHolder holder) {
            realStart = holder.GetPoint("Start");
            realEnd = holder.GetPoint("End");
        }
    }
}
