/*
 * Re-captures the screen area stored in Settings.Default.Screenshot_LastArea. It then raises
 * CommandFinished with the bitmap and a file name formatted from the title of the window under the
 * area's centre. An empty stored area throws inside PrepareCroppedShot's own try, so it ends in
 * the failure notification and a log entry.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.SnippingTool;

namespace Garsatra.Infrastructure.Commands
{
  public class CaptureLastAreaCommand : ShotCommand
  {
    protected override void ImplementCommand()
    {
      ExecuteInMainThread(PrepareCroppedShot);
    }

    private void OnCropResult(BitmapSource bitmapSource, Int32Rect rect)
    {
      // A null bitmap ends the command here without raising CommandFinished.
      if (bitmapSource == null) return;

      // Integer division picks the centre: X=100, Y=40, Width=201, Height=60 gives the point (200,
      // 70).
      var windowTitle = NativeHelper.GetWindowTextAtPosition(new System.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
      var title = NameFormatterHelper.FormatFileName(windowTitle);
      RaiseCommandFinished(new ScreenshotFinishedEventArgs(bitmapSource, title));
    }

    private void PrepareCroppedShot()
    {
      try
      {
        if (Settings.Default.Screenshot_LastArea.IsEmpty) throw new ArgumentNullException(nameof(Settings.Default.Screenshot_LastArea));

        Services.SnippingTool.SnippingTool.CaptureArea(OnCropResult, Settings.Default.Screenshot_LastArea);
      }
      catch (Exception ex)
      {
        NotificationManager.ShowSimpleText(Strings.Notify_FailScreenshot);
        LogManager.WriteExceptionToLog(ex);
      }
    }
  }
}
