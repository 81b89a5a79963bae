/*
 * Exchanges an OAuth authorization code for YouTube tokens on a thread-pool thread. It posts the
 * code and client parameters to Google's token endpoint and parses the JSON reply into a
 * dictionary. Each token that is present is encrypted and stored in SettingsManager, and then the
 * settings are saved. A token missing from the reply leaves its stored value untouched. Errors are
 * only logged.
 */
using System;
using Core.Common;
using Core.Common.Commands;
using Core.Common.Transport;
using Core.Data.Helpers;
using Core.Data.Logger;
using Garsatra.Settings;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading;

namespace Garsatra.Commands
{
    public class YoutubeAuthCommand : MainCommand
    {
        private readonly string code;

        public YoutubeAuthCommand(string thecode)
        {
            code = thecode;
        }

        protected override void ImplementCommand()
        {
            ThreadPool.QueueUserWorkItem(ObtainTokens);
        }


        /// <summary>
        /// If the reply cannot be parsed, the catch logs the error and no token is saved. If the
        /// reply parses but has neither token, Save still runs with the previous values.
        /// </summary>
        private void ObtainTokens(object state)
        {
            var post = new SimplePostRequest();
            try
            {
                var reply =
                    post.SendQuery(
                        "https://accounts.google.com/o/oauth2/token",
                        "code", code,
                        "client_id", "YOUR_CLIENT_ID.apps.googleusercontent.com",
                        "client_secret", "YOUR_CLIENT_SECRET",
                        "redirect_uri", "https://uploader.example/functions/auth/youtube_auth.php",
                        "grant_type", "authorization_code");
                var tokens = JsonConvert.DeserializeObject<Dictionary<string, object>>(reply);

                if (tokens.ContainsKey("access_token"))
                {
                    // The dictionary holds values as object, so ToString yields the token text
                    // that is then encrypted.
                    SettingsManager.Instance.YoutubeAccessToken = CryptoHelper.Encrypt(tokens["access_token"].ToString());
                }
                if (tokens.ContainsKey("refresh_token"))
                {
                    SettingsManager.Instance.YoutubeRefreshToken = CryptoHelper.Encrypt(tokens["refresh_token"].ToString());
                }
                SettingsManager.Instance.Save();

            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("YoutubeAuthCommand.Obtain tokens", ex);
            }
        }

    }
}
