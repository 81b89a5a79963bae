/*
 * Immutable event data holding a dropped data object and the screen point of the drop, raised by
 * DropZoneWindow.
 */
using System;
using System.Windows;

namespace Garsatra.Dropzone
{
    public class DroppedDataObjectEventArgs : EventArgs
    {
        public DroppedDataObjectEventArgs(IDataObject droppedData, Point screenBasePoint)
        {
            DroppedData = droppedData;
            ScreenBasePoint = screenBasePoint;
        }

        public Point ScreenBasePoint { get; }

        public IDataObject DroppedData { get; }
    }
}
