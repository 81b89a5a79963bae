using System.Linq;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Garsatra.Tests.Managers
{
	[Collection(GarsatraApiCollection.Name)]
	public class LicenseManagerTests
	{
		private const string FreePlan = "{\"user\":{\"role\":\"user\",\"features\":[{\"id\":\"storage_ftp\",\"status\":\"inactive\"}],\"packages\":[]}}";
		private const string PaidPlan = "{\"user\":{\"role\":\"user\",\"features\":[{\"id\":\"storage_ftp\",\"status\":\"active\"}],\"packages\":[{\"id\":\"pro\",\"is_expired\":false,\"expires\":1900000000}]}}";

		[Fact]
		public async Task AStorageTheFreePlanLacksIsRestricted()
		{
			using (var server = new ApiServer())
			{
				// The token is stored encrypted and must reach the server as it was given.
				Properties.Garsatra.Default.Token = CryptoHelper.Encrypt("token-1");

				server.Answers["/user/plan"] = FreePlan;
				await LicenseManager.StartCheck(true);

				Assert.Equal("token-1", (string)JObject.Parse(server.Requests.Single(r => r.Key == "/user/plan").Value)["access_token"]);
				Assert.True(LicenseManager.FreeAccount);
				Assert.False(LicenseManager.StorageFtp);
				Assert.False(LicenseManager.StorageS3);
				Assert.True(LicenseManager.StorageGarsatra);

				server.Answers["/user/plan"] = PaidPlan;
				await LicenseManager.StartCheck(true);

				Assert.False(LicenseManager.FreeAccount);
				Assert.Equal("pro", LicenseManager.Plan);
				Assert.True(LicenseManager.StorageFtp);
				Assert.False(LicenseManager.StorageS3);
			}
		}
	}
}
