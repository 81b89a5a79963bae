// Stand-in for Box.V2's authentication: trades an authorization code or a refresh token for a session at the token address.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Box.V2.Config;
using Newtonsoft.Json.Linq;

namespace Box.V2.Auth
{
    public class AuthRepository
    {
        private readonly BoxConfig _config;

        internal AuthRepository(BoxConfig config, OAuthSession session)
        {
            _config = config;
            Session = session;
        }

        /// <summary>
        /// Raised with each new session, from a code or from a refresh.
        /// </summary>
        public event EventHandler<SessionAuthenticatedEventArgs> SessionAuthenticated;

        public OAuthSession Session { get; private set; }

        public Task<OAuthSession> AuthenticateAsync(string authCode)
        {
            return RequestTokenAsync(new Dictionary<string, string>
            {
                { "grant_type", "authorization_code" },
                { "code", authCode },
                { "client_id", _config.ClientId },
                { "client_secret", _config.ClientSecret },
                { "redirect_uri", _config.RedirectUri?.ToString() }
            });
        }

        internal Task<OAuthSession> RefreshAccessTokenAsync()
        {
            return RequestTokenAsync(new Dictionary<string, string>
            {
                { "grant_type", "refresh_token" },
                { "refresh_token", Session.RefreshToken },
                { "client_id", _config.ClientId },
                { "client_secret", _config.ClientSecret }
            });
        }

        private async Task<OAuthSession> RequestTokenAsync(Dictionary<string, string> form)
        {
            using (var response = await BoxService.Http.PostAsync(_config.BoxAuthTokenUri, new FormUrlEncodedContent(form)))
            {
                response.EnsureSuccessStatusCode();
                var token = JObject.Parse(await response.Content.ReadAsStringAsync());
                Session = new OAuthSession((string)token["access_token"], (string)token["refresh_token"],
                    (int?)token["expires_in"] ?? 0, (string)token["token_type"]);
            }

            SessionAuthenticated?.Invoke(this, new SessionAuthenticatedEventArgs(Session));
            return Session;
        }
    }

    public class SessionAuthenticatedEventArgs : EventArgs
    {
        public SessionAuthenticatedEventArgs(OAuthSession session)
        {
            Session = session;
        }

        public OAuthSession Session { get; }
    }

    public class OAuthSession
    {
        public OAuthSession(string accessToken, string refreshToken, int expiresIn, string tokenType)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            ExpiresIn = expiresIn;
            TokenType = tokenType;
        }

        public string AccessToken { get; }

        public string RefreshToken { get; }

        /// <summary>
        /// Seconds the access token lives, as Box gave them.
        /// </summary>
        public int ExpiresIn { get; }

        public string TokenType { get; }
    }
}
