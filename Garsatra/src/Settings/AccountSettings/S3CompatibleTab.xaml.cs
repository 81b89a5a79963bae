/*
 * Backs the S3-compatible storage settings tab. It moves the secret access key between the PassS3
 * box and the stored settings via CryptoHelper, and tracks whether that key is empty in a
 * dependency property. It also runs a connection test on the shared S3CompatibleUploader, reloads
 * the bucket list through LoadS3CompatibleBucketsCommand, and opens help links. On Loaded the
 * stored key is decrypted into the box and ShowFreePlan is read from the uploader's IsRestricted
 * flag. Each later edit writes the key back and updates PasswordIsNullOrEmpty.
 */
using Amazon;
using Microsoft.WindowsAPICodePack.Taskbar;
using Garsatra.GoogleAnalytics.GoogleAnalyticsProvider;
using Garsatra.Helpers;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Services.AmazonS3;
using Garsatra.Services.AmazonS3.CommandHandlers;
using Garsatra.Services.S3Compatible;
using Garsatra.Services.S3Compatible.Commands;
using Garsatra.Services.S3Compatible.CommandHandlers;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Garsatra.Settings.AccountSettings
{
    /// <summary>
    /// Interaction logic for S3CompatibleTab.xaml
    /// </summary>
    public partial class S3CompatibleTab : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        private bool _showFreePlan;

        public bool ShowFreePlan
        {
            get { return _showFreePlan; }
            set
            {
                // Skips PropertyChanged when the value is unchanged.
                if (value == _showFreePlan) return;
                _showFreePlan = value;
                OnPropertyChanged();
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
        }

        /// <summary>
        /// The default is computed once, when the class's static fields are initialized, from the
        /// key stored at that moment. Every instance shares that default until
        /// passS3_PasswordChanged sets its own value.
        /// </summary>
        public static readonly DependencyProperty PasswordIsNullOrEmptyProperty =
            DependencyProperty.Register("PasswordIsNullOrEmpty", typeof(bool), typeof(S3CompatibleTab),
                new PropertyMetadata(string.IsNullOrEmpty(CryptoHelper.Decrypt(Properties.S3Compatible.Default.SecretAccessKey))));
        public bool PasswordIsNullOrEmpty
        {
            get { return (bool)GetValue(PasswordIsNullOrEmptyProperty); }
            set { SetValue(PasswordIsNullOrEmptyProperty, value); }
        }
        public S3CompatibleTab()
        {
            InitializeComponent();
        }

        private void passS3_PasswordChanged(object sender, RoutedEventArgs e)
        {
            Properties.S3Compatible.Default.SecretAccessKey = CryptoHelper.Encrypt(PassS3.Password);
            // Updating the flag together with the stored key keeps PasswordIsNullOrEmpty in step
            // with the box. Setting PassS3.Password on Loaded raises PasswordChanged and runs this
            // handler too, which refreshes the flag for the loaded key.
            PasswordIsNullOrEmpty = string.IsNullOrEmpty(PassS3.Password);
        }

        private async void testS3_Click(object sender, RoutedEventArgs e)
        {
            // Disabling the tab during the await stops another test from starting before this one
            // finishes.
            IsEnabled = false;
            var result = await S3CompatibleUploader.Instance.CheckConnection();
            GoogleAnalytics.GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_account", "S3Compatible", result ? "test_connection_successful" : "test_connection_fail");
            // On failure the notification uses the Notify_FailListS3Buckets text.
            NotificationManager.ShowSimpleText(result ? LanguageManager.Instance.Settings_TestConnectionSuccess : LanguageManager.Instance.Notify_FailListS3Buckets, null, 3000);
            IsEnabled = true;
        }

        private void refreshBuckets_Click(object sender, RoutedEventArgs e)
        {
            var command = new LoadS3CompatibleBucketsCommand();
            // The command runs synchronously inside the click handler, and its outcome is not
            // checked here.
            command.Execute();
        }

        private void S3CompatibleTab_OnLoaded(object sender, RoutedEventArgs e)
        {
            PassS3.Password = CryptoHelper.Decrypt(Properties.S3Compatible.Default.SecretAccessKey);
            // This is evaluated again on each load, so a dismissed free-plan notice comes back if
            // the uploader is still restricted.
            ShowFreePlan = S3CompatibleUploader.Instance.IsRestricted;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // For a Russian UI, "/?lang=ru" is appended to the target. A failed launch is
                // reported as a notification with the URI instead of throwing.
                Process.Start(e.Uri?.ToString() + (Garsatra.Properties.Settings.Default.Language == Garsatra.Entities.Settings.Dictionary.Russian ? "/?lang=ru" : string.Empty));
            }
            catch
            {
                NotificationManager.ShowSimpleText(string.Format(LanguageManager.Instance.Notify_CantNavigate, e.Uri));
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Only this tab's flag is cleared; the uploader's IsRestricted is unchanged.
            ShowFreePlan = false;
        }
    }
}
