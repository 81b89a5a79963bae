/*
 * Holds the editor's current drawing style for a shape: line width, color, line style and shadow.
 * Each field starts from the application settings, and each setter raises a change notification
 * for bindings. Width is kept internally in pixels but is read and written in units through
 * MeasuresProvider.
 */
using System;
using System.Windows.Media;
using Garsatra.Entities;
using Garsatra.Entities.Settings;
using Garsatra.Helpers.Measure;

namespace Garsatra.Editor
{
    public class ShapeParameters : DefaultPropertyChanged, ICloneable
    {
        /// <summary>
        /// Copies the backing fields directly, so the clone starts with the same values without
        /// raising any property change notifications.
        /// </summary>
        public object Clone()
        {
            return new ShapeParameters
            {
                _width = _width,
                _shapecolor = _shapecolor,
                _shapeLineStyle = _shapeLineStyle,
                _hasShadow = _hasShadow
            };
        }

        #region "Property Width"

        private double _width = MeasuresProvider.FromUnitsToPixelsX(Properties.Settings.Default.Editor_LineWidth);

        public double Width
        {
            // The unit value is rounded with Math.Round, which rounds midpoints to even. A stored
            // width that converts back to 2.5 units reads as 2, and 3.5 reads as 4.
            get { return Math.Round(MeasuresProvider.FromPixelsToUnitsX(_width)); }
            set
            {
                _width = MeasuresProvider.FromUnitsToPixelsX(value);

                OnPropertyChanged("Width");
            }
        }

        #endregion

        #region "Property Color"

        private Color _shapecolor = Properties.Settings.Default.Editor_Color;

        public Color ShapeColor
        {
            get { return _shapecolor; }
            set
            {
                _shapecolor = value;

                OnPropertyChanged("ShapeColor");
            }
        }

        #endregion

        #region "Property Brush"

        public SolidColorBrush ShapeBrush
        {
            // A new brush is built on every read, so each caller gets its own brush instance.
            get { return new SolidColorBrush(_shapecolor); }
        }

        #endregion

        #region "ShapeLineStyle"

        private LineStyle _shapeLineStyle = Properties.Settings.Default.Editor_LineStyle;

        public LineStyle ShapeLineStyle
        {
            get { return _shapeLineStyle; }
            set
            {
                _shapeLineStyle = value;
                OnPropertyChanged("ShapeLineStyle");
            }
        }

        #endregion

        #region "HasShadow"

        private bool _hasShadow = Properties.Settings.Default.Editor_IsHasShadow;

        public bool HasShadow
        {
            get { return _hasShadow; }
            set
            {
                _hasShadow = value;
                OnPropertyChanged("HasShadow");
            }
        }
        #endregion
    }
}
