using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.Transport
{
	/// <summary>Applies a promo code to the signed-in account; the server says whether it took it.</summary>
	public static class ApplyPromoRequest
	{
		public static async Task<ApplyPromoResponse> Send(string promo)
		{
			var values = new Dictionary<string, object>
			{
				{ "access_token", CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(Send)) },
				{ "promo", promo }
			};

			return JsonConvert.DeserializeObject<ApplyPromoResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/promo/apply", values));
		}
	}

	public sealed class ApplyPromoResponse
	{
		[JsonProperty("error")]
		public bool Error { get; set; }

		[JsonProperty("error_text")]
		public string ErrorText { get; set; }
	}
}
