using Garsatra.Infrastructure.Storages;
using Xunit;

namespace Garsatra.Tests.UploadCore
{
	/// <summary>
	/// The uploaders build each link from the storage's BaseUrl plus the folder and file name.
	/// </summary>
	public class StorageLinkTests
	{
		[Fact]
		public void S3LinksUseTheBucketsAddressOrTheTypedOne()
		{
			var s3 = new S3Storage { SelectedBucket = "shots", Region = "eu-central-1" };
			var compatible = new S3Compatible { Host = "minio.local", Port = "9000", SelectedBucket = "shots" };

			Assert.Equal("https://shots.s3.eu-central-1.amazonaws.com", s3.BaseUrl);
			Assert.Equal("https://minio.local:9000/shots", compatible.BaseUrl);
			Assert.Equal("443", new S3Compatible().Port);

			s3.WebUrlPath = "https://cdn.example/shots";
			Assert.Equal("https://cdn.example/shots", s3.BaseUrl);
		}

		[Fact]
		public void AClonedS3CompatibleStorageKeepsItsTypeAndBucket()
		{
			var compatible = new S3Compatible { Host = "minio.local", SelectedBucket = "shots", IsPublicLinks = true };

			var clone = Assert.IsType<S3Compatible>(compatible.Clone());

			Assert.Equal(compatible.Id, clone.Id);
			Assert.Equal("shots", clone.SelectedBucket);
			Assert.True(clone.IsPublicLinks);
		}

		[Fact]
		public void AClonedFtpsStorageStaysFtps()
		{
			var clone = Assert.IsType<FtpsStorage>(new FtpsStorage { Host = "files.example" }.Clone());

			Assert.Equal("files.example", clone.Host);
		}

		[Fact]
		public void FileServerLinksCarryTheirSchemeAndFolder()
		{
			Assert.Equal("ftp://files.example/shots", new FtpStorage { Host = "files.example/", Path = "/shots/" }.BaseUrl);
			Assert.Equal("ftps://files.example/shots", new FtpsStorage { Host = "ftp://files.example", Path = "shots" }.BaseUrl);
			Assert.Equal("sftp://files.example", new SFtpStorage { Host = "files.example" }.BaseUrl);
		}
	}
}
