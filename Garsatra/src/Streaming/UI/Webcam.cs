/*
 * Wraps Native.Webcam. Setup creates the native webcam and shows it for a device index and region,
 * later calls move it or switch its device, and Dispose hides it. Native failures are mostly
 * swallowed and reported as false, while device-switch errors are logged.
 */
using System;
using System.Windows;
using Garsatra.Services.Managers.Logger;
using Garsatra.Native;

namespace Garsatra.Streaming.UI
{
    public class Webcam : IDisposable
    {
        private int _currentIndex;
        private double _height;
        private Native.Webcam _webcam;
        private double _width;

        public void Dispose()
        {
            try
            {
                _webcam?.Hide();
            }
            catch
            {
                // ignored
            }
        }

        public bool Setup(int index, Rect screenRegion)
        {
            var result = false;

            _currentIndex = index;
            // Width is 20% of the region width rounded down, and height is three quarters of that,
            // a 4:3 shape; a 1920-wide region gives 384 by 288.
            _width = Math.Floor(screenRegion.Width * 0.2);
            _height = Math.Floor(0.75 * _width);

            // The native Show receives the full region, not the computed width and height.
            var posSize = screenRegion;
            try
            {
                _webcam = new Native.Webcam();
                result = _webcam.Show(index, posSize);
            }
            catch
            {
                // ignored
            }

            return result;
        }

        public void HandlePositionChanged(object sender, UnitsScreenRectEventArgs ea)
        {
            SetWindowPos(ea.RegionInUnits);
        }

        public void HandlePositionChanged(Rect pos)
        {
            SetWindowPos(pos);
        }

        private void SetWindowPos(Rect screenRegion)
        {
            try
            {
                // Before Setup the native object is null, and the resulting exception is swallowed
                // here, so position updates are ignored.
                _webcam.SetNewPosition(screenRegion);
            }
            catch
            {
                // ignored
            }
        }

        public bool SetNewDevice(int index)
        {
            // Asking for the current device returns true without calling the native layer.
            if (index == _currentIndex) return true;

            var result = false;
            try
            {
                result = _webcam.SetNewDevice(index);
                // The index is recorded whenever the native call returns, whatever value it
                // returned.
                _currentIndex = index;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(
                    "Webcam.SetNewDevice",
                    ex,
                    "");
            }

            return result;
        }
    }
}
