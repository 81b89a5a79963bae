/*
 * Records a menu analytics event, then opens the feedback window.
 */
using Garsatra.GoogleAnalytics;
using Garsatra.Managers;

namespace Garsatra.CommonContextMenu
{
    public class FeedbackCommand : MenuCommand
    {
        public override void Execute(object parameter)
        {
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("status_menu", "send_feedback_menu", "click");
            WindowsManager.ShowFeedbackWindow();
        }
    }
}
