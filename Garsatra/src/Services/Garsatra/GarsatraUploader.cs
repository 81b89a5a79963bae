using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Garsatra.Commands;
using Garsatra.Entities.Settings;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Services.Core;
using Garsatra.Services.Core.Transport;
using Garsatra.Services.Garsatra.API.File.MultipartUpload;
using Garsatra.Services.Garsatra.Transport.MultipartUpload;

namespace Garsatra.Services.Garsatra
{
	public sealed class GarsatraUploader : Uploader
	{
		public static readonly GarsatraUploader Instance = new GarsatraUploader();

		GarsatraUploader() { }

		public override string ServiceName
		{
			get { return "Garsatra"; }
		}
		protected override ApplicationSettingsBase GetServiceSettings
		{
			get { return Properties.Garsatra.Default; }
		}
		public override bool IsAbleToUpload
		{
			get
			{
				return !string.IsNullOrEmpty(Properties.Garsatra.Default.Token);
			}
		}
		public override bool IsRestricted
		{
			get
			{
				return !LicenseManager.StorageGarsatra;
			}
		}
		public override Task<bool> CheckConnection()
		{
			return Task.FromResult(IsAbleToUpload);
		}
		public override async Task<UploadResult> UploadFile(UploadParameters args)
		{
			if (!IsAbleToUpload)
				return new UploadFailResult();

			// License checking
			if (LicenseManager.IsLimitsEnabled && !LicenseManager.TemporaryDisabled)
			{
				var fileInfo = new FileInfo(args.FilePath);

				// Size limit
				if (fileInfo.Length > LicenseManager.MaxFileSize)
				{
					var showAlert = new ShowAlertCommand(LanguageManager.Instance.UserCheck_LargeFile,
						LanguageManager.Instance.UserCheck_LargeFileText,
						LanguageManager.Instance.UserCheck_UpgradeButton, UpgradeAction, false);
					showAlert.Execute();
					await LicenseManager.StartCheck();
					return new UploadFailResult();
				}

				// Allowed extension
				var currentExtension = StringHelper.GetSimpleExtension(fileInfo.Extension.ToLower());
				if (!LicenseManager.AllowedExtensions.Contains(currentExtension) && LicenseManager.AllowedExtensions != "All")
				{
					var showAlert = new ShowAlertCommand(LanguageManager.Instance.UserCheck_WrongExtension,
						LanguageManager.Instance.UserCheck_WrongExtensionText,
						LanguageManager.Instance.UserCheck_UpgradeButton, UpgradeAction, false);
					showAlert.Execute();
					await LicenseManager.StartCheck();
					return new UploadFailResult();
				}

				// Monthly upload
				if (LicenseManager.UploadsThisPeriod >= LicenseManager.MonthlyUpload)
				{
					var showAlert = new ShowAlertCommand(LanguageManager.Instance.UserCheck_LimitFiles,
						LanguageManager.Instance.UserCheck_LimitFilesText,
						LanguageManager.Instance.UserCheck_UpgradeButton, UpgradeAction, false);
					showAlert.Execute();
					await LicenseManager.StartCheck();
					return new UploadFailResult();
				}

				// Total space
				var flag = 0;
				try
				{
					checked
					{
						if (LicenseManager.CurrentStorageVolume + fileInfo.Length > LicenseManager.MaxStorageVolume)
						{
							var showAlert = new ShowAlertCommand(LanguageManager.Instance.UserCheck_NoStorageSpace,
								LanguageManager.Instance.UserCheck_NoStorageSpaceText,
								LanguageManager.Instance.UserCheck_UpgradeButton, UpgradeAction, false);
							showAlert.Execute();
							await LicenseManager.StartCheck();
							return new UploadFailResult();
						}
					}
				}
				catch (OverflowException) // OverFlow exception check  LicenseManager.CurrentStorageVolume + fileInfo.Length (Long Max_VALUE)
				{
					flag = 1;
				}
				if (flag == 1 && LicenseManager.CurrentStorageVolume == LicenseManager.MaxStorageVolume)
				{
					NotificationManager.ShowSimpleText(LanguageManager.Instance.UserCheck_NoStorageSpace);
					await LicenseManager.StartCheck();
					return new UploadFailResult();
				}
			}

			var multipartUpload = new MultipartUploadFacade(args);
			try
			{
				var folderId = (args as GarsatraUploadParameters)?.FolderId;
				var response = await multipartUpload.Upload(args.FilePath, folderId);

				// Upload result
				if (response is CancelResponse)
				{
					return new UploadCanceledResult();
				}
				if (response is ConfirmResponse)
				{
					var file = (ConfirmResponse) response;
					var fileId = file.FileId;

					// Create file preview
					CreateFilePreviewAsync(args.FilePath, fileId);

					// Actions
					var linkPage = new Uri(GarsatraConstants.BaseDomain + "/file/" + fileId);
					switch (GetGarsatraLinkType())
					{
						case GarsatraLinkType.UrlPage:
							{
								return new UploadSuccessResult(linkPage.AbsoluteUri);
							}
						case GarsatraLinkType.UrlDirect:
							{
								var linkDirect = new Uri(GarsatraConstants.BaseDomain + "/direct/" + fileId);
								return new UploadSuccessResult(linkPage.AbsoluteUri, linkDirect.AbsoluteUri);
							}
						default:
						{
							throw new ArgumentOutOfRangeException("linkType", GetGarsatraLinkType(), "");
						}
					}
				}

				NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FileUploadFail);
				return new UploadFailResult(((ErrorResponse) response).Code);
			}
			catch (Exception exc)
			{
				LogManager.WriteExceptionToLog(exc);
				NotificationManager.ShowSimpleText(exc.Message);
			}
			return new UploadFailResult();
		}

