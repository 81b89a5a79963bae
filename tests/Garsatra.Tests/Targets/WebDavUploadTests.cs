using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Storages.Core;
using Xunit;

namespace Garsatra.Tests.Targets
{
	public class WebDavUploadTests
	{
		[Fact]
		public async Task WebDavPutsTheFileBesideTheTakenNameAndLinksToIt()
		{
			var file = FileServerUploadTests.NewFile();
			var name = UploaderHelper.PrepareFileName(Path.GetFileName(file));
			var stored = new Dictionary<string, byte[]>();
			var users = new List<string>();
			using var server = new LoopbackHttpServer(context =>
			{
				var identity = (HttpListenerBasicIdentity)context.User.Identity;
				users.Add(identity.Name + ":" + identity.Password);
				var path = context.Request.Url.AbsolutePath;
				if (context.Request.HttpMethod == "PROPFIND")
				{
					Assert.Equal("/dav/shots/", path);
					var body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><d:multistatus xmlns:d=\"DAV:\">" +
						"<d:response><d:href>/dav/shots/</d:href></d:response>" +
						$"<d:response><d:href>/dav/shots/{name}</d:href></d:response></d:multistatus>");
					context.Response.StatusCode = 207;
					context.Response.OutputStream.Write(body);
					return;
				}

				Assert.Equal("PUT", context.Request.HttpMethod);
				var content = new MemoryStream();
				context.Request.InputStream.CopyTo(content);
				stored[path] = content.ToArray();
				context.Response.StatusCode = 201;
			}, AuthenticationSchemes.Basic);
			var storage = new WebDavStorage
			{
				Host = "http://127.0.0.1/dav",
				Port = server.Port.ToString(),
				Path = "shots",
				Login = "dav-user",
				Password = CryptoHelper.Encrypt("dav-password")
			};
			var newName = Path.GetFileNameWithoutExtension(name) + "_1.png";

			var result = await storage.ServiceUploader.UploadFile(new UploadParameters(file, storage));

			Assert.Equal($"http://127.0.0.1:{server.Port}/dav/shots/{newName}", Assert.IsType<UploadSuccessResult>(result).Url);
			Assert.Equal(File.ReadAllBytes(file), stored["/dav/shots/" + newName]);
			Assert.All(users, user => Assert.Equal("dav-user:dav-password", user));
		}
	}
}
