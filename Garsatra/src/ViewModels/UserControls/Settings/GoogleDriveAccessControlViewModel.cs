/*
 * Backs the Google Drive access-level pop-up for the service currently selected in
 * AccountControlStore. It exposes the chosen access level and a matching hint text. Confirming
 * closes the pop-up, checks the connection and then lists the folders. Cancelling, or a failed
 * connection check, removes the storage through CommonCommands. The store's update event re-raises
 * every derived property.
 */
using System.Windows.Input;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Commands;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Infrastructure.Storages;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Google_Drive;
using Garsatra.ViewModels.Base;
using AsyncAwaitBestPractices.MVVM;

namespace Garsatra.ViewModels.UserControls.Settings
{
    internal class GoogleDriveAccessControlViewModel : DefaultPropertyChanged
    {
        public GoogleDriveAccessControlViewModel()
        {
            AccountControlStore.AccountStoreUpdated += OnAccountStoreUpdated;
        }
        /// <summary>
        /// Null when the selected service is not a GoogleDriveStorage; SelectedAccess then reads as
        /// SingleFolder.
        /// </summary>
        public GoogleDriveStorage GoogleDriveStorage => AccountControlStore.SelectedService as GoogleDriveStorage;

        public string HintText => SelectedAccess == GoogleDriveAccess.SingleFolder ? Strings.GoogleDrive_AccessHintSingle : Strings.GoogleDrive_AccessHintFull;

        public GoogleDriveAccess SelectedAccess
        {
            get => GoogleDriveStorage?.AccessLevel ?? GoogleDriveAccess.SingleFolder;
            set
            {
                GoogleDriveStorage.AccessLevel = value;
                OnPropertyChanged(nameof(HintText));
                // Assigns the same storage back to the store, so the store's own change handling
                // runs for the new access level.
                AccountControlStore.SelectedService = GoogleDriveStorage;
            }
        }

        #region Commands

        private ICommand _closePopUpCommand;
        private IAsyncCommand _selectAccessCommand;

        public ICommand CancelSelectCommand => _closePopUpCommand ?? (_closePopUpCommand = new DelegateCommand
        {
            CommandAction = () =>
            {
                // Cancelling removes the storage as well as closing the pop-up.
                RemoveService();
                ClosePopUp();
            }
        });

        public IAsyncCommand SelectAccessCommand => _selectAccessCommand ?? (_selectAccessCommand = new AsyncCommand(SelectAccess));

        #endregion

        #region Private

        private void ClosePopUp()
        {
            SettingsWindowStore.IsPopUpOpened = false;
        }

        private void RemoveService()
        {
            CommonCommands.RemoveSelectedServiceCommand.Execute(GoogleDriveStorage);
        }

        private async System.Threading.Tasks.Task SelectAccess()
        {
            // The pop-up is closed before the network calls start, so it is not left open while
            // they run.
            ClosePopUp();

            var isSuccess = await GoogleDriveUploader.Instance.CheckConnection(GoogleDriveStorage);

            // A failed check shows a failure notice and removes the storage, and no folders are
            // listed.
            if (!isSuccess)
            {
                NotificationManager.ShowSimpleText(Strings.Settings_TestConnectionFail);
                RemoveService();
                return;
            }

            await GoogleDriveUploader.Instance.ListFoldersAndFill(GoogleDriveStorage);

            // Brings the settings window forward once the folders have been filled.
            WindowsManager.ActivateSettingsWindow();
        }

        private void OnAccountStoreUpdated()
        {
            OnPropertyChanged(nameof(GoogleDriveStorage));
            OnPropertyChanged(nameof(SelectedAccess));
            OnPropertyChanged(nameof(HintText));
        }
        #endregion
    }
}
