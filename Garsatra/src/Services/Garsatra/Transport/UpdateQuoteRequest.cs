using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Services.Core.Transport;

namespace Garsatra.Services.Garsatra.Transport
{
	static class UpdateQuoteRequest
	{
		public static async Task<string> UpdateQuote(string version, string current)
		{
			string response =
				await
				HttpRequests.PostRequest("https://api.garsatra.example/update/get_quote", new Dictionary<string, string>
				{
					{
						"version", version
					},
					{
						"current", current
					}
				});
			return response;
		}
	}
}
