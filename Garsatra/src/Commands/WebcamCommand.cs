/*
 * Menu command that logs a webcam menu click to analytics, then creates and runs a new webcam shot
 * on each execution.
 */
using Core.Common.CommonContextMenu;
using Core.Common.GoogleAnalytics;

namespace Garsatra.Commands
{
    public class WebcamCommand : MenuCommand
    {
        #region Public Methods

        public override void Execute(object parameter)
        {

            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("status_menu", "webcam_menu", "click");

            var webcam = new StartWebcamShot();
            webcam.Execute();

        }

        #endregion
    }
}
