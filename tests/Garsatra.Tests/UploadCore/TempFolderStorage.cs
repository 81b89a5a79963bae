using System;
using System.IO;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Storages.Core;

namespace Garsatra.Tests.UploadCore
{
	/// <summary>
	/// Test-only uploader: copies the file into the storage's temp folder and links to the copy.
	/// </summary>
	public class TempFolderUploader : Uploader
	{
		public bool CheckConnectionCalled { get; private set; }
		public string UploadedFile { get; private set; }

		public override bool IsRestricted => false;

		public override Task<bool> CheckConnection(ServiceStorage service)
		{
			CheckConnectionCalled = true;
			return Task.FromResult(true);
		}

		public override Task<UploadResult> UploadFile(UploadParameters args)
		{
			UploadedFile = Path.Combine(Directory.CreateDirectory(args.ServiceStorage.Path).FullName, args.FileName);
			File.Copy(args.FilePath, UploadedFile, true);
			return Task.FromResult<UploadResult>(new UploadSuccessResult(new Uri(UploadedFile).AbsoluteUri));
		}

		public override void CancelUploadFile(UploadParameters args)
		{
			args.CancelTokenSource.Cancel();
		}
	}

	public class TempFolderStorage : ServiceStorage
	{
		public TempFolderStorage()
		{
			Id = Guid.NewGuid();
			Login = "tester";
			Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "garsatra-uploads-" + Id.ToString("N"));
		}

		public TempFolderUploader Uploader { get; } = new TempFolderUploader();

		public override string Name => "Temp folder";
		public override Uploader ServiceUploader => Uploader;
		public override bool IsAbleToUpload => !string.IsNullOrEmpty(Login);
		public override bool IsRestricted => false;
	}
}
