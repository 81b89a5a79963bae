/*
 * Handles the Garsatra account login tab. On Loaded it shows the terms-of-usage element only when
 * LicenseManager reports limits enabled, and it forwards email/password or Facebook login requests
 * to LoginManager. The email and password fields are cleared only after a successful API login, so
 * a failed attempt leaves the input in place for correction.
 */
using Garsatra.Entities.Settings;
using Garsatra.GoogleAnalytics.GoogleAnalyticsProvider;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Garsatra.Settings.AccountSettings
{
    /// <summary>
    /// Interaction logic for GarsatraTab_Login.xaml
    /// </summary>
    public partial class GarsatraTab_Login : UserControl
    {
        public GarsatraTab_Login()
        {
            InitializeComponent();
        }

        private void GarsatraTab_Login_OnLoaded(object sender, RoutedEventArgs e)
        {
            TermsOfUsage.Visibility = !LicenseManager.IsLimitsEnabled ? Visibility.Collapsed : Visibility.Visible;
        }

        private async void BtnLogin_OnClick(object sender, RoutedEventArgs e)
        {
            // The tab stays disabled until APILogin completes, which blocks repeated submissions.
            IsEnabled = false;
            if (await LoginManager.APILogin(TbEmail.Text, TbPass.Password))
            {
                TbEmail.Text = String.Empty;
                TbPass.Password = String.Empty;
            }
            IsEnabled = true;
        }

        private async void BtnLoginWithFacebook_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Unlike the email login, the tab is not disabled here while the Facebook login runs.
            await LoginManager.FacebookLogin();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Any exception, including one from a null Uri, falls into the catch and is
                // reported as a notification.
                Process.Start(e.Uri.ToString());
            }
            catch
            {
                NotificationManager.ShowSimpleText(string.Format(LanguageManager.Instance.Notify_CantNavigate, e.Uri));
            }
        }

        private void BtnLoginWithGoogle_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
