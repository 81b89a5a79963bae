/*
 * Starts an interactive area snip on the main thread, optionally on a frozen screen. When the
 * snipping tool calls back with an image, the command raises the finished event with that image
 * and a name.
 */
using System;
using System.Drawing;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.SnippingTool;

namespace Garsatra.Infrastructure.Commands;

public class LightCroppedShotCommand : ShotCommand
{
	private bool _isFrozen;

	private SnippingTool _snippingTool;

	public LightCroppedShotCommand(bool theIsFrozen)
	{
		_isFrozen = theIsFrozen;
	}

	private void OnCropResult(BitmapSource bitmapSource, System.Windows.Int32Rect rect)
	{
		if (bitmapSource != null)
		{
			// The title is taken from the window under the centre of the crop; e.g. rect (100, 50,
			// 200, 80) gives point (200, 90), using integer division.
			string activeWindowTitle = NativeHelper.GetWindowTextAtPosition(new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
			// The area is stored as the last area only for a successful crop.
			Settings.Default.Screenshot_LastArea = rect;
			RaiseCommandFinished(new ScreenshotFinishedEventArgs(bitmapSource, NameFormatterHelper.FormatFileName(activeWindowTitle, "")));
		}
	}

	protected override void ImplementCommand()
	{
		if (!CheckRestricted())
		{
			MainCommand.ExecuteInMainThread(PrepareCroppedShot);
		}
	}

	private void PrepareCroppedShot()
	{
		try
		{
			_snippingTool = SnippingTool.GetInstance();
			// A snip already in progress is left alone instead of being started a second time.
			if (!_snippingTool.IsSnipping)
			{
				_snippingTool.StartSnip(OnCropResult, _isFrozen);
			}
		}
		catch (Exception ex)
		{
			// Aborts the tool if it was obtained before the failure.
			_snippingTool?.Abort(ex);
			LogManager.WriteExceptionToLog("LightCroppedShotCommand", "PrepareCroppedShot", ex);
		}
	}
}
