using System.IO;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.SFTP;
using Xunit;

namespace Garsatra.Tests.Targets
{
	/// <summary>
	/// Uploads to the FTP, FTPS and SFTP servers that servers/start-servers.sh starts on loopback (CI runs it
	/// before the tests); they write into /tmp/garsatra-targets.
	/// </summary>
	public class FileServerUploadTests
	{
		private const string ServerFolder = "/tmp/garsatra-targets";

		internal static string NewFile()
		{
			var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + " shot.png");
			File.WriteAllBytes(path, new byte[] { 137, 80, 78, 71, 1, 2, 3 });
			return path;
		}

		private static FtpStorage Ftp(FtpStorage storage, string port, string password)
		{
			storage.Host = "127.0.0.1";
			storage.Port = port;
			storage.Login = "garsatra";
			storage.Password = CryptoHelper.Encrypt(password);
			return storage;
		}

		private static async Task AssertUploaded(ServiceStorage storage, string folder, string linkBase)
		{
			var file = NewFile();
			var name = UploaderHelper.PrepareFileName(Path.GetFileName(file));

			var result = await storage.ServiceUploader.UploadFile(new UploadParameters(file, storage));

			Assert.Equal(linkBase + "/" + name, Assert.IsType<UploadSuccessResult>(result).Url);
			Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(ServerFolder, folder, name)));
		}

		[Fact]
		public async Task FtpUploadsIntoTheFolderAndLinksThroughTheHost()
		{
			var storage = Ftp(new FtpStorage(), "2121", "garsatra-ftp");

			Assert.True(await storage.ServiceUploader.CheckConnection(storage));
			await AssertUploaded(storage, "ftp", "ftp://127.0.0.1");
		}

		[Fact]
		public async Task FtpsUploadsOverTlsAndLinksThroughTheTypedWebAddress()
		{
			var storage = Ftp(new FtpsStorage(), "2990", "garsatra-ftp");
			storage.WebUrlPath = "https://files.example/shots";

			await AssertUploaded(storage, "ftp", "https://files.example/shots");
		}

		[Fact]
		public async Task AWrongFtpPasswordIsRefused()
		{
			var storage = Ftp(new FtpStorage(), "2121", "wrong");

			Assert.False(await storage.ServiceUploader.CheckConnection(storage));
			Assert.IsType<UploadFailResult>(await storage.ServiceUploader.UploadFile(new UploadParameters(NewFile(), storage)));
		}

		[Fact]
		public async Task SftpUploadsWithTheKeyIntoThePath()
		{
			var storage = new SFtpStorage
			{
				Host = "127.0.0.1",
				Port = "2222",
				Login = "garsatra-sftp",
				RsaKeyPath = Path.Combine(ServerFolder, "ssh", "id_rsa"),
				Path = Path.Combine(ServerFolder, "sftp")
			};

			Assert.True(storage.IsAbleToUpload);
			Assert.Equal(SFTPKeyResponses.Accepted, SFTPUploader.CheckKeyFile(storage.RsaKeyPath, null));
			Assert.Equal(SFTPKeyResponses.WrongPath, SFTPUploader.CheckKeyFile(storage.RsaKeyPath + ".missing", null));
			await AssertUploaded(storage, "sftp", "sftp://127.0.0.1" + storage.Path);
		}
	}
}
