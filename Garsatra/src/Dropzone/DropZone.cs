/*
 * Manages a DropZoneWindow through a WindowHandler, using it both as a drop target and as a
 * progress indicator. The IsShowDropzone setting controls whether the window is shown, both at
 * construction and on each later change. A drop on the window is converted to file paths by
 * ShellFileListReader and raised again as FilesDropped. Progress calls go straight to the window.
 */
using Garsatra.Entities.Settings;
using Garsatra.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Garsatra.Dropzone
{
    public class DropZone : IProgressBar
    {
        private readonly WindowHandler<DropZoneWindow> _windowHandler;

        public DropZone()
        {
            _windowHandler = new WindowHandler<DropZoneWindow>();

            // This handler is never removed, so it stays active as long as Settings.Default and
            // responds to every later change of IsShowDropzone.
            Properties.Settings.Default.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName != nameof(Properties.Settings.Default.IsShowDropzone))
                    return;

                if (Properties.Settings.Default.IsShowDropzone)
                    Show();
                else
                    Hide();
            };

            if (Properties.Settings.Default.IsShowDropzone)
                Show();
        }

        public event DroppedFilesEventHandler FilesDropped;

        public void Show()
        {
            // Subscribing only while the window is not loaded stops repeated Show calls on an open
            // window from adding the drop handler a second time.
            if (!_windowHandler.Window.IsLoaded)
                _windowHandler.Window.DroppedDataObject += Window_DroppedDataObject;

            _windowHandler.Show();
        }

        public void Hide()
        {
            _windowHandler.Close();
        }

        public void CreateInstance()
        {
            _windowHandler.CreateInstance();
        }

        protected virtual void OnFilesDropped(IEnumerable<string> filePaths, Point scrBase, DropZoneWindow parDropZoneWindow)
        {
            FilesDropped?.Invoke(this, new DroppedFilesEventArgs(filePaths, scrBase, parDropZoneWindow));
        }

        private void Window_DroppedDataObject(object sender, DroppedDataObjectEventArgs ea)
        {
            var drop = new ShellFileListReader(ea.DroppedData);
            // The sender is cast back to the window that received the drop and passed on together
            // with the screen drop point.
            OnFilesDropped(drop.GetPaths(), ea.ScreenBasePoint, (DropZoneWindow)sender);
        }

        public void SetProgress(Guid key, double? value, string text = null)
        {
            _windowHandler.Window.SetProgress(key, value, text);
        }

        public void HideProgress(Guid key)
        {
            _windowHandler.Window.HideProgress(key);
        }
    }
}
