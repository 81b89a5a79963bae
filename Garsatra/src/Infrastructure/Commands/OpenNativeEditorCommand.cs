/*
 * Shows the native editor for a bitmap that is either passed in or loaded from a file, and answers
 * the editor's callbacks for print, open externally, save, upload and adding a second screenshot.
 * The editor's inputs come from Settings.Default, and OnEditorClosed writes its tool state back
 * and stores the last image on disk. TriggersHelper.IsEditorActive is set on open and cleared on
 * close or a failed open. Added screenshots store their area in Screenshot_LastArea, the value
 * CaptureLastAreaCommand reuses.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;
using AsyncAwaitBestPractices;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Native;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Garsatra;
using Garsatra.Services.SnippingTool;
using Garsatra.Views.Windows;
using Serilog.Events;
using Strings = Garsatra.Properties.Strings;

namespace Garsatra.Infrastructure.Commands
{
  public class OpenNativeEditorCommand : MainCommand
  {
    #region Constants

    private const string ShowEditorExceptionMessage = "Can't open the editor";
    private const string SaveLastImageLastScreenshotFolder = "LastScreenshot";
    private const string OnOpenExternalFileNameDoesNotExistMessage = " doesn't exist";
    private const string OnOpenExternalExecName = "name";
    private const string OnOpenExternalExecArgs = "args";

    #endregion

    #region Fields

    private readonly AreaAdvising _advising;
    private readonly BitmapSource _picture;
    private readonly String _title;
    /// <summary>
    /// Set only by the path constructor's catch, which also leaves the picture, title and advising
    /// null.
    /// </summary>
    private readonly bool _isFailedToOpen;

    #endregion

    #region Constructor

    public OpenNativeEditorCommand(BitmapSource source, string title)
    {
      _picture = source;
      _title = title;
      _advising = new AreaAdvising();
    }

    /// <summary>
    /// Decodes the file into a BitmapImage and uses the file name without extension as the title,
    /// so report.png gives "report"; any failure logs, shows Strings.Notify_FailOpen and marks the
    /// command as failed.
    /// </summary>
    public OpenNativeEditorCommand(string path)
    {
      try
      {
        var bitmap = new BitmapImage();

        using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
          bitmap.BeginInit();
          // OnLoad decodes the whole image during EndInit, so the bitmap stays usable after the
          // stream is disposed at the end of the using block.
          bitmap.CacheOption = BitmapCacheOption.OnLoad;
          bitmap.StreamSource = fileStream;
          bitmap.EndInit();
        }

        this._picture = bitmap;
        _title = Path.GetFileNameWithoutExtension(path);
        _advising = new AreaAdvising();
      }
      catch (Exception)
      {
        LogManager.WriteMessageToLog("EditorOpenCommand", "OpenNativeEditorCommand", "Can't open the image file", LogEventLevel.Error);
        NotificationManager.ShowSimpleText(Strings.Notify_FailOpen);
        _isFailedToOpen = true;
      }
    }

    #endregion

    #region Base class overload

    protected override void ImplementCommand()
    {
      // When the file could not be read, or execution is delayed, the command returns without
      // raising CommandFinished.
      if (_isFailedToOpen || CheckDelayedImplementation()) return;

      ExecuteInMainThread(ShowEditor);
      RaiseCommandFinished();
    }

    #endregion

    #region Internal logic

    private void ShowEditor()
    {
      // Set before the call so it is already true while the editor runs; OnEditorClosed and the
      // catch below reset it.
      TriggersHelper.IsEditorActive = true;
      try
      {
        // Only the exact value "ru" selects Russian; any other language, including null, falls
        // back to English.
        var language = Settings.Default.Language == "ru" ? EditorLanguage.EditorLanguageRussian : EditorLanguage.EditorLanguageEnglish;
        // May be null, because the null-conditional access in GetPathOfExternalEditor yields null
        // when no default application info is found.
        var path = GetPathOfExternalEditor();
        var closeOnShareOrSave = Settings.Default.Editor_IsCloseOnShareOrSave;
        var isPng = Settings.Default.FileFormatExtension == FileFormatExtension.Png;
        var inputProperties = new EditorInputProperties
        {
          shapeColor = Settings.Default.Editor_Color,
          hasShadow = Settings.Default.Editor_IsHasShadow,
          lineWidth = Settings.Default.Editor_LineWidth,
          wholeImageShadow = Settings.Default.Editor_IsAddShadowToPicture,
          lastUsedTool = Settings.Default.Editor_LastUsedTool,
          forceAngle = Settings.Default.Editor_IsForceAngle,
          isGarsatraSet = true,
          isSFTPset = true,
          isFTPset = true,
          isFTPSset = true,
          isWebDAVset = true,
          isAmazonS3set = true,
          isAmazonS3Compatibleset = true
        };
        // The handlers the editor calls back; the settings-window callback is left null.
        var responders = new Responders
        {
          onEditorClose = OnEditorClosed,
          onPrintImage = OnPrintImage,
          onOpenInExternalEditor = OnOpenExternal,
          onSaveImage = OnSaveImage,
          onUploadImage = OnUploadImage,
          onEditorSecondScreenshot = OnAddScreenshot,
          onShowSettingsWindow = null
        };
        Editor.ShowEditor(_picture, path, _title, Resources.DroidSans_Bold, Resources.DroidSansFallback, language, closeOnShareOrSave, isPng, inputProperties, responders, _advising);
      }
      catch (Exception ex)
      {
        TriggersHelper.IsEditorActive = false;
        LogManager.WriteExceptionToLog("EditorOpenCommand", "ShowEditor", ex);
        NotificationManager.ShowSimpleText(ShowEditorExceptionMessage);
      }
    }

    private static string GetPathOfExternalEditor()
    {
      return ApplicationInfoHelper.GetDefaultApplicationInfo()?.ComponentPath; ;
    }

    /// <summary>
    /// Saves the reported tool state to Settings.Default before storing the last image, so a
    /// failing image save does not undo the settings; any exception is only logged.
    /// </summary>
    private static void OnEditorClosed(EditorOutput parOutput)
    {
      TriggersHelper.IsEditorActive = false;

      try
      {
        Settings.Default.Editor_IsHasShadow = parOutput.hasShadow;
        Settings.Default.Editor_LineWidth = parOutput.lineWidth;
        Settings.Default.Editor_Color = parOutput.shapeColor;
        Settings.Default.Editor_IsAddShadowToPicture = parOutput.wholeImageShadow;
        Settings.Default.Editor_LastUsedTool = parOutput.lastUsedTool;
        Settings.Default.Save();

        SaveLastImage(parOutput.lastImage, parOutput.imageTitle);
      }
      catch (Exception ex)
      {
        LogManager.WriteExceptionToLog("EditorOpenCommand", "OnEditorClosed", ex);
      }
    }

    private static void SaveLastImage(BitmapSource source, string title)
    {
      // These throw outside the try below, into OnEditorClosed's catch, so a null image or empty
      // title skips the disk write and is logged there.
      if (source == null) throw new ArgumentNullException(nameof(source));
      if (string.IsNullOrEmpty(title)) throw new ArgumentNullException(nameof(title));

      try
      {
        // Target is LocalApplicationData\<app name>\LastScreenshot, created on demand; last.title
        // is rewritten on every close.
        var path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName),
                                SaveLastImageLastScreenshotFolder);
        if (!Directory.Exists(path))
          Directory.CreateDirectory(path);

        File.WriteAllText(Path.Combine(path, "last.title"), title);
        MediaHelper.ImageToFile(source, "last", path, true);
      }
      catch (Exception ex)
      {
        LogManager.WriteExceptionToLog("EditorOpenCommand", "SaveLastImage", ex);
      }
    }

    /// <summary>
    /// Returns false in every case, whether PrintCommand.Execute completed or threw.
    /// </summary>
    private bool OnPrintImage(BitmapSource parImage, string parTitle)
    {
      try
      {
        var printCommand = new PrintCommand(parImage, parTitle);
        printCommand.Execute();
      }
      catch (Exception ex)
      {
        LogManager.WriteExceptionToLog("EditorOpenCommand", "OnPrintImage", ex);
      }
      return false;
    }

    private bool OnOpenExternal(string parFileName)
    {
      try
      {
        // A null, empty or missing path is logged and reported as false without starting anything.
        if (string.IsNullOrEmpty(parFileName) || !File.Exists(parFileName))
        {
          LogManager.WriteMessageToLog("EditorOpenCommand", "OnOpenExternal", parFileName + OnOpenExternalFileNameDoesNotExistMessage, LogEventLevel.Error);
          return false;
        }
        // PathToExecute is a format string whose {0} receives the file name; a null application
        // info throws here and ends in the catch, returning false.
        var findPath = String.Format(ApplicationInfoHelper.GetDefaultApplicationInfo().PathToExecute, parFileName);

        // Matches a command line that is only an executable, bare or in quotes, with the .exe
        // suffix in any case; the quotes stay out of the name group.
        const string execPattern = @"^(?<name>.+\.(?i:exe))$|^""(?<name>.+\.(?i:exe))""$";
        var execOnlyPattern = new Regex(execPattern);
        var match = execOnlyPattern.Match(findPath);
        if (match.Success)
        {
          Process.Start(match.Groups[OnOpenExternalExecName].Value);
        }
        else
        {
          // Splits an executable from its arguments at a space after .exe, e.g.
          // "C:\Apps\paint.exe" "D:\a.png" gives name C:\Apps\paint.exe and args "D:\a.png".
          const string execWithArgsPattern = @"^(?<name>.+\.(?i:exe)) (?<args>.+)$|^""(?<name>.+\.(?i:exe))"" (?<args>.+)$";
          var execOnlyWithArgsPattern = new Regex(execWithArgsPattern);
          match = execOnlyWithArgsPattern.Match(findPath);
          if (match.Success)
          {
            var exec = match.Groups[OnOpenExternalExecName].Value;
            var arguments = match.Groups[OnOpenExternalExecArgs].Value;
            Process.Start(exec, arguments);
          }
          else
          {
            // Anything else, such as a bare document path, is left to the shell to open with its
            // associated program.
            Process.Start(new ProcessStartInfo(findPath) { UseShellExecute = true });
          }
        }

        return true;
      }
      catch (Exception ex)
      {
        LogManager.WriteExceptionToLog("EditorOpenCommand", "OnOpenExternal", ex);
        return false;
      }
    }

    /// <summary>
    /// isClose is set by the CommandFinished handler, so the return reflects it only if SaveCommand
    /// raises the event before Execute returns; then a confirmed save yields
    /// Editor_IsCloseOnShareOrSave, and every other path yields false.
    /// </summary>
    private bool OnSaveImage(BitmapSource parImage, string parTitle)
    {
      try
      {
        bool isClose = false;
        var saveCommand = new SaveCommand(parImage, parTitle, true);
        saveCommand.CommandFinished += (_, args) =>
        {
          var saveArgs = (SaveCommandEventArgs)args;
          if (saveArgs.IsSaved)
            isClose = Settings.Default.Editor_IsCloseOnShareOrSave;
        };
        saveCommand.Execute();
        return isClose;
      }
      catch (Exception ex)
      {
        LogManager.WriteExceptionToLog("EditorOpenCommand", "OnSaveImage", ex);
      }
      return false;
    }

    private bool OnUploadImage(BitmapSource source, string title, UploadInfo args)
    {
      try
      {
        if (source == null) throw new ArgumentNullException(nameof(source));

        // With no service able to upload, the Accounts page of the settings window opens, the user
        // is told to log in, and the editor gets false.
        if (!UploadManager.IsAnyUploadable())
        {
          WindowsManager.ShowSettingsWindow(SettingsMenu.Accounts);
          NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
          return false;
        }

        Infrastructure.Storages.ServiceStorage service;
        // AlternateService lets the user pick a service and folder in a dialog, and closing it
        // without a service cancels the upload; any other target uses the default service.
        if (args.target == UploadTarget.AlternateService)
        {
          var uploadWindow = new BurgerUploadMenuWindow();
          uploadWindow.ShowHandlerDialog();

          service = uploadWindow.Service;
          args.folderId = uploadWindow.FolderId;
          if (service == null) return false;
        }
        else
        {
          service = ServiceStorageHelper.GetDefaultService();
        }

        return UploadImage(source, title, args, service);
      }
      catch (Exception ex)
      {
        LogManager.WriteExceptionToLog(ex);
      }

      return false;
    }

    /// <summary>
    /// Writes the image to a file, starts the upload without waiting, and returns
    /// Editor_IsCloseOnShareOrSave, so the result does not depend on whether the upload succeeds.
    /// </summary>
    private bool UploadImage(BitmapSource source, string title, UploadInfo args, Infrastructure.Storages.ServiceStorage service)
    {
      var uploader = UploadManager.GetUploader(service);
      // A service that cannot upload is selected in AccountControlStore, and the user is asked to
      // log in.
      if (!service.IsAbleToUpload)
      {
        AccountControlStore.SelectedService = service;
        NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
        return false;
      }
      var filePath = MediaHelper.ImageToFile(source, NameFormatterHelper.CorrectInvalidCharactersAndLength(title, 50));
      // Only GarsatraStorage receives args.folderId; other services get parameters built from the
      // path and the service.
      var parameters = service is Infrastructure.Storages.GarsatraStorage
                         ? new GarsatraUploadParameters(filePath, args.folderId)
                         : new UploadParameters(filePath, service);
      // The file is deleted only in this success callback, and any error while deleting is
      // ignored.
      Action<UploadSuccessResult> successAction = cloudResult =>
      {
        try
        {
          File.Delete(filePath);
        }
        catch
        {
          // ignored
        }
      };
      // When close-on-share is set, a new OpenNativeEditorCommand reopens the editor with the same
      // image and title after the upload.
      Action afterUploadAction = () =>
      {
        try
        {
          if (Settings.Default.Editor_IsCloseOnShareOrSave)
            new OpenNativeEditorCommand(source, title).Execute();
        }
        catch (Exception ex)
        {
          LogManager.WriteExceptionToLog(ex);
        }
      };

      UploadManager.Upload(uploader, parameters, successAction, afterUploadAction)
        .SafeFireAndForget();

      return Settings.Default.Editor_IsCloseOnShareOrSave;
    }


    /// <summary>
    /// Starts a capture for slot parIndex: Light mode uses the snipping tool, and Full or any other
    /// mode uses the crop manager. True means a capture was started, not that an image arrived;
    /// failures notify and return false.
    /// </summary>
    private bool OnAddScreenshot(int parIndex)
    {
      try
      {
        var mode = Settings.Default.SnippingToolMode;

        if (mode == SnippingToolMode.Full)
        {
          return ProcessDefaultShot(parIndex);
        }
        else if (mode == SnippingToolMode.Light)
        {
          return ProcessLightShot(parIndex);
        }
        else
        {
          return ProcessDefaultShot(parIndex);
        }
      }
      catch (Exception ex)
      {
        NotificationManager.ShowSimpleText(Strings.Notify_FailScreenshot);
        LogManager.WriteExceptionToLog("EditorOpenCommand", "OnAddScreenshot", ex);
      }

      return false;
    }

    private bool ProcessLightShot(int parIndex)
    {
      var tool = Garsatra.Services.SnippingTool.SnippingTool.GetInstance();

      // A snip already in progress refuses the new one with false.
      if (tool.IsSnipping)
      {
          return false;
      }

      // The rect of a non-null snip becomes the last area; the editor is shown again in a separate
      // try, so it reappears even when setting the image failed or the snip gave no image.
      tool.StartSnip((BitmapSource source, System.Windows.Int32Rect rect) => {
        try
        {
          if (source != null)
          {
            Editor.SetAdditionalImage(parIndex, source);
            Settings.Default.Screenshot_LastArea = rect;
          }
        }
        catch (Exception ex)
        {          
          LogManager.WriteExceptionToLog("EditorOpenCommand", "ProcessLightShot", ex);
        }

        try
        {
          Editor.ShowEditorAfterCrop(parIndex);
        }
        catch (Exception ex)
        {
          LogManager.WriteExceptionToLog("EditorOpenCommand", "ProcessLightShot", ex);
        }
      }, false);

      return true;
    }

    /// <summary>
    /// Starts an interactive crop with the crop options from settings; the result callback fills
    /// slot parIndex.
    /// </summary>
    private bool ProcessDefaultShot(int parIndex)
    {
      var cropProperties = new CropProperties
      {
        doHighlightWindows = Settings.Default.CropProperties.IsHighlightWindow,
        isHintVisible = Settings.Default.CropProperties.IsShowTooltip,
        isMagnifierVisible = Settings.Default.CropProperties.IsShowMagnifier
      };

      var cropHint = Strings.Crop_MagnifierHint;
      var cropResultReceiver = new CropResultReceiver(cropResult =>
      {
        try
        {
          // A cancelled crop skips the image and the last area but still reopens the editor below.
          if (cropResult.result != CropResultType.CropReultCancel)
          {
            Editor.SetAdditionalImage(parIndex, cropResult.bitmap);
            // The area's corners become origin and size: xMin=10, yMin=20, xMax=110, yMax=70 gives
            // Int32Rect(10, 20, 100, 50).
            var rect = new System.Windows.Int32Rect(cropResult.areaInfo.xMin, cropResult.areaInfo.yMin,
                                                   cropResult.areaInfo.xMax - cropResult.areaInfo.xMin,
                                                   cropResult.areaInfo.yMax - cropResult.areaInfo.yMin);
            Settings.Default.Screenshot_LastArea = rect;
          }
        }
        catch (Exception ex)
        {
          LogManager.WriteExceptionToLog("EditorOpenCommand", "ProcessDefaultShot", ex);
        }

        try
        {
          Editor.ShowEditorAfterCrop(parIndex);
        }
        catch (Exception ex)
        {
          LogManager.WriteExceptionToLog("EditorOpenCommand", "ProcessDefaultShot", ex);
        }
      });
      var properties = cropProperties;
      var hint = cropHint;
      const bool hideBorders = false;
      var showNotification = new ShowNotification((color) => {
        if (!Settings.Default.IsHideSuccessNotifications)
        {
          NotificationManager.ShowSimpleText(String.Format(Strings.Notify_ColorCopied, color));
        }
      });
      // CountdownTimer_Seconds is passed in milliseconds, so 3 gives 3000.
      CropManager.StartCrop(cropResultReceiver, properties, hint, hideBorders, showNotification, (int)TimeSpan.FromSeconds(Settings.Default.CountdownTimer_Seconds).TotalMilliseconds);

      return true;
    }

    #endregion
  }
}
