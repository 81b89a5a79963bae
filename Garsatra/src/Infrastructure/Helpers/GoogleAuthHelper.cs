using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Oauth2.v2;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using Garsatra.Services;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Google sign-in and token renewal for YouTube and Google Drive, with the app's client secret
    /// kept as a WPF resource.
    /// </summary>
    public static class GoogleAuthHelper
    {
        private const string SecretKey = "Resources/client_secret.json";

        public const string ApplicationName = "Garsatra for Windows";

        /// <summary>
        /// Browser sign-in through the local code receiver, asking for the scopes and the e-mail;
        /// gives up after two minutes with OperationCanceledException.
        /// </summary>
        public static async Task<(TokenResponse Token, string Email)> SignIn(params string[] scopes)
        {
            var credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(
                LoadSecrets(),
                scopes.Append(Oauth2Service.Scope.UserinfoEmail),
                Environment.UserName,
                CancellationToken.None,
                new NullDataStore(),
                new GarsatraLocalServerCodeReceiver()).CancelAfter(120000);

            var userInfo = await new Oauth2Service(new BaseClientService.Initializer
            {
                HttpClientInitializer = credential,
                ApplicationName = ApplicationName
            }).Userinfo.Get().ExecuteAsync();

            return (credential.Token, userInfo.Email);
        }

        /// <summary>
        /// The token with a new access token, or null when Google refuses the refresh token.
        /// </summary>
        public static async Task<TokenResponse> Refresh(TokenResponse token, params string[] scopes)
        {
            var flow = new GoogleAuthorizationCodeFlow(new GoogleAuthorizationCodeFlow.Initializer
            {
                ClientSecrets = LoadSecrets(),
                Scopes = scopes,
                DataStore = new NullDataStore()
            });
            var credential = new UserCredential(flow, Environment.UserName, token);

            return await credential.RefreshTokenAsync(CancellationToken.None) ? credential.Token : null;
        }

        private static ClientSecrets LoadSecrets()
        {
            var resource = System.Windows.Application.GetResourceStream(
                new Uri(AssemblyHelper.GetLibraryName + ";component/" + SecretKey, UriKind.RelativeOrAbsolute));

            using (var stream = resource?.Stream)
            {
                return GoogleClientSecrets.FromStream(stream).Secrets;
            }
        }
    }
}
