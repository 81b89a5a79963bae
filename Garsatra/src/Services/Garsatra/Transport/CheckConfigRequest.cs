using System.Threading.Tasks;
using Garsatra.Services.Core.Transport;

namespace Garsatra.Services.Garsatra.Transport
{
	static class CheckConfigRequest
	{
		public static async Task<string> Send()
		{
			return await HttpRequests.GetRequest("https://api.garsatra.example/payments/config/");
		}
	}
}
