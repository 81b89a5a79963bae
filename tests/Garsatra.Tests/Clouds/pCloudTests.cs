using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.pCloud;
using Xunit;

namespace Garsatra.Tests.Clouds
{
	/// <summary>
	/// pCloudUploader against a loopback server answering as pCloud's API does.
	/// </summary>
	public class pCloudTests : IDisposable
	{
		readonly HttpListener _listener = new HttpListener();
		readonly pCloudStorage _storage = new pCloudStorage { Token = CryptoHelper.Encrypt("tok"), SelectedFolderId = 5 };

		HttpListenerRequest _upload;
		byte[] _uploaded;

		public pCloudTests()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			_storage.Host = $"127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
			probe.Stop();

			_listener.Prefixes.Add($"http://{_storage.Host}/");
			_listener.Start();
			Task.Run(Serve);
			pCloudUploader.ApiScheme = "http";
		}

		public void Dispose()
		{
			pCloudUploader.ApiScheme = "https";
			_listener.Close();
		}

		async Task Serve()
		{
			while (_listener.IsListening)
			{
				var context = await _listener.GetContextAsync();
				var query = context.Request.QueryString;
				string answer;
				if (query["auth"] != "tok")
					answer = "{\"result\":1000,\"error\":\"Log in required.\"}";
				else if (context.Request.Url.AbsolutePath == "/uploadfile")
				{
					_upload = context.Request;
					using var body = new MemoryStream();
					await context.Request.InputStream.CopyToAsync(body);
					_uploaded = body.ToArray();
					answer = $"{{\"result\":0,\"metadata\":[{{\"fileid\":77,\"name\":\"{query["name"]}\"}}]}}";
				}
				else if (context.Request.Url.AbsolutePath == "/getfilepublink" && query["fileid"] == "77")
					answer = "{\"result\":0,\"link\":\"https://u.pcloud.link/publink/show?code=XZ77\"}";
				else if (context.Request.Url.AbsolutePath == "/listfolder" && query["nofiles"] == "1")
					answer = $"{{\"result\":0,\"metadata\":{{\"folderid\":{query["folderid"]},\"name\":\"Shots\",\"parentfolderid\":0,\"contents\":[" +
						"{\"folderid\":6,\"name\":\"2024\",\"parentfolderid\":5},{\"folderid\":8,\"name\":\"Work\",\"parentfolderid\":5}]}}";
				else
					answer = "{\"result\":2000,\"error\":\"Invalid method.\"}";

				var bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentType = "application/json";
				await context.Response.OutputStream.WriteAsync(bytes);
				context.Response.Close();
			}
		}

		[Fact]
		public async Task AFileGoesIntoTheSelectedFolderAndComesBackWithItsPublicLink()
		{
			_storage.IsPublicLinks = true;
			var path = Path.Combine(Path.GetTempPath(), $"pcloud-{Guid.NewGuid():N}.png");
			var data = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
			File.WriteAllBytes(path, data);
			try
			{
				var result = await pCloudUploader.Instance.UploadFile(new UploadParameters(path, _storage));

				Assert.Equal("https://u.pcloud.link/publink/show?code=XZ77", Assert.IsType<UploadSuccessResult>(result).Url);
				Assert.Equal("PUT", _upload.HttpMethod);
				Assert.Equal("5", _upload.QueryString["folderid"]);
				Assert.Equal(Path.GetFileName(path), _upload.QueryString["name"]);
				Assert.Equal("1", _upload.QueryString["renameifexists"]);
				Assert.Equal(data, _uploaded);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public async Task AnErrorAnswerWithoutTheUploadedFileIsAFailure()
		{
			_storage.Token = CryptoHelper.Encrypt("expired");
			var path = Path.Combine(Path.GetTempPath(), $"pcloud-{Guid.NewGuid():N}.png");
			File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
			try
			{
				Assert.IsType<UploadFailResult>(await pCloudUploader.Instance.UploadFile(new UploadParameters(path, _storage)));
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public async Task AnUploadCancelledWhileTheServerIsSilentIsReportedAsCancelled()
		{
			var silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			_storage.Host = $"127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}";
			var path = Path.Combine(Path.GetTempPath(), $"pcloud-{Guid.NewGuid():N}.png");
			File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
			try
			{
				var args = new UploadParameters(path, _storage);
				args.CancelTokenSource.CancelAfter(500);

				Assert.IsType<UploadCanceledResult>(await pCloudUploader.Instance.UploadFile(args));
			}
			finally
			{
				silent.Stop();
				File.Delete(path);
			}
		}

		[Fact]
		public async Task ListingAFolderFillsItsSubfoldersNameAndParent()
		{
			await pCloudUploader.Instance.ListFoldersAndFill(_storage);

			Assert.Equal("Shots", _storage.Path);
			Assert.Equal(0, _storage.RootFolderId);
			Assert.Equal(new[] { "2024", "Work" }, _storage.Folders.Select(folder => folder.name));
			Assert.All(_storage.Folders, folder => Assert.Equal(5, folder.parentfolderid));
		}
	}
}
