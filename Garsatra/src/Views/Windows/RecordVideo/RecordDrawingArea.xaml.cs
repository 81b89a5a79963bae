/*
 * Lets the user draw one arrow, rectangle or freehand pen stroke over a monitor. Changing
 * PrimitiveIndex moves the window over the monitor named in Record_SelectedMonitor. Values 0, 1
 * and 2 make the canvas catch the mouse and activate the window, and -1 turns drawing off. A left
 * press creates the shape, moves extend it, and release finishes it, passes it to a ShapeRemover
 * and sets PrimitiveIndex back to -1, so each tool pick yields one shape. Escape during a stroke
 * removes the shape and also resets the index.
 */
using System;
using System.Windows;
using System.Windows.Input;
using NativeHelpers;
using Garsatra.Infrastructure.Extensions.Canvas;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Extensions.Shapes;
using Garsatra.Services.Managers.Logger;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.RecordVideo;

namespace Garsatra.Views.Windows.RecordVideo
{
    public partial class RecordDrawingArea : PerMonitorDPIWindow
    {
        #region Properties
        public short PrimitiveIndex
        {
            private get { return (short)GetValue(PrimitiveIndexProperty); }
            set { SetValue(PrimitiveIndexProperty, value); }
        }

        /// <summary>
        /// The default -1 means no tool. Every change of value, including a change back to -1, runs
        /// PrimitiveIndexChanged.
        /// </summary>
        public static readonly DependencyProperty PrimitiveIndexProperty = DependencyProperty.Register("PrimitiveIndex", typeof(short), typeof(RecordDrawingArea), new PropertyMetadata((short)-1, PrimitiveIndexChanged));

        /// <summary>
        /// Repositions first, then sets up drawing for the new index; both run on every change.
        /// </summary>
        private static void PrimitiveIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            var d = obj as RecordDrawingArea;
            var drawingArea = obj as RecordDrawingArea;
            if (!(obj is RecordDrawingArea))
            {
                return;
            }

            drawingArea.SetupPosition();

            if (d == null)
            {
                return;
            }

            d.SetupDrawing();
        }
        #endregion

        #region  Constructor
        public RecordDrawingArea()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Methods
        private void SetupPosition()
        {
            var screenWorkingArea = ScreenHelper.ScreenFromName(Properties.Settings.Default.Record_SelectedMonitor).WpfBounds;
            NativeHelper.MoveWindow(this, screenWorkingArea.Left, screenWorkingArea.Top, screenWorkingArea.Width, screenWorkingArea.Height);
        }
        /// <summary>
        /// For -1 the canvas gets a transparent brush. Otherwise it gets a white brush with alpha 1
        /// out of 255, which is effectively invisible. Activate makes this the active window so
        /// that key presses such as Escape reach it.
        /// </summary>
        private void SetupDrawing()
        {
            if (PrimitiveIndex == -1)
            {
                DrawingCanvasArea.Background = System.Windows.Media.Brushes.Transparent;
                return;
            }

            // Necessary HACK to get mouse events
            DrawingCanvasArea.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 255, 255, 255));

            Activate();
        }

        private void DrawingCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (PrimitiveIndex == -1)
            {
                return;
            }
            try
            {
                // The result is stored so the release paths only release a capture that was
                // actually taken.
                _isMouseCaptured = CaptureMouse();

                var shapeParameters = new ShapeParameters
                {
                    HasShadow = false,
                    ShapeColor = System.Windows.Media.Colors.Red,
                    ShapeLineStyle = LineStyle.Solid,
                    Width = 6
                };

                // Each new shape gets the next _index value. Any index other than 0, 1 or 2
                // creates no shape, so CreateShape throws unless a shape is still set, and the
                // catch logs the error and clears the drawing state.
                if (PrimitiveIndex == 0)
                {
                    // Arrow
                    _currentShape = new Arrow(shapeParameters, 6, _index++, true);
                }
                else if (PrimitiveIndex == 1)
                {
                    // Rectangle
                    _currentShape = new Rectangle(shapeParameters, 6, _index++, true);
                }
                else if (PrimitiveIndex == 2)
                {
                    // Pen
                    _currentShape = new FreePen(shapeParameters, 6, _index++, true);
                }

                // The canvas fills the window, so the window's own units are the canvas's.
                var currentPoint = e.GetPosition(this);

                _currentShape.CreateShape(currentPoint, ModifierKeys.None, 1);

                DrawingCanvasArea.AddVisual(_currentShape);
                _isDrawing = true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(DrawingCanvas_MouseLeftButtonDown), ex);
                _isDrawing = false;
                _currentShape = null;
            }
        }

        private void DrawingCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PrimitiveIndex == -1)
            {
                return;
            }
            if (!_isDrawing)
            {
                return;
            }
            if (_isMouseCaptured)
            {
                ReleaseMouseCapture();
            }
            try
            {
                try
                {
                    var currentPoint = e.GetPosition(this);

                    // Errors from the final drag step are swallowed, so the shape is still handed
                    // off and the index is still reset.
                    _currentShape.DragEnd(currentPoint, ModifierKeys.None);
                }
                catch { }

                var shapeRemover = new ShapeRemover(DrawingCanvasArea, _currentShape);
                shapeRemover.Start(Dispatcher);

                // Setting -1 runs PrimitiveIndexChanged, which repositions the window and restores
                // the transparent background, and drawing stays off until a tool is picked again.
                PrimitiveIndex = -1;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(DrawingCanvas_MouseLeftButtonUp), ex);
            }
            finally
            {
                // Runs even when the hand-off fails, so the next press starts from a clean state.
                _isDrawing = false;
                _currentShape = null;
            }
        }

        private void DrawingCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (PrimitiveIndex == -1)
            {
                return;
            }
            if (!_isDrawing)
            {
                return;
            }
            var currentPoint = e.GetPosition(this);

            try
            {
                // Errors during a move are ignored, so one failing point does not end the stroke.
                _currentShape.DragMove(currentPoint, ModifierKeys.None);
            }
            catch { }
        }

        private void DrawingCanvas_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Escape during an active stroke cancels it; the unfinished shape is removed from
            // the canvas rather than passed to a ShapeRemover.
            if (!_isDrawing || e.Key != Key.Escape)
            {
                return;
            }
            try
            {
                if (_currentShape != null)
                {
                    DrawingCanvasArea.RemoveVisual(_currentShape);
                    _currentShape = null;
                }
                if (_isMouseCaptured)
                {
                    ReleaseMouseCapture();
                }
                PrimitiveIndex = -1;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(DrawingCanvas_KeyDown), ex);
            }
        }
        #endregion

        #region Private Members
        private Shape _currentShape;

        /// <summary>
        /// Per-window counter for shape indices; it is unsigned, so in the default unchecked
        /// context it wraps to 0 instead of going negative.
        /// </summary>
        private uint _index;

        private bool _isDrawing;

        private bool _isMouseCaptured;
        #endregion
    }
}
