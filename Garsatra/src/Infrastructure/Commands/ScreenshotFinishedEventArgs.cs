using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;

namespace Garsatra.Infrastructure.Commands
{
    /// <summary>
    /// Arguments for an event, informing about the end of the creating screenshot.
    /// </summary>
    public class ScreenshotFinishedEventArgs : CommandFinishedEventArgs
    {
        public ScreenshotFinishedEventArgs(BitmapSource thePicture, string title)
        {
            Picture = thePicture;

            if (title.Length > 255)
            {
                title = title.Remove(252) + "...";
            }

            Title = title;
        }

        /// <summary>
        /// Taken screenshot.
        /// </summary>
        public BitmapSource Picture { get; }

        /// <summary>
        /// Title of a screenshot.
        /// </summary>
        public string Title { get; }
    }
}
