/*
 * Signs the user in through a browser and keeps the stored account fields in step. A provider
 * method asks the server for a state value, keeps it in _state and opens that provider's sign-in
 * page. The code that comes back goes to FinishBaseLogin, which ends any old session, checks the
 * returned state against _state, trades the code for a token and stores it encrypted. Success and
 * failure are reported through the static events and a notification, and Logout clears the same
 * fields. A provider method must run before FinishBaseLogin, since an empty _state makes the
 * exchange fail.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra;
using Garsatra.Services.Storages.Garsatra.API.Login;
using Garsatra.Services.Storages.Garsatra.Transport;

namespace Garsatra.Services.Managers
{
    public static class LoginManager
    {
        /// <summary>
        /// State value from the last started sign-in; set by Login, compared and then emptied by
        /// TryAuthorizeService once the code has been sent.
        /// </summary>
        private static string _state;

        public static event EventHandler OnLoggedIn;
        public static event EventHandler OnLoggedOut;
        public static event EventHandler OnLoginFailed;

        /// <summary>
        /// The local sign-out holds even when the server call fails, because TryLogout clears the
        /// fields in its finally block; the license check then runs with no token.
        /// </summary>
        public static async Task Logout()
        {
            await TryLogout();
            // Saved, so the sign-out holds after a restart.
            Properties.Garsatra.Default.Save();
            OnLoggedOut?.Invoke(null, null);
            await LicenseManager.StartCheck(true);
        }

        public static async Task FinishBaseLogin(string code)
        {
            // The settings window is brought forward whether the sign-in worked or not.
            if (!await TryAuthorizeService(code))
                ActionLoginFail();
            WindowsManager.ActivateSettingsWindow();
        }

        internal static async Task<bool> TryAuthorizeService(string code)
        {
            try
            {
                // Any previous session is ended first, so a failed exchange leaves the user signed
                // out rather than on the old account.
                await TryLogout();

                // Example: "?code=abc&state=xyz#_=_" becomes "abc&state=xyz" after these steps,
                // then splits into code "abc" and state "xyz".
                code = code.Replace("?code=", "");
                if (code.EndsWith("#"))
                    code = code.Remove(code.Length - 1);
                if (code.Contains("#_=_"))
                    code = code.Replace("#_=_", "");

                var arr = code.Split(new[] { "&state=" }, StringSplitOptions.None);
                // With no state part the code is used whole and the state check is skipped; a
                // state that differs from _state rejects the code and leaves _state as it was.
                if (arr.Length > 1)
                {
                    code = arr[0];
                    if (arr[1] != _state)
                        return false;
                }

                LoginResponse response;

                if (!string.IsNullOrEmpty(_state))
                    response = await BaseLoginRequest.Send(_state, code);
                else
                    return false;

                // Cleared only after the request returns, so the same state cannot be matched a
                // second time.
                _state = string.Empty;

                return await ProcessResponse(response);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }

        private static async Task TryLogout()
        {
            try
            {
                // The server is told only when a token is stored; a failed request is logged and
                // the local fields are still cleared.
                if (!string.IsNullOrWhiteSpace(Properties.Garsatra.Default.Token))
                    await LogoutRequest.Logout();
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("Logout", ex);
            }
            finally
            {
                Properties.Garsatra.Default.Token = null;
                Properties.Garsatra.Default.UserName = null;
                Properties.Garsatra.Default.Email = null;
                Properties.Garsatra.Default.UserId = null;
            }
        }

        /// <summary>
        /// Any {0} in loginRequestUrl receives the URL-encoded state; a missing state or any
        /// exception ends in ActionLoginFail.
        /// </summary>
        private static async Task Login(string loginRequestUrl)
        {
            try
            {
                var response = await GenerateStateRequest.Send();
                if (string.IsNullOrEmpty(response?.State))
                {
                    ActionLoginFail();
                    return;
                }

                var url = string.Format(loginRequestUrl, UrlHelper.Encode(response.State));
                // _state is set before the browser opens, so the returning code can always be
                // checked against it.
                _state = response.State;
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("Login", ex);
                ActionLoginFail();
            }
        }

        public static async Task GarsatraLogin()
        {
            await Login(GarsatraConstants.GarsatraLoginRequest);
        }

        public static async Task FacebookLogin()
        {
            await Login(GarsatraConstants.FacebookLoginRequest);
        }

        public static async Task ZoomLogin()
        {
            await Login(GarsatraConstants.ZoomLoginRequest);
        }

        public static async Task OneLoginLogin()
        {
            await Login(GarsatraConstants.OneLoginLoginRequest);
        }

        public static async Task GoogleLogin()
        {
            await Login(GarsatraConstants.GoogleLoginRequest);
        }

        /// <summary>
        /// Turns every exception from the success path, including the refusal thrown for a missing
        /// token, into a logged false.
        /// </summary>
        private static async Task<bool> ProcessResponse(LoginResponse response)
        {
            try
            {
                return await ProcessSuccessfulResponse(response);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }

        private static async Task<bool> ProcessSuccessfulResponse(LoginResponse response)
        {
            // A refused code is answered with an error body, which carries no token.
            if (string.IsNullOrEmpty(response?.Token))
                throw new InvalidOperationException("The server refused the sign-in code");

            Properties.Garsatra.Default.Token = CryptoHelper.Encrypt(response.Token);
            Properties.Garsatra.Default.Save();

            // Keeps a short list of tokens: with 12 entries the 2 oldest are removed, leaving 10,
            // before the new token is appended.
            Settings.Default.SgsData ??= new System.Collections.Generic.List<string>();
            if (Settings.Default.SgsData.Count > 9)
                Settings.Default.SgsData.RemoveRange(0, Settings.Default.SgsData.Count - 10);
            Settings.Default.SgsData.Add(Properties.Garsatra.Default.Token);
            Settings.Default.Save();

            // The success notification reads UserName only after the license check has run, since
            // TryLogout emptied it at the start of the sign-in.
            await LicenseManager.StartCheck(true);

            if (!Settings.Default.IsHideSuccessNotifications)
                NotificationManager.ShowSimpleText(string.Format(Strings.Login_SuccessfulLogin, Properties.Garsatra.Default.UserName));

            OnLoggedIn?.Invoke(null, null);
            await DataHubRequest.Send("logged_in");

            return true;
        }

        private static void ActionLoginFail()
        {
            // Saves the fields TryLogout may have cleared, so a failed sign-in stays signed out
            // after a restart.
            Properties.Garsatra.Default.Save();
            OnLoginFailed?.Invoke(null, null);
            NotificationManager.ShowSimpleText(Strings.Login_Fail);
        }
    }
}
