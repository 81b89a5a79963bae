/*
 * Bindable drawing style for editor shapes: width, color, line style and shadow. New instances
 * start from the editor values in Settings.Default, each setter raises PropertyChanged, and Clone
 * produces a separate copy.
 */
using System;
using System.Windows.Media;
using Garsatra.Infrastructure.Entities;
using Garsatra.ViewModels.Base;

namespace Garsatra.Infrastructure.Extensions.Shapes {
    public class ShapeParameters : DefaultPropertyChanged, ICloneable {
        
        /// <summary>
        /// Settings are read once at construction, so later changes to the settings do not reach
        /// existing instances.
        /// </summary>
        private double _width = Garsatra.Properties.Settings.Default.Editor_LineWidth;
        private Color _shapeColor = Garsatra.Properties.Settings.Default.Editor_Color;
        private LineStyle _shapeLineStyle = Garsatra.Properties.Settings.Default.Editor_LineStyle;
        private bool _hasShadow = Garsatra.Properties.Settings.Default.Editor_IsHasShadow;
        

        /// <summary>
        /// The field initializers read the settings first, then the object initializer overwrites
        /// each field directly, so the copy raises no change notifications.
        /// </summary>
        public object Clone() {
            return new ShapeParameters {
                _width = _width,
                _shapeColor = _shapeColor,
                _shapeLineStyle = _shapeLineStyle,
                _hasShadow = _hasShadow,
            };
        }

        public double Width {
            get { return _width; }
            set {
                _width = value;
                OnPropertyChanged("Width");
            }
        }

        public Color ShapeColor {
            get { return _shapeColor; }
            set {
                _shapeColor = value;
                OnPropertyChanged("ShapeColor");
            }
        }

        /// <summary>
        /// Builds a new brush on every read, so no two callers share one brush instance.
        /// </summary>
        public SolidColorBrush ShapeBrush {
            get { return new SolidColorBrush(_shapeColor); }
        }

        public LineStyle ShapeLineStyle {
            get { return _shapeLineStyle; }
            set {
                _shapeLineStyle = value;
                OnPropertyChanged("ShapeLineStyle");
            }
        }

        public bool HasShadow {
            get { return _hasShadow; }
            set {
                _hasShadow = value;
                OnPropertyChanged("HasShadow");
            }
        }
    }
}
