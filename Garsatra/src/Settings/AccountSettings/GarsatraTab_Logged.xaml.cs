/*
 * Shows the signed-in account panel in settings: subscription state, a background lookup of the
 * account email, logout, and links opened in the browser. UpdateUserInfo runs each time the
 * control loads; it reads flags from LicenseManager and shows or hides panel elements. When no
 * email is stored and the uploader can upload, ObtainEmail is queued on the thread pool to fetch
 * user info and store a shortened email in the application settings. The latest instance is kept
 * in a static field.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Garsatra.GoogleAnalytics.GoogleAnalyticsProvider;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Native;
using Garsatra.Services.Garsatra;
using Garsatra.Services.Garsatra.Transport;
using Garsatra.Settings.SettingsWindowInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Garsatra.Settings.AccountSettings
{
    public partial class GarsatraTab_Logged
    {
        #region Fields (4)

        private const string GoogleAnalyticsCategory = "preferences_account";
        private const string GoogleAnalyticsLabel = "logout";
        /// <summary>
        /// Resolved once, when the type is first used, and sent as the analytics action.
        /// </summary>
        private static readonly string GoogleAnalyticsAction = AssemblyHelper.GetAppName;

        /// <summary>
        /// Points at the most recently constructed tab, since each constructor overwrites it.
        /// </summary>
        public static GarsatraTab_Logged Instance;

        #endregion Fields

        #region Constructors (1)

        public GarsatraTab_Logged()
        {
            InitializeComponent();
            Instance = this;
        }

        public void UpdateUserInfo()
        {
            // The lookup runs off the UI thread and only while no email is stored.
            if (string.IsNullOrEmpty(Properties.Garsatra.Default.Email) && GarsatraUploader.Instance.IsAbleToUpload)
                ThreadPool.QueueUserWorkItem(ObtainEmail);

            // With limits off, the whole subscription area is hidden and the account and banned
            // elements below are left untouched.
            if (!LicenseManager.IsLimitsEnabled)
            {
                Subscription.Visibility = Visibility.Hidden;
                return;
            }

            SubscriptionLabel.Visibility = LicenseManager.ShowDate ? Visibility.Visible : Visibility.Collapsed;

            AccountLabel.Content = LicenseManager.AccountString;

            UpgradeButton.Visibility = LicenseManager.FreeAccount ? Visibility.Visible : Visibility.Collapsed;

            // The two branches set the same four elements to opposite states, so a banned account
            // shows only the banned notice and text.
            if (LicenseManager.BannedAccount)
            {
                SubscriptionTitle.Visibility = Visibility.Hidden;
                BannedAccount.Visibility = Visibility.Visible;
                AccountLabel.Visibility = Visibility.Hidden;
                BannedTextBox.Visibility = Visibility.Visible;
            }
            else
            {
                SubscriptionTitle.Visibility = Visibility.Visible;
                BannedAccount.Visibility = Visibility.Hidden;
                AccountLabel.Visibility = Visibility.Visible;
                BannedTextBox.Visibility = Visibility.Hidden;
            }
        }

        #endregion Constructors

        #region Methods (5)

        // Private Methods (5) 

        private async void ObtainEmail(object state)
        {
            try
            {
                object obj;
                const string nickKey = "user";
                // Nested objects in the dictionary stay as JObject, which is why the "user" value
                // is cast with "as" below.
                var jsonObj = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, object>>(await UserInfoRequest.Send());
                
                if (jsonObj.TryGetValue(nickKey, out obj))
                {
                    var userObj = obj as JObject;
                    if (userObj != null)
                    {
                        const string keyEmail = "mail";
                        JToken value;
                        if (userObj.TryGetValue(keyEmail, out value))
                        {
                            // Addresses over 28 characters are cut to 25 plus "...", so a
                            // 30-character address becomes 28 characters; one of exactly 28 is
                            // kept whole.
                            Properties.Garsatra.Default.Email = value.ToObject<string>().Length > 28? value.ToObject<string>().Remove(25)+"...": value.ToObject<string>();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any request or parsing failure is logged here and not rethrown, because an
                // exception escaping an async void method would not reach a caller.
                LogManager.WriteExceptionToLog("FeedbackTab","ObtainEmail", ex,"");
            }
        }

        private void GarsatraTab_Logged_OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateUserInfo();
        }

        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            // The analytics event is recorded before logging out; public uploads are then turned
            // off.
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics(GoogleAnalyticsCategory, GoogleAnalyticsAction,
                GoogleAnalyticsLabel);
            GarsatraUploader.Logout();
            Editor.SetAllowGarsatraPublicUpload(false);
        }

        private void UpgradeButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the payment page in the default browser through the shell.
            Process.Start("https://service.example/pay");
        }

        private void DetailsButton_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start("https://service.example/list");
        }

        #endregion Methods
    }
}
