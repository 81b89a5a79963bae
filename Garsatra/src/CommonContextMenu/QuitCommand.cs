/*
 * Records the quit analytics event before asking ApplicationManager to exit.
 */
using Garsatra.GoogleAnalytics;
using Garsatra.Managers;

namespace Garsatra.CommonContextMenu
{
    public class QuitCommand : MenuCommand
    {
        public override void Execute(object parameter)
        {
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("status_menu", "quit_menu", "click");
            ApplicationManager.Instance.ActionExit();
        }
    }
}
