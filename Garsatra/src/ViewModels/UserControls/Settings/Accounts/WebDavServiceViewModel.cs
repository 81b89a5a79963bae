/*
 * View model for the WebDAV account settings. WebDavStorage is cast from
 * AccountControlStore.SelectedService on every read, and its notification is re-raised whenever
 * the store reports an update. The single command tests the connection with the test button
 * disabled during the check.
 */
using AsyncAwaitBestPractices.MVVM;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.WebDAV;
using Garsatra.ViewModels.Base;
using System.Threading.Tasks;
using Garsatra.Properties;

namespace Garsatra.ViewModels.UserControls.Settings.Accounts
{
    public class WebDavServiceViewModel : DefaultPropertyChanged
    {
        private IAsyncCommand _checkWebdavConnectionCommand;

        public WebDavServiceViewModel()
        {
            AccountControlStore.AccountStoreUpdated += OnAccountStoreUpdated;
        }

        /// <summary>
        /// Null when the selected service is not a WebDavStorage.
        /// </summary>
        public WebDavStorage WebDavStorage => AccountControlStore.SelectedService as WebDavStorage;

        public IAsyncCommand CheckWebdavConnectionCommand =>
            _checkWebdavConnectionCommand ?? (_checkWebdavConnectionCommand = new AsyncCommand(CheckWebdavConnection));

        private async Task CheckWebdavConnection()
        {
            // The button is disabled while the check is awaited and is enabled again once the
            // success or failure notice has been shown.
            WebDavStorage.IsTestButtonActive = false;
            var result = await WebDAVUploader.Instance.CheckConnection(WebDavStorage);
            NotificationManager.ShowSimpleText(result ? Strings.Settings_TestConnectionSuccess : Strings.Settings_TestConnectionFail);
            WebDavStorage.IsTestButtonActive = true;
        }

        private void OnAccountStoreUpdated()
        {
            OnPropertyChanged(nameof(WebDavStorage));
        }
    }
}
