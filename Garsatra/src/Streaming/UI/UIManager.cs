/*
 * Owns at most one BigWindow and an optional Webcam overlay. ShowWindows creates the window or
 * brings it to the front. The webcam is set up for the device selected in the window, follows the
 * window's PositionInUnitsChanged events and switches device when the selection changes.
 * SetupWebcam, SetAbleChange and OnWebcamIndexChanged read _wnd, so they need the window to be
 * open.
 */
using System;
using System.Windows;

namespace Garsatra.Streaming.UI
{
    public class UIManager
    {
        private Webcam _webcam;
        private BigWindow _wnd;

        public void ShowWindows()
        {
            // Only one window is kept; a second call activates the existing one.
            if (_wnd == null)
            {
                _wnd = new BigWindow(this);
                _wnd.WebcamIndexChanged += OnWebcamIndexChanged;
                _wnd.Closed += wnd_Closed;
                _wnd.Show();
            }
            else
            {
                _wnd.Activate();
            }
        }

        private void wnd_Closed(object sender, EventArgs e)
        {
            // When the window closes, its handler is detached and the field cleared so that the
            // next ShowWindows builds a fresh window.
            _wnd.WebcamIndexChanged -= OnWebcamIndexChanged;
            _wnd = null;
        }

        public void CloseWindows()
        {
            if (_wnd != null)
            {
                // Close raises Closed, which already runs wnd_Closed and clears the field.
                _wnd.Close();
                _wnd = null;
            }
        }

        public void SetAbleChange()
        {
            // Unlike SetDisableChange, this has no null check and requires an open window.
            _wnd.SetAbleChange();
        }

        public void SetDisableChange()
        {
            _wnd?.SetCantChange();
        }

        private void OnWebcamIndexChanged(object sender, EventArgs ea)
        {
            // Does nothing when no webcam is active.
            _webcam?.SetNewDevice(_wnd.cmbWebcam.SelectedIndex);
        }

        public bool SetupWebcam(Rect rect)
        {
            var result = false;
            try
            {
                _webcam = new Webcam();
                if (_webcam.Setup(_wnd.cmbWebcam.SelectedIndex, rect))
                {
                    Core.Common.GoogleAnalytics.GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("screencast", "webcam", "turn_on");
                    _wnd.PositionInUnitsChanged += _webcam.HandlePositionChanged;
                    result = true;
                }
                else
                {
                    try
                    {
                        _webcam.Dispose();
                    }
                    catch
                    {
                        // ignored
                    }
                    _webcam = null;
                }
            }
            catch
            {
                // On an exception the same cleanup runs and the exception is rethrown to the
                // caller.
                try
                {
                    _webcam.Dispose();
                }
                catch
                {
                    // ignored
                }
                _webcam = null;
                throw;
            }

            return result;
        }

        public void CloseWebcam()
        {
            try
            {
                if (_webcam != null)
                {
                    // The turn-off event is recorded only when a webcam was actually active.
                    Core.Common.GoogleAnalytics.GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("screencast", "webcam", "turn_off");
                    if (_wnd != null)
                        _wnd.PositionInUnitsChanged -= _webcam.HandlePositionChanged;
                    _webcam.Dispose();
                    _webcam = null;
                }
            }
            catch
            {
                // Any failure while closing still clears the field, so a later SetupWebcam starts
                // fresh.
                _webcam = null;
            }
        }
    }
}
