/*
 * Code-behind for the SFTP account settings tab, which reads and writes the shared SFTP.Default
 * settings object. On load the stored password is decrypted into the password box, and every later
 * edit is encrypted back into settings. A picked or already-stored key file goes through
 * CheckRSAKey, which can prompt for a passphrase and stores the key path only when SFTPUploader
 * accepts the key. ShowFreePlan raises PropertyChanged so XAML bindings follow it; it starts from
 * the uploader's IsRestricted flag and is cleared by a button.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using Garsatra.Entities.Settings;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Properties;
using Garsatra.Services.SFTP;

using Dictionary = Garsatra.Entities.Settings.Dictionary;

namespace Garsatra.Settings.AccountSettings
{
    /// <summary>
    /// Interaction logic for SftpTab.xaml.
    /// </summary>
    public partial class SftpTab : INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// Backing field for ShowFreePlan; false until the Loaded handler copies IsRestricted into
        /// it.
        /// </summary>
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
                // Skipping equal values means bindings are notified only on a real change.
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

        public SftpTab()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by OnPropertyChanged; only ShowFreePlan uses it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Event Handlers

        private void btnRSAKey_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the dialog or the key check is logged and swallowed, so a bad
            // file cannot escape this click handler.
            try
            {
                var fileDialog = new System.Windows.Forms.OpenFileDialog
                    {
                        CheckPathExists = true,
                        CheckFileExists = true
                    };

                // Cancelling the dialog leaves the current key path unchanged.
                if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                var result = SFTPUploader.CheckKeyFile(fileDialog.FileName);
                CheckRSAKey(result, sender, fileDialog.FileName);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
        }

        /// <summary>
        /// Clears the key path together with its passphrase setting; the password setting is left
        /// as it is.
        /// </summary>
        private void btnDeleteRSAKey_Click(object sender, RoutedEventArgs e)
        {
            SFTP.Default.RSAKeyPath = null;
            SFTP.Default.Passphrase = null;
        }

        private void passSFTP_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Runs on every keystroke, so settings always hold the encrypted form of the current
            // box text.
            SFTP.Default.Password = CryptoHelper.Encrypt(passSFTP.Password);
        }

        private async void testSFTP_Click(object sender, RoutedEventArgs e)
        {
            // A configured key is checked again before connecting, which may prompt for its
            // passphrase; any outcome other than Accepted ends the test after CheckRSAKey has
            // shown its message.
            if (!String.IsNullOrEmpty(SFTP.Default.RSAKeyPath))
            {
                var result = SFTPUploader.CheckKeyFile(SFTP.Default.RSAKeyPath);
                CheckRSAKey(result, sender, SFTP.Default.RSAKeyPath);

                if (result != SFTPKeyResponses.Accepted)
                {
                    return;
                }
            }

            // The tab stays disabled while the connection check is awaited, so the test cannot be
            // started twice at once.
            IsEnabled = false;
            bool checkResult = await SFTPUploader.Instance.CheckConnection();
            GoogleAnalytics.GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_account", "SFTP", checkResult ? "test_connection_successful" : "test_connection_fail");
            NotificationManager.ShowSimpleText(checkResult ? LanguageManager.Instance.Settings_TestConnectionSuccess : LanguageManager.Instance.Settings_TestConnectionFail);
            IsEnabled = true;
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

        private void SftpTab_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Assigning the box raises PasswordChanged, so the decrypted value is encrypted and
            // written back to settings.
            passSFTP.Password = CryptoHelper.Decrypt(SFTP.Default.Password);
            ShowFreePlan = SFTPUploader.Instance.IsRestricted;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // For Russian UI the suffix "/?lang=ru" is appended to the link. If the URI is
                // null, the target is just that suffix or an empty string, and the start fails
                // into the catch.
                System.Diagnostics.Process.Start(e.Uri?.ToString() + (Properties.Settings.Default.Language == Dictionary.Russian ? "/?lang=ru" : string.Empty));
            }
            catch
            {
                NotificationManager.ShowSimpleText(string.Format(LanguageManager.Instance.Notify_CantNavigate, e.Uri));
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            ShowFreePlan = false;
        }

        /// <summary>
        /// Shows the message for a key check result. Only Accepted writes keyFilePath into
        /// settings; a rejected key keeps the previous path.
        /// </summary>
        private static void CheckRSAKey(SFTPKeyResponses result, object sender, string keyFilePath)
        {
            // An encrypted key opens PasswordWindow, owned by the window containing the clicked
            // control. Confirming it runs the check again; cancelling it returns without a message
            // or a stored path.
            if (result == SFTPKeyResponses.PasswordRequired)
            {
                var dialog = new PasswordWindow
                {
                    Owner = WpfHelper.GetParentWindow((DependencyObject)sender)
                };

                if (dialog.ShowDialog() == true)
                {
                    result = SFTPUploader.CheckKeyFile(keyFilePath);
                }
                else
                {
                    return;
                }
            }

            switch (result)
            {
                // A key that still asks for a passphrase after the retry is reported as a wrong
                // password.
                case SFTPKeyResponses.PasswordRequired:
                case SFTPKeyResponses.WrongPassword:
                    NotificationManager.ShowSimpleText(LanguageManager.Instance.Settings_WrongRSAKeyPassword);
                    break;
                case SFTPKeyResponses.WrongFormat:
                    NotificationManager.ShowSimpleText(LanguageManager.Instance.Settings_WrongRSAKey);
                    break;
                case SFTPKeyResponses.WrongPath:
                    NotificationManager.ShowSimpleText(LanguageManager.Instance.Settings_WrongRSAKeyPath);
                    break;
                case SFTPKeyResponses.Accepted:
                    SFTP.Default.RSAKeyPath = keyFilePath;
                    break;
            }
        }

        #endregion
    }
}
