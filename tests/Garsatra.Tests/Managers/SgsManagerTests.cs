using System;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Xunit;

namespace Garsatra.Tests.Managers
{
	[Collection(GarsatraApiCollection.Name)]
	public class SgsManagerTests
	{
		private const string PaidPlan = "{\"user\":{\"role\":\"user\",\"features\":[],\"packages\":[{\"id\":\"pro\",\"is_expired\":false,\"expires\":0}]}}";

		[Fact]
		public async Task TheServerCodeSetsTheDeviceState()
		{
			using (var server = new ApiServer())
			{
				// Without a login the account is free, so code 1 bans the device.
				Properties.Garsatra.Default.Token = null;
				await LicenseManager.StartCheck(true);

				Assert.Equal(SgsState.None, SgsManager.NextState(0, SgsState.Banned));
				Assert.Equal(SgsState.Banned, SgsManager.NextState(1, SgsState.None));
				Assert.Equal(SgsState.ForceUpdate, SgsManager.NextState(2, SgsState.None));
				Assert.Equal(SgsState.LoginRequired, SgsManager.NextState(4, SgsState.None));
				Assert.Equal(SgsState.LoginRequired, SgsManager.NextState(3, SgsState.LoginRequired));

				// A paid account is not banned by code 1.
				Properties.Garsatra.Default.Token = CryptoHelper.Encrypt("token-2");
				server.Answers["/user/plan"] = PaidPlan;
				await LicenseManager.StartCheck(true);

				Assert.Equal(SgsState.None, SgsManager.NextState(1, SgsState.None));
			}
		}

		[Fact]
		public void TheReportIsDueOncePer24Hours()
		{
			var now = new DateTime(2026, 5, 10, 9, 0, 0, DateTimeKind.Utc);

			Assert.False(SgsManager.IsReportDue(now.AddHours(-23), now));
			Assert.True(SgsManager.IsReportDue(now.AddHours(-24), now));
			Assert.True(SgsManager.IsReportDue(now.AddDays(-2), now));
			// A date in the future (the clock was set back) does not hold the report.
			Assert.True(SgsManager.IsReportDue(now.AddDays(1), now));
		}
	}
}
