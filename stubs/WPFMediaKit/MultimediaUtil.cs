// Stand-in for WPFMediaKit's device listing: no camera is reachable here, so the list is empty.
using System.Linq;

namespace WPFMediaKit.DirectShow.Controls
{
    public static class MultimediaUtil
    {
        public static DsDevice[] VideoInputDevices => new DsDevice[0];

        /// <summary>
        /// The names of VideoInputDevices, index for index.
        /// </summary>
        public static string[] VideoInputNames => VideoInputDevices.Select(device => device.Name).ToArray();
    }

    public class DsDevice
    {
        internal DsDevice(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
