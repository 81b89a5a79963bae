/*
 * Takes an immediate full-screen shot. It hides the context menu, captures the working area with
 * the drop-zone setting turned off for the moment, names the file from the foreground and centre
 * window titles, and raises CommandFinished. Failures show a notice and are logged.
 */
using System;
using Garsatra.Commands;
using Garsatra.ContextMenu;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Properties;
using Garsatra.Screenshot;
using Garsatra.UI;
using Garsatra.UI.SnippingTool;

namespace Garsatra.CommonCommands
{
    public class FullShotCommand : ShotCommand
    {
        protected override void ImplementCommand()
        {
            try
            {
                WPFContextMenu.GetInstance().HideMenu();

                // The previous value is saved so it can be restored right after the capture.
                var isShowDropZone = Settings.Default.IsShowDropzone;
                Settings.Default.IsShowDropzone = false;
                var bitmap = SnippingTool.CaptureFullWorkingArea(true);
                Settings.Default.IsShowDropzone = isShowDropZone;
                // Both the foreground and the centre window titles go to the name formatter.
                var filename = NameFormatter.FormatFileName(NativeHelper.GetForegroundWindowTitle(), NativeHelper.GetCenterWindowTitle());
                var args = new ScreenshotFinishedEventArgs(bitmap, filename);
                RaiseCommandFinished(args);
            }
            catch (Exception e)
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailScreenshot);
                LogManager.WriteExceptionToLog(e, "");
            }
        }
    }
}
