/*
 * Drives the pop-up that asks for the password of an SFTP private key. On apply, it passes the key
 * path and password of the selected SFtpStorage to SFTPUploader.CheckKeyFile. It then maps the
 * response to a notification and decides whether the pop-up closes. Closing means clearing
 * SettingsWindowStore.IsPopUpOpened. The storage is read from AccountControlStore on every access,
 * and a store update re-raises its change notification.
 */
using System.Windows.Input;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Storages;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.SFTP;
using Garsatra.ViewModels.Base;

namespace Garsatra.ViewModels.UserControls.Settings
{
    public class SFTPPasswordViewModel : DefaultPropertyChanged
    {
        #region Fields

        private ICommand    _closePopUpCommand;
        private ICommand    _applyPasswordCommand;

        #endregion

        #region Constructor

        public SFTPPasswordViewModel()
        {
            // Subscribed once and never removed, so store updates keep reaching this instance.
            AccountControlStore.AccountStoreUpdated += OnAccountStoreUpdated;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null whenever the selected service is not an SFtpStorage; it is looked up again on each
        /// read.
        /// </summary>
        public SFtpStorage SFtpStorage =>
            AccountControlStore.SelectedService as SFtpStorage;

        public ICommand ClosePopUpCommand
        {
            get
            {
                return _closePopUpCommand ?? (_closePopUpCommand = new DelegateCommand { CommandAction = ClosePopUp });
            }
        }

        public ICommand ApplyPasswordCommand
        {
            get
            {
                return _applyPasswordCommand ??
                       (_applyPasswordCommand =
                           new DelegateCommand
                           {
                               CommandAction = () =>
                               {
                                   // Checks the path and password as they stand on the selected
                                   // storage at the moment the command runs.
                                   var response =
                                       SFTPUploader.CheckKeyFile(SFtpStorage.RsaKeyPath, SFtpStorage.RsaKeyPassword);
                                   switch (response)
                                   {
                                       // A missing password and a wrong one get the same message,
                                       // and the pop-up stays open so the user can retry.
                                       // CheckKeyFile reports a missing one as NeedPassword.
                                       case SFTPKeyResponses.NeedPassword:
                                       case SFTPKeyResponses.PasswordRequired:
                                       case SFTPKeyResponses.WrongPassword:
                                           NotificationManager.ShowSimpleText(Strings.Settings_WrongRSAKeyPassword);
                                           break;
                                       // A bad key format cannot be cured by another password, so
                                       // the pop-up closes after the message.
                                       case SFTPKeyResponses.WrongFormat:
                                           NotificationManager.ShowSimpleText(Strings.Settings_WrongRSAKey);
                                           ClosePopUp();
                                           break;
                                       case SFTPKeyResponses.WrongPath:
                                           // The bad path is cleared from the storage so it is not
                                           // kept before the pop-up closes.
                                           SFtpStorage.RsaKeyPath = null;
                                           NotificationManager.ShowSimpleText(Strings.Settings_WrongRSAKeyPath);
                                           ClosePopUp();
                                           break;
                                       // An accepted key closes the pop-up without a notification.
                                       case SFTPKeyResponses.Accepted:
                                           ClosePopUp();
                                           break;
                                       // Any other response leaves the pop-up open and shows
                                       // nothing.
                                       default:
                                           return;
                                   }
                               }
                           });
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only the shared store flag changes; this view model keeps no open or closed state of its
        /// own.
        /// </summary>
        private static void ClosePopUp()
        {
            SettingsWindowStore.IsPopUpOpened = false;
        }

        private void OnAccountStoreUpdated()
        {
            OnPropertyChanged(nameof(SFtpStorage));
        }

        #endregion
    }
}
