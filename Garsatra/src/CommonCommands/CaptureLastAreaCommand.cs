/*
 * Re-captures the screen area saved in the Screenshot_LastArea setting and reports it as a
 * finished screenshot. ImplementCommand moves PrepareCroppedShot onto the main thread.
 * PrepareCroppedShot hands the saved rectangle to SnippingTool.CaptureArea with OnCropResult as
 * the callback. The callback names the file after the window under the area's centre and raises
 * CommandFinished.
 */
using System;
using System.Windows.Media.Imaging;
using Garsatra.Commands;
using Garsatra.Files;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Screenshot;
using Garsatra.UI.SnippingTool;
using Garsatra.Viewmodel.SystemTools;

namespace Garsatra.CommonCommands
{
    public class CaptureLastAreaCommand : ShotCommand
    {
        protected override void ImplementCommand()
        {
            MainCommand.ExecuteInMainThread(PrepareCroppedShot);
        }

        private void OnCropResult(BitmapSource bitmapSource, System.Windows.Int32Rect rect)
        {
            // A null bitmap ends the command quietly, and CommandFinished is not raised.
            if (bitmapSource == null)
            {
                return;
            }
            // The title is read at the rectangle's centre. For example, X=100, Width=200, Y=50,
            // Height=100 samples point (200, 100); integer division drops the half pixel of odd
            // sizes.
            FileTitle filename = NameFormatter.FormatFileName(NativeHelper.GetWindowTextAtPosition(new System.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2)), "");
            var args = new ScreenshotFinishedEventArgs(bitmapSource, filename, rect);
            RaiseCommandFinished(args);
        }

        private void PrepareCroppedShot()
        {
            try
            {
                if (Properties.Settings.Default.Screenshot_LastArea.IsEmpty)
                {
                    // An empty saved area is turned into an exception so that the catch below
                    // shows the same failure notice as any other capture error.
                    throw new ArgumentNullException("Screenshot_LastArea");
                }
                SnippingTool.CaptureArea(OnCropResult, Properties.Settings.Default.Screenshot_LastArea);
            }
            catch (Exception e)
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailScreenshot);
                LogManager.WriteExceptionToLog(e, "");
            }

        }
    }
}
