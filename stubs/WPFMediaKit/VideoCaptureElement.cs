// Stand-in for WPFMediaKit's camera preview element: a camera is a device, none is reachable here, so it shows nothing.
using System.Windows;

namespace WPFMediaKit.DirectShow.Controls
{
    public class VideoCaptureElement : FrameworkElement
    {
        /// <summary>
        /// The camera to show; with no device opened there is no picture.
        /// </summary>
        public DsDevice VideoCaptureDevice { get; set; }

        /// <summary>
        /// Stops the preview; nothing was captured, so there is nothing to release.
        /// </summary>
        public void Stop()
        {
        }
    }
}
