/*
 * Signs users in to Microsoft Graph through MSAL as a public client, with tokens kept in a file
 * cache under local application data so later sessions can reuse them. Login and Authorize run
 * interactive sign-in in the system browser. TryGetToken checks whether a cached account can still
 * get a token without interaction, and GetClient builds a Graph client around a token acquired
 * silently at that moment. All of them share the one PublicClient set up in the static
 * constructor, and TokenProvider hands that single token to the Kiota bearer provider.
 */
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensions.Msal;
using Microsoft.Kiota.Abstractions.Authentication;
using Garsatra.Infrastructure.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Garsatra.Services.Storages.OneDrive
{
    public static class MsGraphHelper
    {
        private const string ClientId = "YOUR_ONEDRIVE_CLIENT_ID";
        private const string RedirectUri = "http://localhost";
        private static readonly string[] Scopes = { "User.Read", "Files.ReadWrite.All" };
        private const string CacheFileName = "msal_cache.dat";
        private static readonly IPublicClientApplication PublicClient;

        /// <summary>
        /// Blocks on the async cache creation with .Result, since static constructors cannot await.
        /// </summary>
        static MsGraphHelper()
        {
            var tokenFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName, "Microsoft");
            var storageProperties = new StorageCreationPropertiesBuilder(CacheFileName, tokenFolder).Build();

            var cacheHelper = MsalCacheHelper.CreateAsync(storageProperties).Result;

            PublicClient = PublicClientApplicationBuilder.Create(ClientId)
                    .WithRedirectUri(RedirectUri)
                    .Build();

            // Registering ties the client's user token cache to the file, so accounts from earlier
            // runs can be found by GetAccountAsync.
            cacheHelper.RegisterCache(PublicClient.UserTokenCache);
        }

        public static async Task<IAccount> Login()
        {
            // The var pattern always matches, so this returns the account from the authentication
            // result.
            return await PublicClient
                .AcquireTokenInteractive(Scopes)
                .WithUseEmbeddedWebView(false)
                .WithExtraScopesToConsent(null)
                .ExecuteAsync() is var result
                ? result.Account
                : null;
        }

        /// <summary>
        /// Looks up the cached account by id and forces a fresh sign-in for it, even when a valid
        /// token exists.
        /// </summary>
        public static async Task<IAccount> Authorize(string userId)
        {
            var account = await PublicClient.GetAccountAsync(userId);

            return await PublicClient
                .AcquireTokenInteractive(Scopes)
                .WithUseEmbeddedWebView(false)
                .WithExtraScopesToConsent(null)
                .WithAccount(account)
                .WithPrompt(Prompt.ForceLogin)
                .ExecuteAsync() is var result
                ? result.Account
                : null;
        }

        /// <summary>
        /// Returns false without a token request when no cached account matches the id; an
        /// exception from the silent request is not caught here and reaches the caller.
        /// </summary>
        public static async Task<bool> TryGetToken(string userId)
        {
            var account = await PublicClient.GetAccountAsync(userId);

            if (account == null)
            {
                return false;
            }

            return !string.IsNullOrWhiteSpace(await PublicClient.AcquireTokenSilent(Scopes, account).ExecuteAsync() is var result
                ? result.AccessToken
                : null);
        }

        /// <summary>
        /// The token is fixed when the client is built, so a client kept past that token's lifetime
        /// keeps sending the old token.
        /// </summary>
        public static async Task<GraphServiceClient> GetClient(string userId)
        {
            var account = await PublicClient.GetAccountAsync(userId);
            var token = await PublicClient.AcquireTokenSilent(Scopes, account).ExecuteAsync();
            return new GraphServiceClient(new BaseBearerTokenAuthenticationProvider(new TokenProvider(token.AccessToken, null)), null);
        }

    }

    /// <summary>
    /// Returns the same stored token for every request URI; the allowed-hosts validator is whatever
    /// the caller passed, null from GetClient.
    /// </summary>
    public class TokenProvider : IAccessTokenProvider
    {
        private string _token;

        public TokenProvider(string token, AllowedHostsValidator allowedHostsValidator)
        {
            _token = token;
            AllowedHostsValidator = allowedHostsValidator;
        }

        public Task<string> GetAuthorizationTokenAsync(Uri uri, Dictionary<string, object> additionalAuthenticationContext = null, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(_token);
        }

        public AllowedHostsValidator AllowedHostsValidator { get; }
    }
}
