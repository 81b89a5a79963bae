/*
 * Captures the full working area at once, after hiding the context menu, and raises the finished
 * event with the image and a file name built from the foreground window's title. Any failure shows
 * a screenshot-failed notice and is logged.
 */
using System;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.SnippingTool;
using Garsatra.Views.Windows;

namespace Garsatra.Infrastructure.Commands;

public class FullShotCommand : ShotCommand
{
	protected override void ImplementCommand()
	{
		try
		{
			WPFContextMenuWindow.GetInstance().HideMenu();
			// The drop zone setting is cleared for the capture and restored whether or not it
			// throws.
			var state = Settings.Default.IsShowDropzone;
			Settings.Default.IsShowDropzone = false;
			BitmapSource source;
			try
			{
				source = SnippingTool.CaptureFullWorkingArea();
			}
			finally
			{
				Settings.Default.IsShowDropzone = state;
			}
			string activeWindowTitle = NativeHelper.GetForegroundWindowTitle();
			string title = NameFormatterHelper.FormatFileName(activeWindowTitle, "Fullscreen");
			RaiseCommandFinished(new ScreenshotFinishedEventArgs(source, title));
		}
		catch (Exception e)
		{
			NotificationManager.ShowSimpleText(Strings.Notify_FailScreenshot);
			LogManager.WriteExceptionToLog(e);
		}
	}
}
