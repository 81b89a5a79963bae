/*
 * Records a preferences analytics event and opens the settings window.
 */
using Garsatra.GoogleAnalytics;
using Garsatra.Managers;

namespace Garsatra.CommonContextMenu
{
    public class SettingsCommand : MenuCommand
    {
        public override void Execute(object parameter)
        {
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("status_menu", "preferences", "click");
            WindowsManager.ShowSettingsWindow();
        }
    }
}
