/*
 * Builds and runs the webcam UI: a main window that hosts the native capture window, and a
 * controls window laid over it and kept at the same position. Events from the controls are
 * re-raised upward, and PictureAccepted also carries the image saved from the capture source. The
 * public Set methods are called from outside; they switch both the source and the visible controls
 * on the main window's dispatcher through _invoker. Open must run first, because it assigns the
 * windows, the invoker and the source that every other member uses.
 */
using System;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Shell;
using Garsatra.Files;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Webcam.Source;

namespace Garsatra.Webcam.WPF_UI
{
    internal class WpfInterface
    {
        /// <summary>
        /// Window size in WPF device-independent units; AvicapSource sizes the capture window
        /// separately from its own DPI-scaled values.
        /// </summary>
        private const int WebcamPixelWidth = 640;
        private const int WebcamPixelHeight = 480;

        private ControlsWindow _controlsWindow;

        private WPFSafeInvoker _invoker;
        private WebcamWindow _mainWindow;
        /// <summary>
        /// Set by SetStillPicture, then read by Handle_PictureAccepted to save the frame and load
        /// it back.
        /// </summary>
        private string _pathToSave;
        private AvicapSource _source;

        public void Open()
        {
            try
            {
                // The main window is shown first so that its dispatcher can back the invoker and
                // its handle exists when the source is created.
                CreateAndShowMain();
                _invoker = new WPFSafeInvoker(_mainWindow.Dispatcher);
                CreateAndShowControls();
                // On failure, Failed is raised and a no-webcam notice is shown; the control events
                // are still wired below.
                if (!CreateSource())
                {
                    OnFailed();
                    NotificationManager.ShowSimpleText(LanguageManager.Instance.NoWebcam, null, 3000, null);
                }
                SubscribeToControlsEvents();  
            }
            catch
            {
                OnFailed();
            }
        }

        private void CreateAndShowMain()
        {
            _mainWindow = new WebcamWindow();
            _mainWindow.Width = WebcamPixelWidth;
            _mainWindow.Height = WebcamPixelHeight;
            _mainWindow.Show();
        }

        private void CreateAndShowControls()
        {
            _controlsWindow = new ControlsWindow();
            _controlsWindow.Width = WebcamPixelWidth;
            _controlsWindow.Height = WebcamPixelHeight;
            _controlsWindow.Show();
            // Owner is set after Show; an owned window stays above its owner and closes with it.
            _controlsWindow.Owner = _mainWindow;
            
            SetSamePositions();
        }

        private void SetSamePositions()
        {
            _controlsWindow.Top = _mainWindow.Top;
            _controlsWindow.Left = _mainWindow.Left;

            _mainWindow.LocationChanged += Handle_LocationChanged;
        }

        /// <summary>
        /// Realigns the overlay every time the main window moves.
        /// </summary>
        private void Handle_LocationChanged(object sender, EventArgs e)
        {
            _invoker.Invoke(new InvokeMethod(() =>
                                                {
                                                    _controlsWindow.Top = _mainWindow.Top;
                                                    _controlsWindow.Left = _mainWindow.Left;
                                                }));
        }

        private bool CreateSource()
        {
            var result = false;
            // The flag is written inside the delegate, so it carries Register's outcome only once
            // Invoke has run the delegate before returning.
            _invoker.Invoke(new InvokeMethod(() =>
                                                {
                                                    _source = new AvicapSource(_invoker);
                                                    result = _source.Register(_mainWindow.Handle);
                                                }));
            return result;
        }

        private void SubscribeToControlsEvents()
        {
            _controlsWindow.StartTimeout += Handle_StartTimeout;
            _controlsWindow.CancelTimeout += Handle_CancelTimeout;
            _controlsWindow.PictureAccepted += Handle_PictureAccepted;
            _controlsWindow.Retry += Handle_Retry;
            _mainWindow.WindowClosed += Handle_WindowClosed;
        }

        private void Handle_StartTimeout()
        {
            OnStartTimeout();
        }

        private void Handle_CancelTimeout()
        {
            OnCancelTimeout();
        }

        private void Handle_PictureAccepted(FileTitle title)
        {
            try
            {
                // Saves the current frame to the path from SetStillPicture and reloads it as a
                // bitmap; if the save fails or throws, nothing is raised.
                if (_source.Save(_pathToSave))
                {
                    OnPictureAccepted(MImage.FromBMPfile(_pathToSave), title);
                }
            }
            catch
            {
            }
        }

        private void Handle_Retry()
        {
            OnRetry();
        }

        /// <summary>
        /// When the user closes the main window, the capture driver is freed before Closed lets the
        /// owner reset its state.
        /// </summary>
        private void Handle_WindowClosed(object sender, EventArgs e)
        {
            CloseSource();
            OnClosed();
        }

        public void Activate()
        {
            try
            {
                _mainWindow.Activate();
            }
            catch
            {
                //do nothing
            }
        }

        public void SetPreview()
        {
            // Live preview restarts in the source together with the preview controls.
            _invoker.Invoke(new InvokeMethod(() =>
                                                {
                    _source.Start();
                                                    _controlsWindow.SetPreview();
                    
                                                }));
        }

        public void SetTimeout(int timeoutInMilliseconds)
        {
            _invoker.Invoke(new InvokeMethod(() => _controlsWindow.SetTimeout(timeoutInMilliseconds)));
        }

        public void SetStillPicture(string thePathToSave)
        {
            // The path is stored before the dispatcher call, so a later OK can find the file.
            _pathToSave = thePathToSave;
            _invoker.Invoke(new InvokeMethod(() =>
                                                {
                    _source.Stop();
                                                    _controlsWindow.SetPictureReady();
                
                                                }));
        }

        public void Close()
        {
            // The source is disposed before the windows close, so the capture window is destroyed
            // while its parent still exists.
            CloseSource();
            CloseWindows();
        }

        private void CloseWindows()
        {
            try
            {
                // Each close runs in its own try, so a failure closing the overlay does not stop
                // the main window from closing; the LocationChanged handler is detached together
                // with the overlay.
                _invoker.Invoke(new InvokeMethod(() =>
                                                    {
                                                        _controlsWindow.Close();
                                                        _mainWindow.LocationChanged -= Handle_LocationChanged;
                                                    }));
            }
            catch
            {
            }

            try
            {
                _invoker.Invoke(new InvokeMethod(() => _mainWindow.Close()));
            }
            catch
            {
            }
        }

        private void CloseSource()
        {
            try
            {
                if (_source != null)
                {
                    _source.Dispose();
                }
            }
            catch
            {
            }
        }

        public event SimpleEvent StartTimeout;
        public event SimpleEvent CancelTimeout;
        public event PictureEvent PictureAccepted;
        public event SimpleEvent Retry;
        public event SimpleEvent Failed;
        public event SimpleEvent Closed;

        protected virtual void OnStartTimeout()
        {
            var handler = StartTimeout;
            if (handler != null)
            {
                handler();
            }
        }

        protected virtual void OnCancelTimeout()
        {
            var handler = CancelTimeout;
            if (handler != null)
            {
                handler();
            }
        }

        protected virtual void OnPictureAccepted(MImage image, FileTitle title)
        {
            var handler = PictureAccepted;
            if (handler != null)
            {
                handler(image, title);
            }
        }

        protected virtual void OnRetry()
        {
            var handler = Retry;
            if (handler != null)
            {
                handler();
            }
        }

        protected virtual void OnFailed()
        {
            var handler = Failed;
            if (handler != null)
            {
                handler();
            }
        }

        protected virtual void OnClosed()
        {
            var handler = Closed;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
