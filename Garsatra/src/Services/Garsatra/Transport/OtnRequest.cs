using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Services.Core.Transport;

namespace Garsatra.Services.Garsatra.Transport
{
	static class OtnRequest
	{
		public static async Task<string> Send()
		{
			var query = HttpRequests.ObjectToQuery(new Dictionary<string, string> { { "platform", "win" } });
			var response = await HttpRequests.GetRequest("https://api.garsatra.example/otn" + query);
			return response;
		}
	}
}
