using System;
using System.Collections.Generic;
using System.Windows;
using Garsatra.Views.Windows.DropZone;

namespace Garsatra.Services.Dropzone
{
    /// <summary>
    /// Dropped files event arg
    /// </summary>
    public class DroppedFilesEventArgs : EventArgs
    {
        /// <summary>
        /// Parent DropZone Window
        /// </summary>
        public DropZoneWindow DropZoneWindow { get; }

        /// <summary>
        /// Base point of dropzone to calc movement shift
        /// </summary>
        public Point ScreenBasePoint { get; }

        /// <summary>
        /// Path to dropped file
        /// </summary>
        public  IEnumerable<string> FilePaths { get; }

        /// <summary>
        /// Paths come from the drop data as given, in drop order; the window is the one that
        /// received the drop.
        /// </summary>
        public DroppedFilesEventArgs(IEnumerable<string> filePaths, Point scrBase, DropZoneWindow dropZoneWindow)
        {
            FilePaths = filePaths;
            ScreenBasePoint = scrBase;
            DropZoneWindow = dropZoneWindow;
        }
    }

    public delegate void DroppedFilesEventHandler(object sender, DroppedFilesEventArgs e);
}
