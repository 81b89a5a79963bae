/*
 * Exchanges a login state and a code for a LoginResponse by posting both, without an access token,
 * to the code endpoint. Errors are not caught here and reach the caller.
 */
namespace Garsatra.Services.Storages.Garsatra.API.Login
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Core.Transport;
    using Newtonsoft.Json;

    public static class BaseLoginRequest
    {
        public static async Task<LoginResponse> Send(string state, string code)
        {
            var values = new Dictionary<string, object>
            {
                {"state", state},
                {"code", code}
            };

            return JsonConvert.DeserializeObject<LoginResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/login/code", values));
        }
    }
}
