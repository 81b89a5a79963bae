using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Web;

using Garsatra.AppDataExchange;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers.Language;
using Garsatra.Properties;
using Garsatra.Services.Garsatra;
using Garsatra.Services.Garsatra.API.Login;
using Garsatra.Services.Garsatra.API.Login.Facebook;
using Garsatra.Services.Garsatra.API.Login.Garsatra;
using Garsatra.Settings.AccountSettings;
using Garsatra.SystemTools;

namespace Garsatra.Managers
{
    /// <summary>
    /// Process login attempts
    /// </summary>
    public static class LoginManager
    {
        /// <summary>
        /// Login with email and password
        /// </summary>
        public static async Task<bool> APILogin(String email, String password)
        {
            try
            {
                // Network and server errors are thrown here and handled by the catch below, so the
                // caller only ever gets true or false.
                LoginResponse response = await GarsatraLoginRequest.Send(email, password);
                return ProcessResponse(response);
            }
            catch (Exception e)
            {
                // most likely, something wrong with the server, just silently wait for another login event
                LogManager.WriteExceptionToLog("LoginManager.APILogin", e);

                // Failed logins are reported to analytics under the "preferences_account"
                // category.
                Garsatra.GoogleAnalytics.GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_account", AssemblyHelper.GetAppName, "login_failed (API)");

                ActionLoginFail();
            }

            return false;
        }

        /// <summary>
        /// Prepare login page for smooth facebook integration to this app. 
        /// Special URL scheme is created in OS Registry to render server response directly to current running instance of app
        /// </summary>
        public static async Task FacebookLogin()
        {
            try
            {                               
                GenerateStateResponse response = await GenerateStateRequest.Send();

                // A null response and an empty state are both treated as failure, and the browser
                // is not opened.
                if (String.IsNullOrEmpty(response?.State))
                {
                    ActionLoginFail();
                    return;
                }

                // The state is URL-encoded before it is put into the request URL, so any reserved
                // characters survive as one query value.
                string state = UrlHelper.Encode(response.State);                
                string requestPath = String.Format(GarsatraConstants.FacebookLoginRequest, state);

                FacebookLoginURLScheme urlScheme = new FacebookLoginURLScheme(AssemblyHelper.GetPathToExe);
                // The URL scheme in the registry must point at this executable so the browser's
                // redirect reaches the running instance. If it cannot be fixed, the browser is not
                // opened.
                if (urlScheme.CheckAndCorrect() == false)
                {
                    ActionLoginFail();                   
                    LogManager.WriteExceptionToLog("FacebookLogin", new Exception("ERROR: can't correct he URL value in the Registry"));
                    return;
                }

                // Process.Start with a URL opens it in the default browser. The login finishes
                // later in FinishFacebookLogin.
                Process.Start(requestPath);
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("FacebookLogin", e);
                ActionLoginFail();
            }            
        }

        /// <summary>
        /// Authorization by the facebook are occurs only by the Registry URL scheme by the Garsatra.Client.
        /// At the time of authorization - returns query with all the request parameters.
        /// </summary>
        /// <param name="fileNumber">Number of the response file holding the redirect URI from Facebook</param>
        public static async void FinishFacebookLogin(Int32 fileNumber)
        {
            // The redirect URI is handed over through a numbered response file and is read back by
            // that number.
            String finalUri = ResponseManagerBase<FacebookResponseManager>.ReadResponse(fileNumber);

            if (await TryAuthorizeFacebook(finalUri) == false)
                ActionLoginFail();
            else
                await LicenseManager.StartCheck();
        }

        /// <summary>
        /// Пытается перевести полученную из Facebook-а строку в токен обычного Монасовского аккаунта
        /// </summary>
        /// <param name="finalUri">Адрес редиректа Facebook</param>
        /// <returns>Успешность авторизации</returns>
        private static async Task<Boolean> TryAuthorizeFacebook(String finalUri)
        {
            try
            {
                Uri uri = new Uri(finalUri);
                var parsedQuery = HttpUtility.ParseQueryString(uri.Query);

                // If a parameter is missing from the query, Get returns null and that null is
                // passed on to the request.
                String state = parsedQuery.Get("state");
                String code = parsedQuery.Get("code");

                // On success, ProcessResponse already starts the licence check.
                return ProcessResponse(await FacebookLoginRequest.Send(state, code));
            }
            catch (Exception ex)
            {
                // An invalid URI or a failed request both end up here and count as a failed
                // authorization.
                LogManager.WriteExceptionToLog(ex);

                return false;
            }
        }

        /// <summary>
        /// Диспетчер обработки ответа API
        /// </summary>
        private static Boolean ProcessResponse(LoginResponse response)
        {
            try
            {
                if (response?.User?.Name == null || response.User.Mail == null)
                {
                    throw new ArgumentException("Incomplete login response", "response");
                }

                ProcessSuccessfulResponse(response);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }

            return false;
        }

        /// <summary>
        /// Сохраняем токен пользователя, лицензию, и отображаем сообщение об успешном входе в аккаунт
        /// </summary>
        private static async void ProcessSuccessfulResponse(LoginResponse response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }

            // The token is encrypted before it is stored in settings.
            Garsatra.Properties.Garsatra.Default.Token = CryptoHelper.Encrypt(response.Token);
            // Names longer than 28 characters are cut to 25 characters plus "...". For example, a
            // 30-character name becomes 28 characters; a name of exactly 28 is stored unchanged.
            Garsatra.Properties.Garsatra.Default.UserName = 
                (response.User.Name.Length > 28) ? 
                ((response.User.Name.Remove(25)) + "..."):
                (response.User.Name);

            Garsatra.Properties.Garsatra.Default.Email = 
                (response.User.Mail.Length > 28) ? 
                ((response.User.Mail.Remove(25)) + "..."): 
                (response.User.Mail);

            Garsatra.Properties.Garsatra.Default.UserId = response.User.Identity;
            Garsatra.Properties.Garsatra.Default.Save();

            // The notification shows the full name, not the shortened stored value.
            NotificationManager.ShowSimpleText(String.Format(LanguageManager.Instance.Login_SuccessfulLogin, response.User.Name)); 
            
            await LicenseManager.StartCheck();
            
            // The panel is refreshed only after the licence check has been awaited.
            GarsatraTab_Logged.Instance.UpdateUserInfo(); // refresh user infos in panel
        }

        /// <summary>
        /// Выполняем действия при отказе входа в аккаунт
        /// Сохранение настроек аккаунта, и показ информации об отказе входа в аккаунт
        /// </summary>
        private static void ActionLoginFail()
        {
            // Account settings are saved even when the login fails.
            Garsatra.Properties.Garsatra.Default.Save();
            NotificationManager.ShowSimpleText(LanguageManager.Instance.Login_Fail);
        }
    }
}
