/*
 * Removes one shape from a drawing canvas once, five seconds after Start is called, using a timer
 * bound to the supplied dispatcher.
 */
using System;
using System.Windows.Threading;
using Garsatra.Infrastructure.Extensions.Canvas;
using Garsatra.Infrastructure.Extensions.Shapes;

namespace Garsatra.Services.RecordVideo
{
    /// <summary>
    ///     Removes a shape from the canvas after the timer ticks (five seconds)
    /// </summary>
    internal class ShapeRemover
    {
        private readonly DrawingCanvas _canvas;
        private readonly Shape _shape;

        private DispatcherTimer _timer;

        public ShapeRemover(DrawingCanvas theCanvas, Shape theShape)
        {
            _canvas = theCanvas;
            _shape = theShape;
        }

        public void Start(Dispatcher dispatcher)
        {
            // The dispatcher passed in decides which thread runs the tick, and so which thread
            // removes the shape.
            _timer = new DispatcherTimer(DispatcherPriority.Normal, dispatcher)
            {
                Interval = new TimeSpan(0, 0, 5)
            };
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }

        private void Timer_Tick(object sender, System.EventArgs ea)
        {
            // Unsubscribing and stopping on the first tick makes the timer fire only once.
            _timer.Tick -= Timer_Tick;
            _timer.Stop();
            _canvas.RemoveVisual(_shape);
        }
    }
}