		static GarsatraLinkType GetGarsatraLinkType()
		{
			switch (Properties.Settings.Default.ActionAfterUpload)
			{
				case ActionAfterUpload.Idle:
				case ActionAfterUpload.CopyUrlPage:
				case ActionAfterUpload.CopyImage:
					return GarsatraLinkType.UrlPage;
				case ActionAfterUpload.CopyUrlImage:
					return GarsatraLinkType.UrlDirect;
				default:
					throw new ArgumentOutOfRangeException("ActionAfterUpload", Properties.Settings.Default.ActionAfterUpload, string.Empty);
			}
		}

		static void UpgradeAction()
		{
			Process.Start(GarsatraConstants.BaseDomain + "/pay");
		}

		public override void CancelUploadFile(UploadParameters args)
		{
			args.CancelTokenSource.Cancel();
		}

		public static async void Logout()
		{
			Properties.Garsatra.Default.Token = null;
			Properties.Garsatra.Default.UserName = null;
			Properties.Garsatra.Default.Email = null;
			await LicenseManager.StartCheck();
		}
		void CreateFilePreviewAsync(string filePath, string fileId)
		{
			Task.Run(async () =>
			{
				try
				{
					var image = MediaHelper.GetPreview(filePath);
					var bytes = MediaHelper.ImageToByteArray(image);
					if (image == null)
						return;
					using (var ms = new MemoryStream(bytes))
					{
						var srcImage = new System.Drawing.Bitmap(ms);
						System.Drawing.Size size;

						if (srcImage.Width <= srcImage.Height)
						{
							if (srcImage.Width <= 400)
								size = new System.Drawing.Size(srcImage.Width, srcImage.Height);
							else
							{
								var k = 400.0 / srcImage.Width;
								size = new System.Drawing.Size(400, (int)(srcImage.Height * k));
							}
						}
						else
						{
							if (srcImage.Height <= 400)
								size = new System.Drawing.Size(srcImage.Width, srcImage.Height);
							else
							{
								var k = 400.0 / srcImage.Height;
								size = new System.Drawing.Size((int)(srcImage.Width * k), 400);
							}
						}

						using (var resizedImage = new System.Drawing.Bitmap(srcImage, size))
						{
							using (var stream = new MemoryStream())
							{
								resizedImage.Save(stream, System.Drawing.Imaging.ImageFormat.Png);

								await FileAddPreviewRequest.Send(new AddFileRequestParams
								{
									FileID = fileId,
									PreviewBuffer = stream.ToArray(),
									Width = resizedImage.Width,
									Height = resizedImage.Height,
									Mime = "image/png",
									Name = "preview",
									Filename = "preview.png"
								});
							}
						}
					}
				}
				catch (Exception exc)
				{
					LogManager.WriteMessageToLog(GetType().Name, nameof(CreateFilePreviewAsync), exc.Message);
				}
			});
		}
	}
}
