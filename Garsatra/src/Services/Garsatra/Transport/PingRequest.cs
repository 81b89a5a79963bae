using System.Threading.Tasks;
using Garsatra.Services.Core.Transport;

namespace Garsatra.Services.Garsatra.Transport
{
	static class PingRequest
	{
		public static async Task<string> Send()
		{
			string response = await HttpRequests.GetRequest("https://api.garsatra.example/ping");
			return response;
		}
	}
}
