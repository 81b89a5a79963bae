using System.IO;
using System.Threading.Tasks;
using Garsatra.Services.Storages.Core;
using Xunit;

namespace Garsatra.Tests.UploadCore
{
	/// <summary>
	/// UploadManager's rules past its file check read Settings.Default, which loads WPF types, so
	/// only the file check runs here.
	/// </summary>
	public class UploadManagerTests
	{
		[Fact]
		public async Task AMissingFileReachesNeitherTheUploaderNorTheCallbacks()
		{
			var storage = new TempFolderStorage();
			var called = false;

			await storage.ServiceUploader.Upload(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), storage, r => called = true, () => called = true);

			Assert.False(called);
			Assert.False(storage.Uploader.CheckConnectionCalled);
			Assert.Null(storage.Uploader.UploadedFile);
		}
	}
}
