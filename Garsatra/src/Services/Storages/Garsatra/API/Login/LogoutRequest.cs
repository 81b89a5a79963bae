namespace Garsatra.Services.Storages.Garsatra.API.Login
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Core.Transport;
    using Infrastructure.Helpers;

    public static class LogoutRequest
    {
        /// <summary>
        /// Ends the stored token's session on the server.
        /// </summary>
        public static async Task Logout()
        {
            var values = new Dictionary<string, object>
            {
                {"access_token", CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(Logout))}
            };

            await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/logout", values);
        }
    }
}
