/*
 * View model for the SFTP account settings, including an RSA key file. SFtpStorage is cast from
 * AccountControlStore.SelectedService on every read and is re-announced when the store updates.
 * Picking a key file validates it with an empty password, and CheckRsaKey then decides what is
 * stored and whether the password popup opens. Testing the connection first re-validates any
 * stored key with its stored password and stops unless the key is Accepted. It then disables the
 * test button, awaits the connection check and shows the result.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.SFTP;
using Garsatra.ViewModels.Base;
using System;
using System.Windows.Forms;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using System.Threading.Tasks;
using Garsatra.Properties;
using Garsatra.Services.Managers;

namespace Garsatra.ViewModels.UserControls.Settings.Accounts
{
    public class SFTPServiceViewModel : DefaultPropertyChanged
    {
        private IAsyncCommand _checkSftpConnectionCommand;
        private ICommand _setRsaKeyPathCommand;
        private ICommand _clearRsaKeyCommand;

        public SFTPServiceViewModel()
        {
            AccountControlStore.AccountStoreUpdated += OnAccountStoreUpdated;
        }

        public SFtpStorage SFtpStorage => AccountControlStore.SelectedService as SFtpStorage;

        public IAsyncCommand CheckSftpConnectionCommand =>
            _checkSftpConnectionCommand ?? (_checkSftpConnectionCommand = new AsyncCommand(CheckSftpConnection));

        public ICommand SetRsaKeyPathCommand =>
            _setRsaKeyPathCommand ?? (_setRsaKeyPathCommand = new DelegateCommand { CommandAction = () =>
                {
                    try
                    {
                        // The dialog only accepts a path and a file that exist.
                        var dialog = new OpenFileDialog { CheckPathExists = true, CheckFileExists = true };
                        if (dialog.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }

                        // The first check uses an empty password, so an encrypted key comes back
                        // as NeedPassword or WrongPassword, and CheckRsaKey then opens the
                        // password popup.
                        var result = SFTPUploader.CheckKeyFile(dialog.FileName, string.Empty);
                        CheckRsaKey(result, dialog.FileName);
                    }
                    catch (Exception ex)
                    {
                        // Errors while picking or checking the file are only logged. The user gets
                        // no notification.
                        LogManager.WriteExceptionToLog(ex);
                    }
                }
            });

        public ICommand ClearRsaKeyCommand =>
            _clearRsaKeyCommand ?? (_clearRsaKeyCommand = new DelegateCommand { CommandAction = () =>
                {
                    // The path and password are cleared together, so no password stays behind
                    // without its key.
                    SFtpStorage.RsaKeyPath = null;
                    SFtpStorage.RsaKeyPassword = null;
                }
            });

        private async Task CheckSftpConnection()
        {
            // With no key path set, key validation is skipped and the connection test runs
            // directly.
            if (!string.IsNullOrEmpty(SFtpStorage.RsaKeyPath))
            {
                var keyFileCheckResult = SFTPUploader.CheckKeyFile(SFtpStorage.RsaKeyPath, SFtpStorage.RsaKeyPassword);
                CheckRsaKey(keyFileCheckResult, SFtpStorage.RsaKeyPath, SFtpStorage.RsaKeyPassword);

                // Any result other than Accepted ends here, after CheckRsaKey has already shown
                // the popup or a message.
                if (keyFileCheckResult != SFTPKeyResponses.Accepted)
                {
                    return;
                }
            }

            SFtpStorage.IsTestButtonActive = false;
            var result = await SFTPUploader.Instance.CheckConnection(SFtpStorage);
            NotificationManager.ShowSimpleText(result ? Strings.Settings_TestConnectionSuccess : Strings.Settings_TestConnectionFail);
            SFtpStorage.IsTestButtonActive = true;
        }

        /// <summary>
        /// Maps a key-check result to the stored path and password. NeedPassword and WrongPassword
        /// keep the path, clear the password and open the SFTPPassword popup. WrongFormat shows a
        /// message and changes nothing. WrongPath clears the path but keeps the password. Accepted
        /// stores both values. From the file dialog keyFilePassword defaults to null, so an
        /// Accepted key is stored with a null password even though it was checked with an empty
        /// one.
        /// </summary>
        private void CheckRsaKey(SFTPKeyResponses result, string keyFilePath, string keyFilePassword = null)
        {
            switch (result)
            {
                case SFTPKeyResponses.NeedPassword:
                case SFTPKeyResponses.WrongPassword:
                    SetRsaPathAndPassword(keyFilePath, null);
                    // The popup is flagged open and then told which popup to show.
                    SettingsWindowStore.IsPopUpOpened = true;
                    SettingsWindowStore.SelectedPopUp = PopUp.SFTPPassword;
                    break;
                case SFTPKeyResponses.WrongFormat:
                    NotificationManager.ShowSimpleText(Strings.Settings_WrongRSAKey);
                    break;
                case SFTPKeyResponses.WrongPath:
                    SetRsaPathAndPassword(null, keyFilePassword);
                    NotificationManager.ShowSimpleText(Strings.Settings_WrongRSAKeyPath);
                    break;
                case SFTPKeyResponses.Accepted:
                    SetRsaPathAndPassword(keyFilePath, keyFilePassword);
                    break;
            }
        }

        private void SetRsaPathAndPassword(string path, string password)
        {
            SFtpStorage.RsaKeyPath = path;
            SFtpStorage.RsaKeyPassword = password;
        }

        private void OnAccountStoreUpdated()
        {
            OnPropertyChanged(nameof(SFtpStorage));
        }
    }
}
