/*
 * Drives a Windows AVICap capture window for webcam preview and still capture. Register probes for
 * a capture driver, creates a child capture window inside a host window and connects it to driver
 * 0. Start and Stop switch live preview on and off, Save writes the current frame to a file, and
 * Dispose disconnects the driver and destroys the window. Register must run first, because the
 * other methods act on the window handle it stores, and native failures are caught and turned into
 * false or no-ops.
 */
using System;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Webcam.WPF_UI;

namespace Garsatra.Webcam.Source
{
    internal class AvicapSource
    {
        private const int PreviewRate = 1;
        private const int DeviceId = 0;
        private const uint WM_CAP_SET_PREVIEW = 1074;
        private const uint WM_CAP_SET_PREVIEWRATE = 1076;
        private const uint WM_CAP_SET_SCALE = 1077;
        private WPFSafeInvoker _invoker;
        /// <summary>
        /// True only between a successful driver connect in Register and the disconnect in Dispose;
        /// Dispose reads it to decide whether a disconnect message is needed.
        /// </summary>
        private bool _isConnected;

        private IntPtr _window;

        public AvicapSource(WPFSafeInvoker theInvoker)
        {
            _invoker = theInvoker;
        }

        /// <summary>
        /// The base 640 by 480 is multiplied by the current DPI factor and rounded by
        /// Convert.ToInt32, so a scale of 1.25 gives a capture window of 800 by 600.
        /// </summary>
        public int Width { get; } = Convert.ToInt32(640.0f*DpiHelper.CurrentScale.Width);
        public int Height { get; } = Convert.ToInt32(480.0f*DpiHelper.CurrentScale.Height);

        /// <summary>
        /// Returns true if any of driver indexes 0 to 9 reports a description; an exception on one
        /// index is logged and the probe moves on to the next index.
        /// </summary>
        private bool FindDevices()
        {
            // These are 100-character buffers, passed by reference, that receive the driver name
            // and version; they match the length arguments of 100.
            var c = string.Empty.PadRight(100);
            var d = string.Empty.PadRight(100);

            var result = false;
            for (short i = 0; i < 10; i++)
            {
                try
                {
                    if (NativeAvicap.capGetDriverDescriptionA(i, ref c, 100, ref d, 100))
                    {
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("Avicap detect source", ex, "");
                }
            }
            return result;
        }


        public bool Register(IntPtr windowHandle)
        {
            try
            {
                _isConnected = false;
                // Without any driver, no window is created and Register reports false.
                if (!FindDevices())
                {
                    return false;
                }

                // The capture window is a visible child of windowHandle, placed at its top-left
                // corner with the DPI-scaled size.
                _window = NativeAvicap.capCreateCaptureWindow(string.Empty, NativeAvicap.WS_VISIBLE | NativeAvicap.WS_CHILD, 0, 0, Width, Height, windowHandle, 0);

                if (_window != IntPtr.Zero)
                {
                    // A nonzero reply means driver DeviceId was attached, and only then are
                    // scaling and preview rate set.
                    if (NativeAvicap.SendMessage(_window, NativeAvicap.WM_CAP_DRIVER_CONNECT, DeviceId, 0) != 0)
                    {
                        _isConnected = true;
                        NativeAvicap.SendMessage(_window, WM_CAP_SET_SCALE, 1, 0);
                        NativeAvicap.SendMessage(_window, WM_CAP_SET_PREVIEWRATE, PreviewRate, 0);
                    }
                    else
                    {
                        LogManager.WriteMessageToLog("AvicapSource.Register", "Can't connect to webcam");
                    }
                }
            }
            catch
            {
                return false;
            }
            // This is also false when the capture window could not be created, because
            // _isConnected was reset at the top.
            return _isConnected;
        }


        public void Start()
        {
            try
            {
                if (_window != IntPtr.Zero)
                {
                    NativeAvicap.SendMessage(_window, WM_CAP_SET_PREVIEW, 1, 0);
                }
            }
            catch
            {
                //do nothing
            }
        }

        public void Stop()
        {
            try
            {
                if (_window != IntPtr.Zero)
                {
                    NativeAvicap.SendMessage(_window, WM_CAP_SET_PREVIEW, 0, 0);
                }
            }
            catch
            {
                //do nothing
            }
        }

        public bool Save(string filename)
        {
            try
            {
                // A nonzero reply means the current frame was written as a device-independent
                // bitmap to filename.
                return NativeAvicap.SendMessage(_window, NativeAvicap.WM_CAP_FILE_SAVEDIBA, 0, filename) != 0;
            }
            catch
            {
                return false;
            }
        }

        public void Dispose()
        {
            try
            {
                if (_window != IntPtr.Zero)
                {
                    // The driver is disconnected before the window is destroyed, and only if
                    // Register connected it.
                    if (_isConnected)
                    {
                        NativeAvicap.SendMessage(_window, NativeAvicap.WM_CAP_DRIVER_DISCONNECT, 0, 0);
                        _isConnected = false;
                    }
                    FreeCaptureWindow();
                }
            }
            catch
            {
            }
        }

        private void FreeCaptureWindow()
        {
            try
            {
                NativeAvicap.DestroyWindow(_window);
            }
            catch
            {
            }
        }
    }
}
