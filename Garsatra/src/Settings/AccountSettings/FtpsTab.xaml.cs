/*
 * Binds the FTPS account settings tab to the persisted FTPS settings. The password is stored
 * encrypted, decrypted into the box on load and re-encrypted on every edit. Whenever the directory
 * field loses focus, the upload directory is normalised to start and end with a slash.
 * ShowFreePlan mirrors the uploader's restriction on load and is cleared by a button. Other
 * handlers test the connection and open help links.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Garsatra.Entities.Settings;
using Garsatra.EntityMappers.FTPS;
using Garsatra.Helpers;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.ModelViews;
using Garsatra.Services.FTPS;
using Garsatra.Settings.Providers;
using Garsatra.Services.AmazonS3;
using Garsatra.GoogleAnalytics.GoogleAnalyticsProvider;

namespace Garsatra.Settings.AccountSettings
{
    /// <summary>
    ///     Interaction logic for FtpsTab.xaml
    /// </summary>
    public partial class FtpsTab : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for ShowFreePlan, initialised from FTPSUploader.Instance.IsRestricted when
        /// the tab loads.
        /// </summary>
        private bool _showFreePlan;

        public bool ShowFreePlan
        {
            get { return _showFreePlan; }
            set
            {
                // Equal values return early so that no redundant PropertyChanged is raised.
                if (value == _showFreePlan)
                {
                    return;
                }
                _showFreePlan = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName]  string prop = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        public FtpsTab()
        {
            InitializeComponent();
        }

        private void passFTPS_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Only the encrypted form of the password is written to the settings.
            Properties.FTPS.Default.Password = CryptoHelper.Encrypt(passFTPS.Password);
        }

        private async void testFTPS_Click(object sender, RoutedEventArgs e)
        {
            // Disabling the tab during the awaited check blocks repeated clicks and edits until
            // the result arrives.
            IsEnabled = false;
            var result = await FTPSUploader.Instance.CheckConnection();
            NotificationManager.ShowSimpleText(result ? LanguageManager.Instance.Settings_TestConnectionSuccess : LanguageManager.Instance.Settings_TestConnectionFail);
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_account", "FTPS", result ? "test_connection_successful" : "test_connection_fail");
            IsEnabled = true;
        }

        private void FtpsTab_OnLoaded(object sender, RoutedEventArgs e)
        {
                // Assigning Password raises PasswordChanged, so an attached handler re-encrypts
                // and stores the same value.
                passFTPS.Password = CryptoHelper.Decrypt(Properties.FTPS.Default.Password);
                ShowFreePlan = FTPSUploader.Instance.IsRestricted;

        }

        private void UIElement_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // A null or empty directory becomes "/", which already passes both checks below.
            if (string.IsNullOrEmpty(Properties.FTPS.Default.Directory))
            {
                Properties.FTPS.Default.Directory = "/";
            }

            // Example: "uploads" becomes "/uploads" here, then "/uploads/" in the next step; each
            // check reads the value the previous step stored.
            if (!Properties.FTPS.Default.Directory.StartsWith("/"))
            {
                Properties.FTPS.Default.Directory = Properties.FTPS.Default.Directory.Insert(0, "/");
            }

            if (!Properties.FTPS.Default.Directory.EndsWith("/"))
            {
                // Inserting at Length appends the slash at the end of the string.
                Properties.FTPS.Default.Directory = Properties.FTPS.Default.Directory.Insert(Properties.FTPS.Default.Directory.Length, "/");
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // For Russian, the link gets "/?lang=ru" appended; other languages open it as is.
                Process.Start(e.Uri + (Properties.Settings.Default.Language == Dictionary.Russian ? "/?lang=ru" : string.Empty));
            }
            catch
            {
                // Any failure to open the link is caught and shown as a notification naming the
                // address.
                NotificationManager.ShowSimpleText(string.Format(LanguageManager.Instance.Notify_CantNavigate, e.Uri));
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Hides the free-plan notice until the next load resets it from IsRestricted.
            ShowFreePlan = false;
        }
    }
}
