using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using GarsatraCloud;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Garsatra;
using Garsatra.Services.Storages.Garsatra.API.Folder;
using Garsatra.Services.Storages.Garsatra.API.Login;
using Xunit;

namespace Garsatra.Tests.Cloud
{
	/// <summary>
	/// The Garsatra cloud code against its stand-in (stubs/GarsatraCloud) on loopback. One at a time:
	/// the cloud's address (LaunchConfig) and the token are process-wide.
	/// </summary>
	[Collection(Managers.GarsatraApiCollection.Name)]
	public class CloudTests : IDisposable
	{
		const string Mail = "ann@example.com";
		const string Password = "s3cret";

		readonly CloudServer _cloud = new CloudServer();

		public CloudTests()
		{
			_cloud.AddAccount(Mail, Password, "Ann");
			Managers.ApiServer.PointLaunchConfigAt(_cloud.Address);
		}

		public void Dispose()
		{
			Properties.Garsatra.Default.Reload();
			_cloud.Dispose();
		}

		/// <summary>
		/// Signs in as the app and the browser do: the app asks for a state, the user types the password on
		/// the cloud's page, and the app trades the code sent back to its link scheme for a token.
		/// </summary>
		async Task<LoginResponse> LogIn(string password)
		{
			var state = (await GenerateStateRequest.Send()).State;
			var redirect = await TypePassword(state, password);
			var code = redirect == null ? null : HttpUtility.ParseQueryString(redirect.Query)["code"];

			var response = await BaseLoginRequest.Send(state, code);
			Properties.Garsatra.Default.Token = CryptoHelper.Encrypt(response.Token);
			return response;
		}

		/// <summary>The cloud's page: the link it sends back to the app's scheme, or null on a refusal.</summary>
		async Task<Uri> TypePassword(string state, string password)
		{
			using var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
			var page = await browser.PostAsync(_cloud.Address + "/login", new FormUrlEncodedContent(new Dictionary<string, string>
			{
				{ "state", state }, { "mail", Mail }, { "pass", password }
			}));
			return page.Headers.Location;
		}

		[Fact]
		public async Task AFileGoesUpInPartsIntoAFolderAndItsLinkServesIt()
		{
			await LogIn(Password);
			var folder = (await FolderListRequest.Send()).Folders.Single();

			var path = Path.Combine(Path.GetTempPath(), $"cloud-{Guid.NewGuid():N}.mp4");
			var data = new byte[33 * 1024 * 1024];
			new Random(8).NextBytes(data);
			File.WriteAllBytes(path, data);
			try
			{
				var result = await GarsatraUploader.Instance.UploadFile(new GarsatraUploadParameters(path, folder.Identity));

				var link = Assert.IsType<UploadSuccessResult>(result).Url;
				Assert.Equal(2, _cloud.PartsOf(link.Split('/').Last()));
				using var client = new HttpClient();
				var served = await client.GetByteArrayAsync(link);
				Assert.True(data.AsSpan().SequenceEqual(served));
				Assert.Equal(1, (await FolderListRequest.Send()).Folders.Single().ItemsCount);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public async Task AWrongPasswordGivesNoTokenAndNoUpload()
		{
			var response = await LogIn("wrong");

			Assert.False(response.Result);
			Assert.Null(response.Token);
			Assert.False(new GarsatraStorage().IsAbleToUpload);
			Assert.IsType<UploadFailResult>(await GarsatraUploader.Instance.UploadFile(new GarsatraUploadParameters(Path.Combine(Path.GetTempPath(), "shot.png"))));
		}

		[Fact]
		public async Task ThePlanCheckAfterASignInStoresTheUsersNameAndEmail()
		{
			await LogIn(Password);

			await LicenseManager.StartCheck(true);

			Assert.Equal("Ann", Properties.Garsatra.Default.UserName);
			Assert.Equal(Mail, Properties.Garsatra.Default.Email);
		}

		[Fact]
		public async Task ARefusedCodeLeavesTheProgramSignedOut()
		{
			await LogIn(Password);
			var state = (await GenerateStateRequest.Send()).State;

			Assert.False(await LoginManager.TryAuthorizeService($"?code=not-a-code&state={state}"));
			// The refusal's body carries no token, and none, not even an empty one, is stored.
			Assert.Null(Properties.Garsatra.Default.Token);
			Assert.False(new GarsatraStorage().IsAbleToUpload);
		}

		[Fact]
		public async Task ARedirectCarryingAStateTheProgramNeverIssuedIsRefused()
		{
			// A valid code with its own state, as a forged link would carry it.
			var redirect = await TypePassword((await GenerateStateRequest.Send()).State, Password);

			Assert.False(await LoginManager.TryAuthorizeService(redirect.Query));
			Assert.Null(Properties.Garsatra.Default.Token);
		}

		[Fact]
		public async Task TheFreePlanRefusesAPaidFeatureUntilTheTestPaysForIt()
		{
			var login = await LogIn(Password);
			Assert.Empty(login.User.Packages);

			var refused = await FolderCreateRequest.Send("Work");
			Assert.False(refused.Result);
			Assert.Null(refused.Folder);
			Assert.Single((await FolderListRequest.Send()).Folders);

			_cloud.SetPaid(Mail, true);
			Assert.Equal("Work", (await FolderCreateRequest.Send("Work")).Folder.Title);
			Assert.Contains((await FolderListRequest.Send()).Folders, f => f.Title == "Work");
		}
	}
}
