/*
 * Binds the Amazon S3 account settings tab to the persisted S3 settings. The secret key is stored
 * encrypted, decrypted into the password box when the tab loads, and encrypted straight back on
 * every edit. ShowFreePlan and PasswordIsNullOrEmpty are bindable flags the view reads: the first
 * is raised through INotifyPropertyChanged and the second is a dependency property. Button
 * handlers test the connection, reload buckets, dismiss the free-plan notice and open help links,
 * reporting results as notifications.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Garsatra.EntityMappers.FTPS;
using Garsatra.Extensions;
using Garsatra.GoogleAnalytics.GoogleAnalyticsProvider;
using Garsatra.Helpers;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.ModelViews;
using Garsatra.Services.AmazonS3;
using Garsatra.Services.AmazonS3.Commands;
using Garsatra.Services.FTPS;
using Garsatra.Settings.GeneralSettings;
using Garsatra.Settings.Providers;

namespace Garsatra.Settings.AccountSettings
{
    /// <summary>
    ///     Interaction logic for AmazonS3Tab.xaml
    /// </summary>
    public partial class AmazonS3Tab : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for ShowFreePlan, set on load from the uploader's IsRestricted flag.
        /// </summary>
        private bool _showFreePlan;

        public bool ShowFreePlan
        {
            get { return _showFreePlan; }
            set
            {
                // Returning on an equal value keeps bindings from getting change events when
                // nothing changed.
                if (value == _showFreePlan)
                {
                    return;
                }
                _showFreePlan = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills prop with the calling property's name, so ShowFreePlan's setter
        /// reports "ShowFreePlan" without a string literal.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        /// <summary>
        /// The default is computed once, when the type is initialized, from the key stored at that
        /// moment. Later changes reach the property only through the PasswordChanged handler.
        /// </summary>
        public static readonly DependencyProperty PasswordIsNullOrEmptyProperty = DependencyProperty.Register(
            "PasswordIsNullOrEmpty", typeof(bool), typeof(AmazonS3Tab), new PropertyMetadata(string.IsNullOrEmpty(CryptoHelper.Decrypt(Properties.AmazonS3.Default.SecretAccessKey))));

        public bool PasswordIsNullOrEmpty
        {
            get { return (bool)GetValue(PasswordIsNullOrEmptyProperty); }
            set { SetValue(PasswordIsNullOrEmptyProperty, value); }
        }

        public AmazonS3Tab()
        {
            InitializeComponent();
        }

        private void passS3_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Only the encrypted key is persisted; the plain text lives only in the password box.
            Properties.AmazonS3.Default.SecretAccessKey = CryptoHelper.Encrypt(PassS3.Password);
            PasswordIsNullOrEmpty = string.IsNullOrEmpty(PassS3.Password);
        }

        private async void testS3_Click(object sender, RoutedEventArgs e)
        {
            // The whole tab is disabled while the check is awaited, so no second test or edit can
            // start meanwhile.
            IsEnabled = false;
            var result = await AmazonS3Uploader.Instance.CheckConnection();
            // Logs the outcome under the preferences_account category with the AmazonS3 label.
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_account", "AmazonS3", result ? "test_connection_successful" : "test_connection_fail");
            NotificationManager.ShowSimpleText(result ? LanguageManager.Instance.Settings_TestConnectionSuccess : LanguageManager.Instance.Notify_FailListS3Buckets);
            IsEnabled = true;
        }

        private void refreshBuckets_Click(object sender, RoutedEventArgs e)
        {
            var command = new LoadS3BucketsCommand();
            command.Execute();
        }

        private void AmazonS3Tab_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Setting Password raises the box's PasswordChanged event, so an attached handler
            // writes the key back and refreshes PasswordIsNullOrEmpty.
            PassS3.Password = CryptoHelper.Decrypt(Properties.AmazonS3.Default.SecretAccessKey);
            ShowFreePlan = AmazonS3Uploader.Instance.IsRestricted;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // For Russian, the link gets "/?lang=ru" appended; any other language opens it
                // unchanged.
                Process.Start(e.Uri + (Properties.Settings.Default.Language == Dictionary.Russian ? "/?lang=ru" : string.Empty));
            }
            catch
            {
                // Any failure to start the link is caught and shown as a notification naming the
                // address.
                NotificationManager.ShowSimpleText(string.Format(LanguageManager.Instance.Notify_CantNavigate, e.Uri));
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Hides the free-plan notice only until the next load, which resets it from
            // IsRestricted.
            ShowFreePlan = false;
        }
    }
}
