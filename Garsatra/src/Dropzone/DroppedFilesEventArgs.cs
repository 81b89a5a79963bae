/*
 * Immutable event data for FilesDropped: the file paths read from a drop, its screen point, and
 * the DropZoneWindow that received it.
 */
using System.Collections.Generic;
using System.Windows;

namespace Garsatra.Dropzone
{
    public class DroppedFilesEventArgs : System.EventArgs
    {
        public DropZoneWindow DropZoneWindow { get; }

        public Point ScreenBasePoint { get; }

        public IEnumerable<string> FilePaths { get; }

        public DroppedFilesEventArgs(IEnumerable<string> filePaths, Point scrBase, DropZoneWindow dropZoneWindow)
        {
            FilePaths = filePaths;
            ScreenBasePoint = scrBase;
            this.DropZoneWindow = dropZoneWindow;
        }
    }
}
