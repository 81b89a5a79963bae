/*
 * Backs the FTP account settings tab. It copies the FTP password between a PasswordBox and the
 * stored FTP settings, runs a connection test through the shared FTPUploader, turns the remote
 * directory into a path with a slash at each end, and opens help links. On Loaded the stored
 * password is decrypted into the box and ShowFreePlan is read from the uploader's IsRestricted
 * flag. After that, each password edit writes back through CryptoHelper.Encrypt, so the settings
 * track the box. ShowFreePlan raises PropertyChanged so bound UI can follow it.
 */
using Microsoft.WindowsAPICodePack.Taskbar;
using Garsatra.GoogleAnalytics.GoogleAnalyticsProvider;
using Garsatra.Helpers;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Services.FTP;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Garsatra.Settings.AccountSettings
{
    /// <summary>
    /// Interaction logic for FtpTab.xaml
    /// </summary>
    public partial class FtpTab : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        private bool _showFreePlan;

        public bool ShowFreePlan
        {
            get { return _showFreePlan; }
            set
            {
                // Returning early on an equal value keeps PropertyChanged from firing when nothing
                // changed.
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

        public FtpTab()
        {
            InitializeComponent();
        }

        private void passFTP_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Runs on every change to the box, so the stored value tracks it as typed. Setting the
            // box on Loaded also passes through here and writes the same password back.
            Properties.FTP.Default.Password = CryptoHelper.Encrypt(passFTP.Password);
        }

        private async void testFTP_Click(object sender, RoutedEventArgs e)
        {
            // The whole tab is disabled while the check is awaited, so a second click cannot start
            // another test in the meantime.
            IsEnabled = false;
            var result = await FTPUploader.Instance.CheckConnection();
            NotificationManager.ShowSimpleText(result ? LanguageManager.Instance.Settings_TestConnectionSuccess : LanguageManager.Instance.Settings_TestConnectionFail, null, 3000);
            GoogleAnalytics.GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_account", "FTP", result ? "test_connection_successful" : "test_connection_fail");
            IsEnabled = true;
        }

        private void FtpTab_OnLoaded(object sender, RoutedEventArgs e)
        {
            passFTP.Password = CryptoHelper.Decrypt(Properties.FTP.Default.Password);
            // This is read again on each Loaded, so a dismissed free-plan notice comes back if the
            // uploader is still restricted the next time the tab loads.
            ShowFreePlan = FTPUploader.Instance.IsRestricted;
        }

        private void UIElement_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Makes the directory start and end with a slash: a null or empty value becomes "/",
            // and "uploads" becomes "/uploads" and then "/uploads/". The empty case must come
            // first, because StartsWith on a null string would throw.
            if (String.IsNullOrEmpty(Garsatra.Properties.FTP.Default.Directory))
            {
                Garsatra.Properties.FTP.Default.Directory = "/";
            }

            if (!Garsatra.Properties.FTP.Default.Directory.StartsWith("/"))
            {
                Garsatra.Properties.FTP.Default.Directory = Garsatra.Properties.FTP.Default.Directory.Insert(0, "/");
            }

            if (!Garsatra.Properties.FTP.Default.Directory.EndsWith("/"))
            {
                Garsatra.Properties.FTP.Default.Directory = Garsatra.Properties.FTP.Default.Directory.Insert(Garsatra.Properties.FTP.Default.Directory.Length, "/");
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // When the UI language is Russian, "/?lang=ru" is appended to the link target
                // before it is passed to Process.Start. Any failure to start is shown as a
                // notification that includes the URI.
                Process.Start(e.Uri?.ToString() + (Garsatra.Properties.Settings.Default.Language == Garsatra.Entities.Settings.Dictionary.Russian ? "/?lang=ru" : string.Empty));
            }
            catch
            {
                NotificationManager.ShowSimpleText(string.Format(LanguageManager.Instance.Notify_CantNavigate, e.Uri));
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Clears the free-plan flag for this tab instance only; the uploader's IsRestricted is
            // not touched.
            ShowFreePlan = false;
        }
    }
}
