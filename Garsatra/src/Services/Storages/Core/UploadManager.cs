/*
 * Runs one file upload from start to finish, plus the steps that follow it. The core Upload
 * extension passes a series of account, licence and connection gates, then hands the
 * UploadParameters to the uploader, shows progress, and sends the result, by its type, to
 * notifications, callbacks and analytics. After a success, ProccesActionAfterUpload shortens the
 * link, applies the clipboard action, may open a browser, may run an OCR text safety check and
 * records a history item. The static fields hold the uploader and arguments of the latest call,
 * which ProccesActionAfterUpload and CancelUpload read, so they refer to whichever upload started
 * last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading.Tasks;
using FileTypeChecker;
using FileTypeChecker.Extensions;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Properties;
using Garsatra.Services.AI;
using Garsatra.Services.Dropzone;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra;
using Garsatra.Services.Storages.Garsatra.Managers;
using Garsatra.Services.Storages.Garsatra.Transport;
using File = System.IO.File;
using Garsatra.Infrastructure.Storages;

namespace Garsatra.Services.Storages.Core
{
	public static class UploadManager
	{
		/// <summary>
		/// Assigned only once all gates pass, so CancelUpload reaches nothing while only the checks
		/// have run.
		/// </summary>
		private static Uploader _currentUploader;
		private static UploadParameters _uploadArgs;

		/// <summary>
		/// Set true just before the upload begins; both the inner finally and the outer catch reset
		/// it to false.
		/// </summary>
		public static bool IsUploading;

		/// <summary>
		/// Raised once per upload after progress is reset to zero, before the file length is read.
		/// </summary>
		public static event Action OnUploading;

		/// <summary>
		/// Each gate below calls actionOnFail and returns before any progress is shown. Checks run
		/// in this order: banned state, general connection, lost connection, banned account,
		/// restricted uploader, storage login, then the uploader's own connection.
		/// </summary>
		public static async Task Upload(this Uploader uploader, UploadParameters args, Action<UploadSuccessResult> actionOnSuccess = null, Action actionOnFail = null)
		{
			try
			{
				if (uploader == null) throw new ArgumentNullException(nameof(uploader));
				if (args == null) throw new ArgumentNullException(nameof(args));

				_uploadArgs = args;

				// Started before the gates, so the reported duration also includes the checks and,
				// for non-Garsatra uploaders, the post-upload actions and success callback.
				var watch = Stopwatch.StartNew();
				if (Settings.Default.SgsState == SgsState.Banned)
				{
					AlertManager.ShowCommercialAlert();
					actionOnFail?.Invoke();
					return;
				}

				if (!await LicenseManager.CheckConnection())
				{
					NotificationManager.ShowSimpleText(Strings.Settings_NoConnectionText, Strings.Settings_NoConnectionTitle);
					actionOnFail?.Invoke();
					return;
				}

				// Re-runs the licence check when the connection had been lost, but the upload goes
				// on either way.
				if (LicenseManager.ConnectionLost)
					await LicenseManager.StartCheck(true);

				if (LicenseManager.BannedAccount)
				{
					await LicenseManager.StartCheck(true);
					actionOnFail?.Invoke();
					return;
				}

				// With HideServices set, a restricted uploader sends the user to log in; otherwise
				// a free-plan dialog offers to make Garsatra the default.
				if (uploader.IsRestricted)
				{
					if (LicenseManager.HideServices)
					{
						NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
						AccountControlStore.SelectedService = args.ServiceStorage;
						actionOnFail?.Invoke();
						return;
					}

					AlertManager.CreateAlert(Strings.UserCheck_FreeplanLimits, new[] { Strings.UserCheck_FreeplanLimitsText }).WithAcceptButton(Strings.UserCheck_SetGarsatraAsDefault, SetGarsatraAsDefault).ShowDialog();
					// The licence check runs after the dialog call, whichever button was chosen,
					// and the upload still ends as failed.
					await LicenseManager.StartCheck(false);

				    actionOnFail?.Invoke();
					return;
				}

				if (!args.ServiceStorage.IsAbleToUpload)
				{
					NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
					AccountControlStore.SelectedService = args.ServiceStorage;
					actionOnFail?.Invoke();
					return;
				}

				if (!await uploader.CheckConnection(args.ServiceStorage))
				{
					NotificationManager.ShowSimpleText(Strings.Notify_CheckAuthData);
					AccountControlStore.SelectedService = args.ServiceStorage;
					actionOnFail?.Invoke();
					return;
				}

				try
				{
					// Set before the upload starts so that CancelUpload can reach this uploader
					// while UploadFile is running.
					_currentUploader = uploader;

					ProgressBarManager.SetProgress(args.UploadProgressKey, 0);

					IsUploading = true;
					OnUploading?.Invoke();

					// FileInfo.Length throws if the file is missing, which the outer catch reports
					// as a failed upload.
					var fileLength = new FileInfo(args.FilePath).Length;

					UploadResult result;

					// The cast assumes Garsatra uploads always come with GarsatraUploadParameters;
					// any other args type throws InvalidCastException, caught below.
					if (uploader is GarsatraUploader)
					{
						((GarsatraUploadParameters)args).OnFileCreatedFunc = ProccesActionAfterUpload;
						result = await uploader.UploadFile(args);
					}
					else
					{
						result = await uploader.UploadFile(args);
					}

					// A cancel ends the call without either callback; the finally block still
					// hides progress and clears IsUploading.
					if (result is UploadCanceledResult)
					{
						NotificationManager.ShowSimpleText(Strings.Notify_FileUploadCancel);
						return;
					}

					var successResult = result as UploadSuccessResult;
					if (successResult == null)
					{
						// A supplied actionOnFail takes over all failure reporting. Without one, a
						// fail result shows its Description with Code as the title, or the generic
						// text when Description is empty. A result of any other type shows
						// nothing.
						if (actionOnFail == null)
						{
							var r = result as UploadFailResult;
							if (r == null)
								return;

							if (string.IsNullOrEmpty(r.Description))
								NotificationManager.ShowSimpleText(Strings.Notify_FileUploadFail);
							else
								NotificationManager.ShowSimpleText(r.Description, r.Code.ToString());
						}
						else
						{
							actionOnFail();
						}
					}
					else
					{
						// For Garsatra the post-upload actions already ran through
						// OnFileCreatedFunc, so running them here would repeat them.
						if (!(uploader is GarsatraUploader)) // Garsatra uploader processing in OnFileCreatedFunc action
							await ProccesActionAfterUpload(successResult.Url, successResult.UrlShare);

						// Runs only after the post-upload actions are done for non-Garsatra
						// uploaders.
						actionOnSuccess?.Invoke(successResult);

						watch.Stop();
						var data = new Dictionary<string, object>
						{
							{ "storage", args.ServiceStorage.Name },
							{ "duration", watch.ElapsedMilliseconds },
							{ "file_size", fileLength }
						};

						if (uploader is GarsatraUploader)
						{
							data.Add("multipart", ((GarsatraUploadParameters)args).IsMultipart);
						}

						// Sent only on success, with storage name, elapsed milliseconds and size
						// in bytes, plus the multipart flag for Garsatra.
						await DataHubRequest.Send("file_uploaded", data);
					}
				}
				finally
				{
					ProgressBarManager.HideProgress(args.UploadProgressKey);
					IsUploading = false;
				}
			}
			catch (Exception ex)
			{
				// Exceptions from the gates, the upload, the post-upload actions and either
				// callback all end up here, so actionOnFail runs before the log entry and the
				// message are written.
				actionOnFail?.Invoke();

				LogManager.WriteExceptionToLog(ex);
				NotificationManager.ShowSimpleText($"{Strings.Notify_FileUploadFail}.\r\n{ex.Message}");


				IsUploading = false;
			}
		}

		/// <summary>
		/// The outer catch here mostly sees path validation errors. These are logged only, so
		/// neither actionOnFail nor a notification follows.
		/// </summary>
		public static async Task Upload(this Uploader uploader, string filePath, ServiceStorage service, Action<UploadSuccessResult> actionOnSuccess = null, Action actionOnFail = null)
		{
			try
			{
				if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException(nameof(filePath));
				if (!File.Exists(filePath)) throw new FileNotFoundException("invalid file path", filePath);

				// Garsatra storage needs GarsatraUploadParameters because the core Upload casts to
				// that type.
				var args = service is GarsatraStorage ? new GarsatraUploadParameters(filePath) : new UploadParameters(filePath,service);
				_uploadArgs = args;

				await Upload(uploader, args, actionOnSuccess, actionOnFail);
			}
			catch (Exception ex)
			{
				LogManager.WriteExceptionToLog(ex);
			}
		}

		/// <summary>
		/// Picks the uploader that belongs to the given storage, with no callbacks.
		/// </summary>
		private static async Task Upload(string filePath, ServiceStorage serviceName)
		{
			await Upload(GetUploader(serviceName), filePath, serviceName);
		}

		/// <summary>
		/// Automatically uploads image/video using current default service
		/// </summary>
		/// <param name="filePath">File to upload</param>
		internal static async Task Upload(string filePath)
		{
			await Upload(filePath, ServiceStorageHelper.GetDefaultService());
		}

		/// <summary>
		/// Uploads image/video to the Garsatra uploader and shares the URL with specified special target
		/// </summary>
		/// <param name="uploader">Garsatra uploader</param>
		/// <param name="filePath">File to upload</param>
		/// <param name="target">Sharing target</param>
		internal static async Task UploadToGarsatra(this GarsatraUploader uploader, string filePath, SpecialShareTarget target)
		{
			var args = new GarsatraUploadParameters(filePath);

			// Only a success triggers sharing; a failure gets the default notification because no
			// actionOnFail is passed.
			await Upload(uploader, args, result => ShareGarsatraUrl(result, target));
		}

		/// <summary>
		/// Uploads image/video to the Garsatra uploader into the specified folder
		/// </summary>
		/// <param name="uploader">Garsatra uploader</param>
		/// <param name="filePath">File to upload</param>
		/// <param name="folderId">folderId</param>
		internal static async Task UploadToGarsatra(this GarsatraUploader uploader, string filePath, string folderId)
		{
			var args = new GarsatraUploadParameters(filePath, folderId);

			// No callbacks are passed, so failures get the default notifications.
			await Upload(uploader, args);
		}

		public static void CancelUpload()
		{
			// Does nothing if no upload has started, since _currentUploader is set only inside Upload.
			_currentUploader?.CancelUploadFile(_uploadArgs);
		}

		/// <summary>
		/// Processes the user action marked in settings
		/// </summary>
		/// <param name="url"></param>
		/// <param name="urlShare"></param>
		/// <returns></returns>
		private static async Task ProccesActionAfterUpload(string url, string urlShare)
		{
			// The shortened link replaces urlShare for every later step: clipboard, browser and
			// notification.
			if (!string.IsNullOrEmpty(urlShare) && Settings.Default.IsShortLinks && Settings.Default.CanShortLink)
			{
				urlShare = await ShortLinkManager.ShortenURL(urlShare);
			}

			// The clipboard action runs before the browser and the notification, and its message
			// becomes the notification body, which may be null.
			var messageBody = ProcessUserActionAfterUpload(urlShare, _uploadArgs.FilePath);

			if (Settings.Default.IsOpenInBrowser)
			{
				try
				{
					// Opens the share link, or the direct URL when the share link is empty; a
					// failure to start is only logged.
					Process.Start(new ProcessStartInfo(string.IsNullOrEmpty(urlShare) ? url : urlShare) { UseShellExecute = true });
				}
				catch (Exception ex)
				{
					LogManager.WriteExceptionToLog(ex);
				}
			}

			// The branches differ only in whether the notification carries the link with a 3000
			// timeout. The sound plays only when success notifications are hidden.
			if (!string.IsNullOrEmpty(urlShare))
			{
				if (!Settings.Default.IsHideSuccessNotifications)
				{
					NotificationManager.ShowUploadResult(Strings.Notify_FileUploadSuccess, messageBody, 3000, urlShare);
				}
				else if (Settings.Default.SoundNotificationAfterUpload)
				{
					SystemSounds.Asterisk.Play();
				}
			}
			else
			{
				if (!Settings.Default.IsHideSuccessNotifications)
				{
					NotificationManager.ShowSimpleText(Strings.Notify_FileUploadSuccess, messageBody);
				}
				else if (Settings.Default.SoundNotificationAfterUpload)
				{
					SystemSounds.Asterisk.Play();
				}
			}


			// Stays null unless the AI check runs and doesn't find the text safe; it is stored with
			// the upload history item.
			string aiExplanation = null;
			if (Settings.Default.AskAI)
			{
				// The file is reopened from disk through _uploadArgs, and the same stream goes to
				// the type check, the image check and OCR.
				using (var fileStream = File.OpenRead(_uploadArgs.FilePath))
				{
					if (FileTypeValidator.IsTypeRecognizable(fileStream) && fileStream.IsImage())
					{
						var text = await OCRHelper.ExtractText(fileStream);
						if (!string.IsNullOrWhiteSpace(text))
						{
							var (isSafe, explanation) = await ContentSafetyChecker.CheckTextSafetyAsync(text);

							// An explanation is shown and kept only when the text was found not
							// safe.
							if (!isSafe)
							{
								aiExplanation = explanation;
								NotificationManager.ShowSimpleText(explanation, "ChatGPT", 3000, () => WindowsManager.ShowLatestUploadsWindow());
							}

							// Sent whenever non-blank text was checked, whatever the verdict.
							await DataHubRequest.Send("checked_with_chatGPT");
						}
					}
				}
			}

			// No history item is recorded when the direct URL is empty, even if a share link
			// exists.
			if (!string.IsNullOrEmpty(url))
			{
				UploadItemHelper.AddItemToCollection(_uploadArgs.FilePath, url, _uploadArgs.ServiceStorage.Name, aiExplanation);
			}
		}

		/// <summary>
		/// Returns the message for the success notification. A failed copy, or an empty share link,
		/// falls through to null. A setting value outside the listed cases throws, which for
		/// non-Garsatra uploads reaches the outer catch in Upload.
		/// </summary>
		private static string ProcessUserActionAfterUpload(string urlShare, string filePath)
		{
			switch (Settings.Default.ActionAfterUpload)
			{
				case ActionAfterUpload.CopyUrlPage:
				case ActionAfterUpload.CopyUrlImage:
					if (!string.IsNullOrEmpty(urlShare) && ClipboardHelper.SetText(urlShare))
						return Strings.Notify_LinkCopied;
                    break;

				case ActionAfterUpload.CopyImage:
					if (ClipboardHelper.SetImage(filePath))
						return Strings.Notify_ImageCopiedToTheClipboard;
                    break;

				case ActionAfterUpload.Idle:
					return null;
			
				default:
					throw new ArgumentOutOfRangeException(nameof(Settings.Default.ActionAfterUpload));
			}

			return null;
		}

		/// <summary>
		/// Used as the accept action of the free-plan alert, so Garsatra becomes the default
		/// service only when the user accepts.
		/// </summary>
		private static void SetGarsatraAsDefault()
		{
			Settings.Default.DefaultService = ServiceStorageHelper.GetGarsatraService().Id;
		}

		public static Uploader GetUploader(ServiceStorage serviceStorage)
		{
			return serviceStorage.ServiceUploader;
		}

		public static Uploader GetDefaultUploader()
		{
			return ServiceStorageHelper.GetDefaultService().ServiceUploader;
		}

		/// <summary>
		/// With HideServices, a restricted service doesn't count. For example, a Garsatra storage
		/// that can upload but is restricted returns true when HideServices is off; when it is on,
		/// the result depends on the configured collection. A null collection counts as having no
		/// services.
		/// </summary>
		public static bool IsAnyUploadable()
		{
			var garsatra = ServiceStorageHelper.GetGarsatraService();

			if (LicenseManager.HideServices)
			{
				if (garsatra.IsAbleToUpload && !garsatra.IsRestricted)
					return true;

				return Settings.Default.ServicesCollection != null
					&& Settings.Default.ServicesCollection.Any(serviceStorage => serviceStorage.IsAbleToUpload && !serviceStorage.IsRestricted);
			}
			else
			{
				if (garsatra.IsAbleToUpload)
					return true;

				return Settings.Default.ServicesCollection != null
					&& Settings.Default.ServicesCollection.Any(serviceStorage => serviceStorage.IsAbleToUpload);
			}
		}

		/// <summary>
		/// Appends the encoded direct URL, not the share URL, to the target's prefix; an empty
		/// prefix means nothing is opened.
		/// </summary>
		private static void ShareGarsatraUrl(UploadSuccessResult result, SpecialShareTarget target)
		{
			var shareLink = SpecialShareTargetHelper.GetShareUrl(target);
			if (string.IsNullOrEmpty(shareLink)) return;

			try
			{
				Process.Start(new ProcessStartInfo($"{shareLink}{UrlHelper.Encode(result.Url)}") { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				LogManager.WriteExceptionToLog(ex);
			}
		}
	}
}
