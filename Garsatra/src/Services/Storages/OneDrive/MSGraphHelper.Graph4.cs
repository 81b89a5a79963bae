/*
 * Signs users in to Microsoft accounts with MSAL and builds Microsoft Graph clients for them. One
 * shared public client application serves every method, and its user token cache is saved to a
 * file by the cache helper, which the static constructor registers. Login and Authorize get tokens
 * interactively in the system browser, while TryGetToken and GetClient look up an account by
 * identifier and get a token silently from that cache. GetClient puts the token on Graph requests
 * as a bearer header, and Logout removes the account from the cache.
 */
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensions.Msal;
using Garsatra.Infrastructure.Helpers;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Garsatra.Services.Storages.OneDrive
{
    public class MSGraphHelper
    {
        private const string clientId = "00000000-0000-0000-0000-000000000000";

        private const string redirectUri = "http://localhost"; 

        /// <summary>
        /// Both scopes are requested on every acquisition, interactive or silent.
        /// </summary>
        private static readonly string[] scopes = new[] { "User.Read", "Files.ReadWrite.All" };

        public const string CacheFileName = "msal_cache.dat";

        /// <summary>
        /// The cache file ends up at LocalApplicationData, then the app name, then Microsoft, then
        /// msal_cache.dat.
        /// </summary>
        public static string CacheDir = Path.Combine(
            System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.LocalApplicationData),
                AssemblyHelper.GetAppName, "Microsoft");

        /// <summary>
        /// Static field initializers run in textual order, so CacheDir is already set when this
        /// runs, and both run before the static constructor body.
        /// </summary>
        public static MsalCacheHelper CacheHelper = MsalCacheHelper.CreateAsync(
            new StorageCreationPropertiesBuilder(CacheFileName, CacheDir)
               .Build()).Result;

        public static IPublicClientApplication publicClient = PublicClientApplicationBuilder
            .Create(clientId)
            .WithRedirectUri(redirectUri)
            .Build();

        static MSGraphHelper()
        {
            // Once registered, tokens that publicClient acquires are saved to the cache file and
            // reloaded on later runs.
            CacheHelper.RegisterCache(publicClient.UserTokenCache);
        }

        public static async Task<IAccount> Login()
        {
            var authResult = await publicClient.AcquireTokenInteractive(scopes)
                      .WithExtraScopesToConsent(null)
                      .WithUseEmbeddedWebView(false)
                      .ExecuteAsync();

            return authResult.Account;
        }

        public static async Task<IAccount> Authorize(string userId)
        {
            var account = await publicClient.GetAccountAsync(userId);

            // ForceLogin makes the user enter credentials again even when the account is already
            // cached.
            var authResult = await publicClient.AcquireTokenInteractive(scopes)
                      .WithExtraScopesToConsent(null)
                      .WithUseEmbeddedWebView(false)
                      .WithAccount(account)
                      .WithPrompt(Prompt.ForceLogin)
                      .ExecuteAsync();

            return authResult.Account;
        }

        public static async Task Logout(string userId)
        {
            var account = await publicClient.GetAccountAsync(userId);
            if (account != null)
            {
                await publicClient.RemoveAsync(account);
            }
        }

        public static async Task<bool> TryGetToken(string userId)
        {
            var account = await publicClient.GetAccountAsync(userId) ;
            // Returns false only when no cached account matches; a failed silent acquisition
            // throws instead.
            if (account == null)
            {
                return false;
            }

            var result = await publicClient.AcquireTokenSilent(scopes, account)
                .ExecuteAsync();

            return true;
        }

        public static async Task<GraphServiceClient> GetClient(string userId)
        {
            var account = await publicClient.GetAccountAsync(userId);

            var res = await publicClient.AcquireTokenSilent(scopes, account)
                .ExecuteAsync();

            return new GraphServiceClient(new DelegateAuthenticationProvider(async (requestMessage) =>
            {
                // The token read here is captured once and set on every request this client sends.
                var accessToken = res.AccessToken;

                // Append the access token to the request.
                requestMessage.Headers.Authorization = new AuthenticationHeaderValue(
                    "bearer", accessToken);
            }));
        }

    }
}
