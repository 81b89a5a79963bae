using System;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Native;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Infrastructure.Commands;

public class CroppedShotCommand : ShotCommand
{
    /// <summary>Indicates a current screen state: frozen or not.</summary>
    private readonly bool _theIsFrozen;

    #region Constructors

    /// <summary>
    /// Initalizes an instance of <see cref="CroppedShotCommand"/> class.
    /// </summary>
    /// <param name="theIsFrozen">Indicates a current screen state: frozen or not.</param>
    public CroppedShotCommand(bool theIsFrozen)
    {
        _theIsFrozen = theIsFrozen;
    }

    #endregion

    #region Interface

    /// <summary>
    /// Execute this command to take a new cropped screenshot.
    /// </summary>
    protected override void ImplementCommand()
    {
        if (CheckRestricted())
        {
            return;
        }

        ExecuteInMainThread(PrepareCroppedShot);
    }

    /// <summary>
    /// Prepares and takes a cropped screenshot.
    /// </summary>
    private void PrepareCroppedShot()
    {
        try
        {
            var cropProperties = new CropProperties
            {
                doHighlightWindows = Settings.Default.CropProperties.IsHighlightWindow,
                isHintVisible = Settings.Default.CropProperties.IsShowTooltip,
                isMagnifierVisible = Settings.Default.CropProperties.IsShowMagnifier
            };

            var magnifierHint = _theIsFrozen ? Strings.Crop_MagnifierHintFrozen : Strings.Crop_MagnifierHint;
            CropManager.StartCrop(
                PassCropResult,
                cropProperties,
                magnifierHint, _theIsFrozen,
                color =>
                {
                    if (!Settings.Default.IsHideSuccessNotifications)
                    {
                        NotificationManager.ShowSimpleText(string.Format(Strings.Notify_ColorCopied, color));
                    }
                },
                (int)TimeSpan.FromSeconds(Settings.Default.CountdownTimer_Seconds).TotalMilliseconds);
        }
        catch (Exception ex)
        {
            NotificationManager.ShowSimpleText(Strings.Notify_FailScreenshot);
            LogManager.WriteExceptionToLog(nameof(PrepareCroppedShot), ex);
        }
    }

    /// <summary>
    /// Passes cropped result to handling methods.
    /// </summary>
    private void PassCropResult(CropResult result)
    {
        switch (result.result)
        {
            case CropResultType.AreaSelection:
                AreaSelectionCompleted(result.areaInfo, result.bitmap);
                break;
            case CropResultType.SelectItem:
                OneClick(result.areaInfo, result.bitmap);
                break;
        }
    }

    /// <summary>
    /// Handles the selection of the area: finds the window title at the area center and passes the image on.
    /// </summary>
    private void AreaSelectionCompleted(AreaInfo area, BitmapSource image)
    {
        try
        {
            var windowTitle = NameFormatterHelper.FormatFileName(NativeHelper.GetWindowTextAtPosition(new System.Drawing.Point((area.xMin + area.xMax) / 2, (area.yMin + area.yMax) / 2)));

            // store dimensions of saved area to share with record fixcontrol
            var lastArea = new System.Windows.Int32Rect(area.xMin, area.yMin, area.xMax - area.xMin, area.yMax - area.yMin);
            Settings.Default.Screenshot_LastArea = lastArea;

            RaiseCommandFinished(new ScreenshotFinishedEventArgs(image, windowTitle));
        }
        catch (Exception ex)
        {
            NotificationManager.ShowSimpleText(Strings.Notify_FailScreenshot);
            LogManager.WriteExceptionToLog(nameof(AreaSelectionCompleted), ex);
        }
    }

    /// <summary>
    /// Handles a cropping event with one-click: finds the title of a window under cursor
    /// and passes the image on.
    /// </summary>
    private void OneClick(AreaInfo area, BitmapSource image)
    {
        try
        {
            var windowTitle = NameFormatterHelper.FormatFileName(NativeHelper.GetWindowTextAtPosition(new System.Drawing.Point(area.x, area.y)));

            // store dimensions of saved area to share with record fixcontrol
            var lastArea = new System.Windows.Int32Rect(area.xMin, area.yMin, area.xMax - area.xMin, area.yMax - area.yMin);
            Settings.Default.Screenshot_LastArea = lastArea;

            RaiseCommandFinished(new ScreenshotFinishedEventArgs(image, windowTitle));
        }
        catch (Exception ex)
        {
            NotificationManager.ShowSimpleText(Strings.Notify_FailScreenshot);
            LogManager.WriteExceptionToLog(nameof(OneClick), ex);
        }
    }

    #endregion
}
