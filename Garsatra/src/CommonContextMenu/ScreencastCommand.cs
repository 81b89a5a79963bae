/*
 * Records a menu analytics event and shows the window of the RecordVideo singleton.
 */
using Garsatra.GoogleAnalytics;
using Garsatra.RecordVideo;

namespace Garsatra.CommonContextMenu
{
    public class ScreencastCommand : MenuCommand
    {
        public override void Execute(object parameter)
        {
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("status_menu", "screencast_menu", "click");
            RecordVideo.RecordVideo.GetInstance().ShowWindow();
        }
    }
}
