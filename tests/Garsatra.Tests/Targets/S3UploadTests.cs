using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.DigitalOcean;
using Xunit;

namespace Garsatra.Tests.Targets
{
	/// <summary>
	/// An S3 bucket "shots" on loopback: it answers the bucket check, location and listing the uploaders
	/// ask for, keeps each PUT body (aws-chunked, decoded) and each Authorization header.
	/// </summary>
	public class S3UploadTests
	{
		private const string Ns = "xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\"";
		private readonly Dictionary<string, byte[]> _stored = new Dictionary<string, byte[]>();
		private readonly List<string> _authorizations = new List<string>();

		private LoopbackHttpServer Bucket() => new LoopbackHttpServer(context =>
		{
			var request = context.Request;
			_authorizations.Add(request.Headers["Authorization"]);
			var query = request.Url.Query;
			string xml = null;
			if (query.Contains("acl")) xml = $"<AccessControlPolicy {Ns}><Owner><ID>o</ID></Owner><AccessControlList/></AccessControlPolicy>";
			else if (query.Contains("location")) xml = $"<LocationConstraint {Ns}/>";
			else if (query.Contains("list-type=2")) xml = $"<ListBucketResult {Ns}><Name>shots</Name><IsTruncated>false</IsTruncated><Contents><Key>week/x.png</Key></Contents></ListBucketResult>";
			else if (request.HttpMethod == "PUT")
			{
				var body = new MemoryStream();
				request.InputStream.CopyTo(body);
				_stored[request.Url.AbsolutePath] = DecodeChunks(body.ToArray());
				context.Response.AddHeader("ETag", "\"e\"");
			}
			if (xml != null) context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(xml));
		});

		/// <summary>
		/// "7;chunk-signature=..\r\n" + 7 bytes + "\r\n" ... up to a chunk of size 0.
		/// </summary>
		private static byte[] DecodeChunks(byte[] body)
		{
			var data = new MemoryStream();
			var text = Encoding.Latin1.GetString(body);
			var at = 0;
			while (true)
			{
				var end = text.IndexOf("\r\n", at, StringComparison.Ordinal);
				var size = Convert.ToInt32(text.Substring(at, text.IndexOf(';', at) - at), 16);
				if (size == 0) return data.ToArray();
				data.Write(body, end + 2, size);
				at = end + 2 + size + 2;
			}
		}

		private async Task AssertUploaded(S3Storage storage, int port, string linkBase)
		{
			var file = FileServerUploadTests.NewFile();
			var name = UploaderHelper.PrepareFileName(Path.GetFileName(file));
			storage.Login = "AKIDTARGETS";
			storage.Password = CryptoHelper.Encrypt("targets-secret");
			storage.SelectedBucket = "shots";
			storage.Path = "/week/";

			var result = await storage.ServiceUploader.UploadFile(new UploadParameters(file, storage));

			Assert.Equal($"{linkBase}/week/{name}", Assert.IsType<UploadSuccessResult>(result).Url);
			Assert.Equal(File.ReadAllBytes(file), _stored[$"/shots/week/{name}"]);
			Assert.All(_authorizations, authorization => Assert.StartsWith(
				$"AWS4-HMAC-SHA256 Credential=AKIDTARGETS/{DateTime.UtcNow:yyyyMMdd}/us-east-1/s3/aws4_request, SignedHeaders=", authorization));
			Assert.Contains(_authorizations, authorization => authorization.Contains("x-amz-decoded-content-length"));
		}

		[Fact]
		public async Task S3CompatibleUploadsASignedPutToItsServer()
		{
			using var server = Bucket();
			var storage = new S3Compatible { Host = "http://127.0.0.1", Port = server.Port.ToString() };

			await AssertUploaded(storage, server.Port, $"http://127.0.0.1:{server.Port}/shots");
		}

		[Fact]
		public async Task AmazonS3UploadsASignedPutAndLinksToTheBucket()
		{
			using var server = Bucket();
			// The SDK's own endpoint setting sends the Amazon client to the loopback bucket.
			Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", $"http://127.0.0.1:{server.Port}");
			try
			{
				await AssertUploaded(new S3Storage(), server.Port, "https://shots.s3.us-east-1.amazonaws.com");
			}
			finally
			{
				Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", null);
			}
		}

		[Fact]
		public void DigitalOceanAddressesComeFromTheRegionName()
		{
			var storage = new DOStorage { Region = "Singapore 1", SelectedSpace = "shots" };

			Assert.Equal("https://sgp1.digitaloceanspaces.com", storage.BaseUrl);
			Assert.Equal("https://shots.sgp1.digitaloceanspaces.com", storage.WebUrlHint);
			Assert.Null(RegionHelper.GetRegionByName(null));
		}
	}
}
