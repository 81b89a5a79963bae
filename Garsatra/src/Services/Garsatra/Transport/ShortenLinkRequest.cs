using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Helpers;
using Garsatra.Services.Core.Transport;

namespace Garsatra.Services.Garsatra.Transport
{
	static class ShortenLinkRequest
	{
		public static async Task<string> ShortenLink(string link)
		{
			var parameters = new Dictionary<string, string> { { "url", link } };
			if (!string.IsNullOrEmpty(Properties.Garsatra.Default.Token))
				parameters.Add("access_token", CryptoHelper.Decrypt(Properties.Garsatra.Default.Token));
			var response = await HttpRequests.PostRequest("https://api.garsatra.example/short_link/create", parameters);
			return response;
		}
	}
}
