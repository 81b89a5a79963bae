/*
 * Removes one shape from a DrawingCanvas five seconds after Start, using a timer bound to the
 * given dispatcher so the removal runs on that dispatcher's thread.
 */
using System;
using System.Windows.Threading;
using Core.Common.Editor.Shapes;

namespace Garsatra.Streaming.UI
{
    internal class ShapeRemover
    {
        private readonly DrawingCanvas canvas;
        private readonly Shape shape;
        private DispatcherTimer timer;

        public ShapeRemover(DrawingCanvas theCanvas, Shape theShape)
        {
            canvas = theCanvas;
            shape = theShape;
        }

        public void Start(Dispatcher disp)
        {
            timer = new DispatcherTimer(DispatcherPriority.Normal, disp)
            {
                Interval = new TimeSpan(0, 0, 5)
            };
            timer.Tick += timer_Tick;
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs ea)
        {
            // The handler is detached and the timer stopped so the removal fires only once.
            timer.Tick -= timer_Tick;
            timer.Stop();
            canvas.RemoveVisual(shape);
        }
    }
}
