/*
 * Static entry point that picks an uploader by service name or target and runs one upload through
 * it. Upload first passes a chain of gates (license check, usage limits, login state, connection
 * test), each of which can end with actionOnFail; only then does it call UploadFile, and on
 * success it may shorten the share link, runs the configured after-upload action, opens the
 * browser, records history and notifies. The static _currentUploader and _uploadArgs remember the
 * most recent upload so CancelUpload can target it, and IsUploading is true while UploadFile runs.
 */
using System;
using System.IO;
using System.Threading;
using Garsatra.Commands;
using Garsatra.Dropzone;
using Garsatra.Entities.Settings;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Native;
using Garsatra.Properties;
using Garsatra.Services.AmazonS3;
using Garsatra.Services.FTP;
using Garsatra.Services.FTPS;
using Garsatra.Services.Garsatra;
using Garsatra.Services.Garsatra.Managers;
using Garsatra.Services.S3Compatible;
using Garsatra.Services.SFTP;
using Garsatra.Services.WebDAV;
using Garsatra.Viewmodel.SystemTools;
using System.Diagnostics;
using Garsatra.Helpers;

namespace Garsatra.Services.Core
{
  public static class UploadManager
  {
    /// <summary>
    /// CancelUpload reads both fields, so it assumes an upload has already been started.
    /// </summary>
    private static Uploader _currentUploader;
    private static UploadParameters _uploadArgs;
    public static bool IsUploading;

    /// <summary>
    /// Being async void, the caller resumes at the first await and cannot observe the outcome;
    /// results reach it only through the callbacks, notifications and the log, and every exception
    /// is handled by the outer catch.
    /// </summary>
    public static async void Upload(
      this Uploader uploader,
      UploadParameters args,
      Action<UploadSuccessResult> actionOnSuccess = null,
      Action actionOnFail = null)
    {
      try
      {
        if (uploader == null)
          throw new ArgumentNullException(nameof (uploader));
        _uploadArgs = args ?? throw new ArgumentNullException(nameof (args));
        if (LicenseManager.ConnectionLost)
          await LicenseManager.StartCheck();
        // A banned account re-runs the license check and stops without uploading.
        if (LicenseManager.BannedAccount)
        {
          await LicenseManager.StartCheck();
          Action action = actionOnFail;
          action?.Invoke();
        }
        else
        {
          // Restricted uploaders under enabled limits are refused: with no saved token the user is
          // offered sign-up, otherwise an upgrade, after which the license check runs again.
          if (LicenseManager.IsLimitsEnabled && uploader.IsRestricted)
          {
            if (string.IsNullOrEmpty(global::Garsatra.Properties.Garsatra.Default.Token))
            {
              var showAlertCommand = new ShowAlertCommand(LanguageManager.Instance.UserCheck_NoAcc, LanguageManager.Instance.UserCheck_NoAccText, LanguageManager.Instance.LoginWindow_CreateAccount, new Action(SignUpAction), false);
              showAlertCommand.Execute();
            }
            else
            {
              var showAlertCommand = new ShowAlertCommand(LanguageManager.Instance.UserCheck_ThirdParty, LanguageManager.Instance.UserCheck_ThirdPartyText, LanguageManager.Instance.UserCheck_UpgradeButton, new Action(UpgradeAction), false);
              showAlertCommand.Execute();
              await LicenseManager.StartCheck();
            }
            Action action = actionOnFail;
            action?.Invoke();
          }
          else
          {
            if (!uploader.IsAbleToUpload)
            {
              NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_YouHaveToLogIn);
              WindowsManager.ShowAccountWindow();
              Action action = actionOnFail;
              action?.Invoke();
            }
            else
            {
              // A failed connection test sends the user to the account window to correct
              // credentials.
              if (!await uploader.CheckConnection())
              {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_CheckAuthData);
                WindowsManager.ShowAccountWindow();
                Action action = actionOnFail;
                action?.Invoke();
              }
              else
              {
                // The finally block hides the progress entry and clears IsUploading on every exit
                // from here, including the early return on cancel.
                try
                {
                  _currentUploader = uploader;
                  ProgressBarManager.SetProgress(args.UploadProgressKey, 0.0);
                  IsUploading = true;
                  UploadResult result1 = await uploader.UploadFile(args);
                  // A canceled upload only notifies; neither callback is invoked.
                  if (result1 is UploadCanceledResult)
                  {
                    NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FileUploadCancel);
                    return;
                  }
                  UploadSuccessResult result = result1 as UploadSuccessResult;
                  // On failure a supplied actionOnFail replaces the notification; without it a
                  // fail result shows its Description and Code, or a generic message when
                  // Description is empty, and any other result type ends silently.
                  if (result == null)
                  {
                    if (actionOnFail == null)
                    {
                      UploadFailResult uploadFailResult = result1 as UploadFailResult;
                      if (uploadFailResult == null)
                        return;
                      if (string.IsNullOrEmpty(uploadFailResult.Description))
                        NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FileUploadFail);
                      else
                        NotificationManager.ShowSimpleText(uploadFailResult.Description, uploadFailResult.Code.ToString());
                    }
                    else
                      actionOnFail();
                  }
                  else
                  {
                    string url = result.Url;
                    string text1 = result.UrlShare;
                    // Only the share link is shortened, and only when both settings allow it;
                    // history below still records the unshortened result.Url.
                    if (!string.IsNullOrEmpty(text1) && Settings.Default.IsShortLinks && Settings.Default.CanShortLink)
                      text1 = await ShortLinkManager.ShortenURL(text1);
                    // The text returned by the after-upload action, or null, becomes the body of
                    // the success notification.
                    string text2 = ProcessActionAfterUpload(text1, args.FilePath);
                    if (Settings.Default.IsOpenInBrowser)
                    {
                      try
                      {
                        // Prefers the share link, possibly shortened, and falls back to the plain
                        // URL; a launch error is logged and the remaining steps still run.
                        Process.Start(string.IsNullOrEmpty(text1) ? url : text1);
                      }
                      catch (Exception ex)
                      {
                        LogManager.WriteExceptionToLog(ex);
                      }
                    }
                    if (!string.IsNullOrEmpty(url))
                      UploadItemHelper.AddItemToCollection(args.FilePath, result.Url, uploader.ServiceName);
                    Action<UploadSuccessResult> action = actionOnSuccess;
                    action?.Invoke(result);
                    // The notification carries the share link when there is one; otherwise only
                    // text is shown.
                    if (!string.IsNullOrEmpty(text1))
                      NotificationManager.ShowUploadResult(LanguageManager.Instance.Notify_FileUploadSuccess, text2, 3000, text1);
                    else
                      NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FileUploadSuccess, text2);
                  }
                }
                finally
                {
                  ProgressBarManager.HideProgress(args.UploadProgressKey);
                  IsUploading = false;
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Reached by any exception from the gates, UploadFile or the steps after it, including the
        // success callback, so actionOnFail can run even after actionOnSuccess has started.
        Action action = actionOnFail;
        action?.Invoke();
        LogManager.WriteExceptionToLog(ex);
        NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FileUploadFail + ".\r\n" + ex.Message);
        IsUploading = false;
      }
    }

