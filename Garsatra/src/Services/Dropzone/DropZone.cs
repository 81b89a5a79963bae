using System;
using System.Collections.Generic;
using System.Windows;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Properties;
using Garsatra.Services.Interfaces;
using Garsatra.Views.Windows.DropZone;

namespace Garsatra.Services.Dropzone
{
    public class DropZone : IProgressBar
    {
        private readonly WindowHandler<DropZoneWindow> _windowHandler;

        public DropZone()
        {
            _windowHandler = new WindowHandler<DropZoneWindow>();

            // Watches the setting so that toggling IsShowDropzone shows or hides the window at
            // once; other property changes are ignored.
            Settings.Default.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName != nameof(Settings.Default.IsShowDropzone))
                {
                    return;
                }

                if (Settings.Default.IsShowDropzone) Show();
                else Hide();
            };
            // Matches the initial state to the setting, since the handler above only reacts to
            // later changes.
            if (Settings.Default.IsShowDropzone) Show();
        }

        /// <summary>
        /// Event that triggers after files dropped to dropzone using dragging features
        /// </summary>
        public event DroppedFilesEventHandler FilesDropped;

        /// <summary>
        /// Shows the DropZone
        /// </summary>
        public void Show()
        {
            // Removing first avoids a second handler on repeat Show calls, and subscribes a window
            // that progress created while the drop zone was hidden; after Hide a new window is
            // built and gets its own subscription.
            _windowHandler.Window.DroppedDataObject -= Window_DroppedDataObject;
            _windowHandler.Window.DroppedDataObject += Window_DroppedDataObject;

            _windowHandler.Show();
        }

        /// <summary>
        /// Closes the Dropzone
        /// </summary>
        public void Hide()
        {
            _windowHandler.Close();
        }

        public void CreateInstance() => _windowHandler.CreateInstance();

        /// <summary>
        /// Invoke Event FilesDroped
        /// </summary>
        /// <param name="filePaths"></param>
        /// <param name="scrBase">Position of Upper-Left corner of drop zone at the time when drop event has occured</param> 
        /// <param name="parDropZoneWindow">Parent DropZone Window</param>
        protected virtual void OnFilesDropped(IEnumerable<string> filePaths, Point scrBase, DropZoneWindow parDropZoneWindow)
            => FilesDropped?.Invoke( this, new DroppedFilesEventArgs(filePaths, scrBase, parDropZoneWindow));

        private void Window_DroppedDataObject(object sender, DroppedDataObjectEventArgs ea)
        {
            // Drops without file data, such as plain text, are ignored.
            if (!ea.DroppedData.GetDataPresent(DataFormats.FileDrop))
                return;
            // FileDrop data is an array of full paths; false skips format conversion.
            var dropedFilesPaths = (String[])ea.DroppedData.GetData(DataFormats.FileDrop, false);
            // The sender is always a DropZoneWindow because only that window's event is wired
            // here.
            OnFilesDropped(dropedFilesPaths, ea.ScreenBasePoint,(DropZoneWindow)sender);
        }

        public void SetProgress(Guid key, double? value, string text = null)
        {
            // Reading Window creates the window if it is missing, so progress can be set even
            // while the drop zone is hidden.
            _windowHandler.Window.SetProgress(key, value, text);
        }

        public void HideProgress(Guid key)
        {
            _windowHandler.Window.HideProgress(key);
        }

        public Window GetWindow()
        {
            return _windowHandler.Window;
        }
    }
}
