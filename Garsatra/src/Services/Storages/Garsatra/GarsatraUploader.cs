using System;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Storages;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Core.Transport;
using Garsatra.Services.Storages.Garsatra.API.File.MultipartUpload;
using Garsatra.Services.Storages.Garsatra.Transport.MultipartUpload;

namespace Garsatra.Services.Storages.Garsatra
{
	/// <summary>
	/// Uploads to the Garsatra cloud in parts. The links are known as soon as the server has
	/// created the file, so UploadManager's after-upload actions (OnFileCreatedFunc) run then.
	/// </summary>
	public sealed class GarsatraUploader : Uploader
	{
		public static readonly GarsatraUploader Instance = new GarsatraUploader();

		GarsatraUploader() { }

		public override bool IsRestricted
		{
			get
			{
				return !LicenseManager.StorageGarsatra;
			}
		}

		public override Task<bool> CheckConnection(ServiceStorage service)
		{
			return Task.FromResult(service.IsAbleToUpload);
		}

		public override async Task<UploadResult> UploadFile(UploadParameters args)
		{
			if (!args.ServiceStorage.IsAbleToUpload)
				return new UploadFailResult();

			var garsatraArgs = (GarsatraUploadParameters)args;
			garsatraArgs.IsMultipart = true;
			garsatraArgs.ProcOnUploadActionsBeforeUpload = garsatraArgs.OnFileCreatedFunc != null;
			garsatraArgs.ProcessLinkFunc = (fileId, filePath) => OnFileCreated(garsatraArgs, fileId);

			var multipartUpload = new MultipartUploadFacade(args);
			try
			{
				var response = await multipartUpload.Upload(args.FilePath, garsatraArgs.FolderId);

				// Upload result
				if (response is CancelResponse)
				{
					return new UploadCanceledResult();
				}
				if (response is ConfirmResponse file && file.Result)
				{
					// Without a common id from the server the actions could not run before.
					if (!garsatraArgs.ProcOnUploadActionsBeforeUpload && garsatraArgs.OnFileCreatedFunc != null)
						await OnFileCreated(garsatraArgs, file.FileId);

					return new UploadSuccessResult(GetPageLink(file.FileId));
				}

				var error = response as ErrorResponse;
				return error == null ? new UploadFailResult() : new UploadFailResult(error.Code, error.Description);
			}
			catch (Exception exc)
			{
				LogManager.WriteExceptionToLog(exc);
			}
			return new UploadFailResult();
		}

		static string GetPageLink(string fileId)
		{
			return new Uri(GarsatraConstants.BaseDomain + "/file/" + fileId).AbsoluteUri;
		}

		/// <summary>
		/// Runs the after-upload actions; the link they share is the direct one for CopyUrlImage,
		/// the page otherwise.
		/// </summary>
		static Task OnFileCreated(GarsatraUploadParameters args, string fileId)
		{
			var linkPage = GetPageLink(fileId);
			switch (Settings.Default.ActionAfterUpload)
			{
				case ActionAfterUpload.Idle:
				case ActionAfterUpload.CopyUrlPage:
				case ActionAfterUpload.CopyImage:
					return args.OnFileCreatedFunc(linkPage, linkPage);
				case ActionAfterUpload.CopyUrlImage:
					var linkDirect = new Uri(GarsatraConstants.BaseDomain + "/direct/" + fileId);
					return args.OnFileCreatedFunc(linkPage, linkDirect.AbsoluteUri);
				default:
					throw new ArgumentOutOfRangeException("ActionAfterUpload", Settings.Default.ActionAfterUpload, string.Empty);
			}
		}

		public override void CancelUploadFile(UploadParameters args)
		{
			args.CancelTokenSource.Cancel();
		}
	}
}