    /// <summary>
    /// Checks that the file exists before building fresh UploadParameters; validation errors are
    /// only logged and neither callback is called for them.
    /// </summary>
    public static void Upload(
      this Uploader uploader,
      string filePath,
      Action<UploadSuccessResult> actionOnSuccess = null,
      Action actionOnFail = null)
    {
      try
      {
        if (string.IsNullOrEmpty(filePath))
          throw new ArgumentNullException(nameof (filePath));
        if (!File.Exists(filePath))
          throw new FileNotFoundException("invalid file path", filePath);
        var uploadParameters = new UploadParameters(filePath);
        _uploadArgs = uploadParameters;
        uploader.Upload(uploadParameters, actionOnSuccess, actionOnFail);
      }
      catch (Exception ex)
      {
        LogManager.WriteExceptionToLog(ex);
      }
    }

    private static void Upload(string filePath, string serviceName)
    {
      // GetUploader throws for a null or unknown service name, and that exception is not caught
      // here.
      GetUploader(serviceName).Upload(filePath, null, null);
    }

    internal static void Upload(string filePath)
    {
      Upload(filePath, Settings.Default.DefaultService);
    }

    internal static void UploadToGarsatra(this GarsatraUploader uploader, string filePath, SpecialShareTarget target)
    {
      var garsatraUploadParameters = new GarsatraUploadParameters(filePath);
      // The success callback opens the chosen share target with the uploaded URL.
      uploader.Upload(garsatraUploadParameters, (result => ShareGarsatraUrl(result, target)));
    }

    internal static void UploadToGarsatra(this GarsatraUploader uploader, string filePath, string folderId)
    {
      var garsatraUploadParameters = new GarsatraUploadParameters(filePath, folderId);
      uploader.Upload(garsatraUploadParameters);
    }

    public static void CancelUpload()
    {
      _currentUploader.CancelUploadFile(_uploadArgs);
    }

