using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core.Transport;
using Garsatra.Services.Storages.Garsatra;
using Newtonsoft.Json;

namespace Garsatra.Services.Managers
{
    /// <summary>
    /// Okta sign-in through the Garsatra server: the privitix:okta/ link brings the code, which the
    /// server exchanges for Okta tokens; they are kept encrypted in Okta_AccessToken and
    /// Okta_RefreshToken and renewed in the background.
    /// </summary>
    public static class OktaManager
    {
        public static async Task FinishLogin(string url)
        {
            try
            {
                var code = Regex.Match(url ?? string.Empty, "code=([^&#]+)").Groups[1].Value;
                await RequestTokens("/okta/token", new Dictionary<string, object> { { "code", UrlHelper.Decode(code) } });
                await LicenseManager.StartCheck(true);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }

            WindowsManager.ActivateSettingsWindow();
        }

        /// <summary>
        /// Renews the tokens every hour and once now, while an Okta sign-in is kept.
        /// </summary>
        public static async Task InitBackgroundCheckSettings()
        {
            var timer = new System.Timers.Timer(TimeSpan.FromHours(1).TotalMilliseconds) { Enabled = true };
            timer.Elapsed += async (_, _) => await RefreshTokens();
            timer.Start();

            await RefreshTokens();
        }

        private static async Task RefreshTokens()
        {
            try
            {
                var refreshToken = CryptoHelper.Decrypt(Settings.Default.Okta_RefreshToken, nameof(RefreshTokens));
                if (string.IsNullOrWhiteSpace(refreshToken))
                    return;

                await RequestTokens("/okta/refresh", new Dictionary<string, object> { { "refresh_token", refreshToken } });
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
        }

        /// <summary>
        /// An answer without an access token signs the user out of Okta.
        /// </summary>
        private static async Task RequestTokens(string path, Dictionary<string, object> values)
        {
            var response = JsonConvert.DeserializeObject<OktaTokenResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + path, values));

            Settings.Default.Okta_AccessToken = CryptoHelper.Encrypt(response?.AccessToken);
            Settings.Default.Okta_RefreshToken = CryptoHelper.Encrypt(response?.RefreshToken);
            Settings.Default.Save();
        }

        private sealed class OktaTokenResponse
        {
            [JsonProperty("access_token")]
            public string AccessToken { get; set; }

            [JsonProperty("refresh_token")]
            public string RefreshToken { get; set; }
        }
    }
}
