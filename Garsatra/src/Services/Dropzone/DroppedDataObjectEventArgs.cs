using System;
using System.Windows;

namespace Garsatra.Services.Dropzone
{
    /// <summary>
    /// Dropped data event args
    /// </summary>
    public class DroppedDataObjectEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the raw drag data plus where the drop zone stood, so handlers can work out how
        /// far it moved.
        /// </summary>
        public DroppedDataObjectEventArgs(IDataObject droppedData, Point screenBasePoint)
        {
            DroppedData = droppedData;
            ScreenBasePoint = screenBasePoint;
        }

        /// <summary>
        /// Base point of dropzone to calc movement shift
        /// </summary>
        public Point ScreenBasePoint { get; }
        public IDataObject DroppedData { get; }
    }
}