    /// <summary>
    /// Returns text for the success notification, or null when nothing was done or the clipboard
    /// call failed; an unhandled setting throws, which Upload's outer catch reports as a failed
    /// upload.
    /// </summary>
    private static string ProcessActionAfterUpload(string urlShare, string filePath)
    {
      switch (Settings.Default.ActionAfterUpload)
      {
        case ActionAfterUpload.Idle:
          return null;
        case ActionAfterUpload.CopyUrlPage:
        // Both choices copy the same share link.
        case ActionAfterUpload.CopyUrlImage:
          if (!string.IsNullOrEmpty(urlShare) && ClipboardHelper.SetText(urlShare))
            return LanguageManager.Instance.Notify_LinkCopied;
          return null;
        case ActionAfterUpload.CopyImage:
          if (ClipboardHelper.SetImage(filePath))
            return LanguageManager.Instance.Notify_ImageCopiedToTheClipboard;
          return null;
        default:
          throw new ArgumentOutOfRangeException(nameof (ActionAfterUpload));
      }
    }

    private static void UpgradeAction()
    {
      Process.Start("https://screenshots.example/pay");
    }

    /// <summary>
    /// Makes GarsatraUploader the default service around the account window call, then restores the
    /// previous default.
    /// </summary>
    private static void SignUpAction()
    {
      string defaultService = Settings.Default.DefaultService;
      Settings.Default.DefaultService = "GarsatraUploader";
      WindowsManager.ShowAccountWindow();
      Settings.Default.DefaultService = defaultService;
    }

    public static Uploader GetUploader(string serviceName)
    {
      // Names match exactly and case-sensitively; null or any other name throws
      // ArgumentOutOfRangeException.
      if (serviceName != null)
      {
        switch (serviceName)
        {
          case "GarsatraUploader":
            return GarsatraUploader.Instance;
          case "SFTPUploader":
            return SFTPUploader.Instance;
          case "FTPUploader":
            return FTPUploader.Instance;
          case "FTPSUploader":
            return FTPSUploader.Instance;
          case "WebDAVUploader":
            return WebDAVUploader.Instance;
          case "AmazonS3Uploader":
            return AmazonS3Uploader.Instance;
          case "S3CompatibleUploader":
            return S3CompatibleUploader.Instance;
        }
      }
      throw new ArgumentOutOfRangeException(nameof (serviceName), serviceName + " is not implemented");
    }

    public static Uploader GetUploader(UploadTarget target)
    {
      switch (target)
      {
        // Both Garsatra targets share one uploader.
        case UploadTarget.Garsatra:
        case UploadTarget.GarsatraQuickShare:
          return GarsatraUploader.Instance;
        case UploadTarget.Sftp:
          return SFTPUploader.Instance;
        case UploadTarget.Ftps:
          return FTPSUploader.Instance;
        case UploadTarget.Ftp:
          return FTPUploader.Instance;
        case UploadTarget.WebDav:
          return WebDAVUploader.Instance;
        case UploadTarget.S3:
          return AmazonS3Uploader.Instance;
        case UploadTarget.S3Compatible:
          return S3CompatibleUploader.Instance;
        default:
          // Any other target falls back to the default service name, which still throws if that
          // name is unknown.
          return GetUploader(Settings.Default.DefaultService);
      }
    }

    public static Uploader GetDefaultUploader()
    {
      return GetUploader(Settings.Default.DefaultService);
    }

    public static bool IsAnyUploadable()
    {
      // True as soon as one of the seven uploaders reports it can upload; the rest are not
      // queried.
      return GarsatraUploader.Instance.IsAbleToUpload || SFTPUploader.Instance.IsAbleToUpload || FTPSUploader.Instance.IsAbleToUpload || FTPUploader.Instance.IsAbleToUpload || WebDAVUploader.Instance.IsAbleToUpload || AmazonS3Uploader.Instance.IsAbleToUpload || S3CompatibleUploader.Instance.IsAbleToUpload;
    }

    private static void ShareGarsatraUrl(UploadSuccessResult result, SpecialShareTarget target)
    {
      // A target with no share base URL opens nothing; otherwise the encoded upload URL is
      // appended to the base.
      string shareUrl = SpecialShareTargetHelper.GetShareUrl(target);
      if (string.IsNullOrEmpty(shareUrl))
        return;
      try
      {
        Process.Start(shareUrl + UrlHelper.Encode(result.Url));
      }
      catch (Exception ex)
      {
        LogManager.WriteExceptionToLog(ex);
      }
    }
  }

  public class UploadParameters
  {
    /// <summary>
    /// Each instance gets its own cancellation source and a new progress key, so progress entries
    /// and cancellation are per upload.
    /// </summary>
    public UploadParameters(string filePath)
    {
      FilePath = filePath;
      CancelTokenSource = new CancellationTokenSource();
      CToken = CancelTokenSource.Token;
    }

    public string FilePath { get; }

    public CancellationToken CToken { get; }

    public Guid UploadProgressKey { get; } = Guid.NewGuid();

    public CancellationTokenSource CancelTokenSource { get; }
  }
}
