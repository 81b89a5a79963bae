/*
 * Uploads a local video file to YouTube and reports the result to the user. ImplementCommand
 * checks that the file exists and queues RunCommand on the thread pool. RunCommand loads the
 * embedded client secret, removes any stored tokens, authorizes through the browser, builds the
 * service and hands it to DoUpload. DoUpload streams the file and drives a progress bar keyed by
 * _key, scaled by _totalBytes; it sets both before any progress event reads them. When the server
 * returns the created video, the response handler builds its link, may shorten, copy or open it,
 * and shows a notification.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Resources;
using Core.Common;
using Core.Common.Commands;
using Core.Common.Entities.Settings;
using Core.Common.Language;
using Core.Common.Managers;
using Core.Common.Properties;
using Core.Common.Server;
using Core.Common.ViewModel.SystemTools;
using Core.Common.GoogleAnalytics;
using Core.Data.Logger;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Upload;
using Google.Apis.Util.Store;
using Google.Apis.YouTube.v3;
using Google.Apis.YouTube.v3.Data;

namespace Garsatra.Commands
{
    /// <summary>
    /// Выполняет загрузку видео на YouTube
    /// </summary>
    public class UploadToyoutubeCommand : MainCommand
    {
        /// <summary>
        /// Combined with the executing assembly's name into a "{assembly};component/{path}"
        /// resource URI in RunCommand.
        /// </summary>
        private const string KF = "Resources/client_secret.json";

        private readonly string _filePath;
        private readonly string _title;
        private readonly string _description;
        /// <summary>
        /// Read by DoUpload: 0 becomes "public", 1 becomes "unlisted", and any other value becomes
        /// "private".
        /// </summary>
        private readonly int _privacy;
        private readonly string _categoryTerm;
        /// <summary>
        /// Tag text in which spaces, semicolons and commas all act as separators.
        /// </summary>
        private readonly string _tags;
        private readonly string _extension;
        private readonly string _mime;

        /// <summary>
        /// Identifies this upload's progress bar; DoUpload assigns a new Guid each time, and the
        /// progress handler and HideProgress use it.
        /// </summary>
        private Guid _key;
        /// <summary>
        /// File length in bytes, taken when the file is opened; the progress handler divides by it.
        /// </summary>
        private long _totalBytes;

        /// <summary>
        /// Relative to LocalApplicationData; the token store writes here and ClearAuth empties it.
        /// </summary>
        private const string CredentionalLocation = "Garsatra/Settings/youtube";
        private const string ApplicationName = "Garsatra for Windows";


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="theFilePath"></param>
        public UploadToyoutubeCommand(string theFilePath, string theTitle, string theDescription, int thePrivacy,
            string theCategoryTerm, string theTags, string theExtension, string theMime)
        {
            _filePath = theFilePath;
            _title = theTitle;
            _description = theDescription;
            _privacy = thePrivacy;
            _categoryTerm = theCategoryTerm;
            _tags = theTags;
            _extension = theExtension;
            _mime = theMime;
        }

        /// <summary>
        /// If the file is missing, nothing is queued and the user sees no message; otherwise the
        /// work runs off the calling thread.
        /// </summary>
        protected override void ImplementCommand()
        {
            if (File.Exists(_filePath))
            {
                ThreadPool.QueueUserWorkItem(RunCommand);
            }
        }

        /// <summary>
        /// Records the button click first. Any exception while loading secrets, authorizing or
        /// creating the service lands in the catch and ends the run silently; upload errors are
        /// handled inside DoUpload.
        /// </summary>
        private async void RunCommand(object state)
        {
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("video_player", "youtube_upload_button", "click");
            var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            StreamResourceInfo resource = Application.GetResourceStream(
                new Uri(string.Format("{0};component/{1}", assemblyName, KF), UriKind.RelativeOrAbsolute));

            // The using block keeps the resource stream open until authorization and upload have
            // both finished, then disposes it.
            using (Stream stream = resource?.Stream)
            {
                string credPath = CredentionalFullPath();
                try
                {
                    // Removing stored tokens before authorizing forces a new consent on every run;
                    // the second ClearAuth removes the token this run obtained.
                    ClearAuth();
                    // Requests only the upload scope under the fixed key "user"; the custom code
                    // receiver captures the redirect that carries the authorization code.
                    UserCredential credential =
                        await GoogleWebAuthorizationBroker.AuthorizeAsync(
                            GoogleClientSecrets.Load(stream).Secrets,
                            new[] {YouTubeService.Scope.YoutubeUpload},
                            "user",
                            CancellationToken.None,
                            new FileDataStore(credPath, false),
                            new Garsatra.Services.GarsatraLocalServerCodeReceiver());

                    var service = new YouTubeService(new Google.Apis.Services.BaseClientService.Initializer
                    {
                        HttpClientInitializer = credential,
                        ApplicationName = ApplicationName
                    });

                    await DoUpload(service);
                    ClearAuth();
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Deletes each file directly inside the credential folder, leaving subfolders alone, and
        /// returns at once if the folder does not exist. Delete errors are rethrown, so in
        /// RunCommand they reach its silent catch.
        /// </summary>
        private void ClearAuth()
        {
            var path = CredentionalFullPath();
            try
            {
                if (!Directory.Exists(path)) return;
                var files = Directory.GetFiles(path);
                foreach (var f in files)
                {
                    File.Delete(f);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Example: "cat; dog,fun  game" splits into cat, dog, fun and game, with empty pieces
        /// dropped. If the split throws, the error is logged and the upload continues with an empty
        /// tag list.
        /// </summary>
        private async Task DoUpload(YouTubeService service)
        {
            List<string> tags = new List<string>();
            try
            {
                tags.AddRange(_tags.Split(new[] {" ", ";", ","}, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("UploadYoutubeCommand.DoUpload", ex);
            }

            VideosResource.InsertMediaUpload videosInsertRequest = null;
            _key = Guid.NewGuid();

            try
            {
                // Shows the bar at zero before the file is opened.
                ProgressBarManger.SetProgress(_key, 0.0);

                var video = new Video
                {
                    Snippet = new VideoSnippet
                    {
                        Title = _title,
                        Tags = tags,
                        Description = _description,
                    },
                    Status = new VideoStatus
                    {
                        PrivacyStatus = _privacy == 0 ? "public" : (_privacy == 1 ? "unlisted" : "private")
                    }
                };

                // FileShare.ReadWrite lets other processes keep the file open for writing while it
                // is being read.
                using (var fileStream = new FileStream(_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    _totalBytes = fileStream.Length;

                    // "snippet,status" names the parts of the Video object the API writes: title,
                    // tags, description and privacy.
                    videosInsertRequest = service.Videos.Insert(video, "snippet,status", fileStream, "video/*");
                    videosInsertRequest.ProgressChanged += videosInsertRequest_ProgressChanged;
                    videosInsertRequest.ResponseReceived += videosInsertRequest_ResponseReceived;

                    // UploadAsync reports failure through the returned status, not by throwing.
                    // Rethrowing it here routes that failure to the same notify-and-log path as
                    // file errors.
                    IUploadProgress uploadProgress = await videosInsertRequest.UploadAsync();
                    if (uploadProgress.Status == UploadStatus.Failed)
                    {
                        throw uploadProgress.Exception ?? new InvalidOperationException("Upload failed");
                    }
                }
            }
            catch (Exception ex)
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_VideoUploadFail, "Garsatra");
                LogManager.WriteExceptionToLog("UploadYoutubeCommand.DoUpload", ex);
            }
            finally
            {
                // Stays null when the exception happened before the request was built, for example
                // when opening the file failed.
                if (videosInsertRequest != null)
                {
                    videosInsertRequest.ProgressChanged -= videosInsertRequest_ProgressChanged;
                }
                // Runs on success and on failure, so the bar never stays on screen.
                ProgressBarManger.HideProgress(_key);
            }
        }

        /// <summary>
        /// Appends the returned video id to the watch URL.
        /// </summary>
        private void videosInsertRequest_ResponseReceived(Video video)
        {
            var urlToCopy = string.Format("https://www.youtube.com/watch?v={0}", video.Id);
            var isLinkCopied = false;

            if (!string.IsNullOrEmpty(urlToCopy))
            {
                ActionAfterUpload actionAfterUpload = Core.Common.Properties.Settings.Default.ActionAfterUpload;
                try
                {
                    // Shortening runs only when copying is enabled and short links are on; if the
                    // shortener throws, the long link is kept and the error is logged.
                    if (actionAfterUpload != ActionAfterUpload.DoNotCopyToclipboard &&
                        Core.Common.Properties.Settings.Default.IsShortLinks)
                    {
                        urlToCopy = LinkShortener.ShortenUrl(urlToCopy);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("videosInsertRequest_ResponseReceived", ex);
                }

                // The clipboard is a UI-thread resource in WPF; isLinkCopied takes the helper's
                // result.
                if (actionAfterUpload != ActionAfterUpload.DoNotCopyToclipboard)
                    ExecuteInMainThread(() => { isLinkCopied = ClipboardHelper.SetText(urlToCopy); });

                if (Core.Common.Properties.Settings.Default.IsOpenInBrowser)
                {
                    try
                    {
                        // Opens the link with the system's default handler; a failure is logged
                        // and the notification still appears.
                        Process.Start(urlToCopy);
                    }
                    catch (Exception ex)
                    {
                        LogManager.WriteExceptionToLog("videosInsertRequest_ResponseReceived", ex);
                    }
                }

            }

            // The success notification always appears; the "link copied" text is added only when
            // the clipboard write reported success.
            string notifyAdditional = string.Empty;
            if (isLinkCopied) notifyAdditional = LanguageManager.Instance.Notify_LinkCopied;

            NotificationManager.ShowUploadResult(LanguageManager.Instance.Notify_FileUploadSuccess, notifyAdditional, 3000, urlToCopy);
        }

        /// <summary>
        /// Progress is stored as a fraction, not a percentage: 5,242,880 of 20,971,520 bytes gives
        /// 0.25. A progress report that carries an exception is logged and leaves the bar
        /// unchanged.
        /// </summary>
        private void videosInsertRequest_ProgressChanged(IUploadProgress progress)
        {
            if (progress.Exception != null)
            {
                LogManager.WriteExceptionToLog("videosInsertRequest_ProgressChanged", progress.Exception);
                return;
            }
            var percent = (double) progress.BytesSent / _totalBytes;
            ProgressBarManger.SetProgress(_key, percent);

        }

        private static string CredentionalFullPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                CredentionalLocation);
        }
    }
}
