// Stand-in for the native webcam overlay: a camera is a device and is not rebuilt.
// It keeps the chosen device and position so the app's calls run.
using System.Windows;

namespace Garsatra.Native
{
    public class Webcam
    {
        public int DeviceIndex { get; private set; } = -1;

        public Rect Position { get; private set; }

        public bool IsShown { get; private set; }

        public bool Show(int index, Rect position)
        {
            DeviceIndex = index;
            Position = position;
            IsShown = index >= 0;
            return IsShown;
        }

        public void Hide()
        {
            IsShown = false;
        }

        public void SetNewPosition(Rect position)
        {
            Position = position;
        }

        public bool SetNewDevice(int index)
        {
            DeviceIndex = index;
            return index >= 0;
        }
    }
}
