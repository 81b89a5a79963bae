/*
 * Code-behind for the WebDAV account settings tab, which reads and writes the shared
 * WebDAV.Default settings object. On load the stored password is decrypted into the password box,
 * and each edit is encrypted back. The test button runs the uploader's connection check and
 * reports the result to the user and to analytics. ShowFreePlan raises PropertyChanged for XAML
 * bindings; it starts from the uploader's IsRestricted flag and is cleared by a button.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using Garsatra.Entities.Settings;
using Garsatra.Helpers;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Properties;
using Garsatra.Services.WebDAV;

namespace Garsatra.Settings.AccountSettings
{
    /// <summary>
    /// Interaction logic for WebDavTab.xaml.
    /// </summary>
    public partial class WebDavTab : INotifyPropertyChanged
    {
        #region Private Fields

        private bool _showFreePlan;

        #endregion

        #region Public Properties

        public bool ShowFreePlan
        {
            get
            {
                return _showFreePlan;
            }
            set
            {
                // Equal values are ignored, so PropertyChanged fires only on a real change.
                if (value == _showFreePlan)
                {
                    return;
                }

                _showFreePlan = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Ctors

        public WebDavTab()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Event Handlers

        private async void testWebDAV_Click(object sender, RoutedEventArgs e)
        {
            // The tab is disabled during the awaited check so a second test cannot overlap it.
            IsEnabled = false;
            bool result = await WebDAVUploader.Instance.CheckConnection();
            NotificationManager.ShowSimpleText(result ? LanguageManager.Instance.Settings_TestConnectionSuccess : LanguageManager.Instance.Settings_TestConnectionFail);
            GoogleAnalytics.GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_account", "WebDAV", result ? "test_connection_successful" : "test_connection_fail");
            IsEnabled = true;
        }

        private void passWebDAV_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Called on every edit, including the assignment made in WebDavTab_OnLoaded.
            WebDAV.Default.Password = CryptoHelper.Encrypt(passWebDAV.Password);
        }

        #endregion

        #region Methods

        private void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        private void WebDavTab_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Setting the box raises PasswordChanged, which encrypts the value and writes it back
            // to settings.
            passWebDAV.Password = CryptoHelper.Decrypt(WebDAV.Default.Password);
            ShowFreePlan = WebDAVUploader.Instance.IsRestricted;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // For Russian UI the suffix "/?lang=ru" is appended to the link; any launch
                // failure falls into the catch and shows a notification.
                Process.Start(e.Uri?.ToString() + (Properties.Settings.Default.Language == Dictionary.Russian ? "/?lang=ru" : string.Empty));
            }
            catch
            {
                NotificationManager.ShowSimpleText(string.Format(LanguageManager.Instance.Notify_CantNavigate, e.Uri));
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Hides the free-plan content bound to ShowFreePlan until the tab is loaded again.
            ShowFreePlan = false;
        }

        #endregion
    }
}
