/*
 * Starts an area screenshot from the menu after a timer delay. Execute attaches a Tick handler
 * that runs once and records an analytics event. The handler detaches itself and calls
 * CropCommandExecute, which picks the light or full snipping command from settings and wraps it in
 * ProcessBitmapDecorator.
 */
using System;
using System.Windows.Threading;
using Garsatra.CommonCommands;
using Garsatra.Commands;
using Garsatra.Entities.Settings;
using Garsatra.GoogleAnalytics;
using Garsatra.Properties;

namespace Garsatra.CommonContextMenu
{
    public class CropCommand : MenuCommand
    {
        public CropCommand()
        {
            InitTimer();
        }

        public override void Execute(object parameter)
        {
            timer.Tick += Delayed_CroppedShot;
            timer.Start();
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("status_menu", "capture_screenshot_menu", "click");
        }

        public void Delayed_CroppedShot(object sender,EventArgs ea)
        {
            // The handler is removed before the timer stops, so each Execute leads to exactly one
            // capture.
            timer.Tick -= Delayed_CroppedShot;
            timer.Stop();
            CropCommandExecute(false);
        }

        public static void CropCommandExecute(bool isFrozen)
        {
            ShotCommand shotCommand;
            switch (Settings.Default.SnippingToolMode)
            {
                case SnippingToolMode.Light:
                    shotCommand = new LightCroppedShotCommand(isFrozen);
                    break;
                // Every mode other than Light uses CroppedShotCommand.
                default:
                    shotCommand = new CroppedShotCommand(isFrozen);
                    break;
            }
            var command = new ProcessBitmapDecorator(shotCommand);
            command.Execute();
        }
    }
}
