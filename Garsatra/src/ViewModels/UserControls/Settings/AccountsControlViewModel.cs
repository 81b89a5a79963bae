/*
 * Backs the accounts settings page. It lists the configured services through a filtered default
 * view over the settings' services collection, and it keeps the selected service in the shared
 * AccountControlStore. The Garsatra account is exposed on its own through GarsatraStorage. The
 * constructor subscribes to both settings objects, the license manager and the account store, and
 * each handler raises PropertyChanged for the properties that depend on what changed, so bindings
 * re-read them. Commands select a service, make one the default by storing its Id in settings, or
 * open the service-picker pop-up through SettingsWindowStore.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Infrastructure.Storages;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.ViewModels.Base;

using GarsatraSettings = Garsatra.Properties.Settings;
using LicenseManager = Garsatra.Services.Managers.LicenseManager;

namespace Garsatra.ViewModels.UserControls.Settings
{
    public class AccountsControlViewModel : DefaultPropertyChanged
    {
        public AccountsControlViewModel()
        {
            // On a first run there is no collection yet, and so no view to filter; this creates it.
            ServiceStorageHelper.GetGarsatraService();
            // The Garsatra service is filtered out of the list because it is exposed separately
            // through GarsatraStorage.
            ItemsView.Filter = o => Filter(o as ServiceStorage);

            GarsatraSettings.Default.PropertyChanged += UpdateSettings;
            Properties.Garsatra.Default.PropertyChanged += UpdateUserSettings;

            LicenseManager.UpdateSettings += LicenseManagerOnUpdateSettings;
            AccountControlStore.AccountStoreUpdated += OnAccountStoreUpdated;
        }

        /// <summary>
        /// The selection lives in AccountControlStore rather than in this class, so every view
        /// model reading the store sees the same service. The store's AccountStoreUpdated event is
        /// what makes this property re-notify.
        /// </summary>
        public ServiceStorage SelectedService
        {
            get => AccountControlStore.SelectedService;
            set => AccountControlStore.SelectedService = value;
        }

        /// <summary>
        /// Returns the default view that WPF keeps for the current collection object. When the
        /// settings hold a new collection, this yields a different view, which is why
        /// UpdateSettings sets the filter again.
        /// </summary>
        public ICollectionView ItemsView => CollectionViewSource.GetDefaultView(GarsatraSettings.Default.ServicesCollection);

        public GarsatraStorage GarsatraStorage => ServiceStorageHelper.GetGarsatraService();

        /// <summary>
        /// Read through on each get. LicenseManagerOnUpdateSettings raises the change so the
        /// binding re-reads it.
        /// </summary>
        public bool IsUserBanned => LicenseManager.BannedAccount;

        #region Commands

        private ICommand _selectServiceCommand;
        private ICommand _setDefaultServiceCommand;
        private ICommand _showSelectServiceWindowCommand;

        public ICommand SelectServiceCommand => _selectServiceCommand ?? (_selectServiceCommand = new DelegateCommand
        {
            CommandActionWithParameter = parameter =>
            {
                // Any parameter that is not a ServiceStorage, null included, is ignored and the
                // selection stays as it was.
                if (parameter is not ServiceStorage service)
                {
                    return;
                }

                SelectedService = service;
            }
        });

        public ICommand SetDefaultServiceCommand => _setDefaultServiceCommand ?? (_setDefaultServiceCommand = new DelegateCommand
        {
            CommandActionWithParameter = parameter =>
            {
                if (parameter is not ServiceStorage service)
                {
                    return;
                }

                // Only the Id is stored. The resulting DefaultService change reaches
                // UpdateSettings, which re-reads the Garsatra entry and refreshes the list.
                GarsatraSettings.Default.DefaultService = service.Id;
            }
        });

        public ICommand ShowSelectServiceWindow => _showSelectServiceWindowCommand ?? (_showSelectServiceWindowCommand = new DelegateCommand
        {
            CommandAction = () =>
            {
                // Sets which pop-up to show before opening it, so whatever reacts to IsPopUpOpened
                // finds the service picker already selected.
                SettingsWindowStore.SelectedPopUp = PopUp.SelectService;
                SettingsWindowStore.IsPopUpOpened = true;
            }
        });

        #endregion

        #region Private

        /// <summary>
        /// Keeps every entry except the one whose Service is ServicesMenu.Garsatra.
        /// </summary>
        private bool Filter(ServiceStorage service) => service.Service != ServicesMenu.Garsatra;

        private void UpdateSettings(object sender, PropertyChangedEventArgs e)
        {
            // Both the collection and the default service change what is shown, so either one
            // re-reads GarsatraStorage and re-applies the filter.
            if (e.PropertyName == nameof(GarsatraSettings.Default.ServicesCollection))
            {
                // A new collection (resetting all settings leaves none) has a view of its own,
                // which gets the Garsatra entry and the filter again.
                ServiceStorageHelper.GetGarsatraService();
                ItemsView.Filter = o => Filter(o as ServiceStorage);
                OnPropertyChanged(nameof(ItemsView));
                OnPropertyChanged(nameof(GarsatraStorage));
            }

            if (e.PropertyName == nameof(GarsatraSettings.Default.DefaultService))
            {
                OnPropertyChanged(nameof(GarsatraStorage));
                // The collection object is unchanged here, so refreshing the existing view is
                // enough to re-run the filter.
                ItemsView.Refresh();
            }
        }

        private void UpdateUserSettings(object sender, PropertyChangedEventArgs e)
        {
            // Both the name and the token feed the Garsatra entry, so a change to either one
            // re-notifies GarsatraStorage.
            if (e.PropertyName == nameof(Properties.Garsatra.Default.UserName))
            {
                OnPropertyChanged(nameof(GarsatraStorage));
            }

            if (e.PropertyName == nameof(Properties.Garsatra.Default.Token))
            {
                OnPropertyChanged(nameof(GarsatraStorage));
            }
        }

        private void LicenseManagerOnUpdateSettings()
        {
            OnPropertyChanged(nameof(IsUserBanned));
        }

        private void OnAccountStoreUpdated()
        {
            OnPropertyChanged(nameof(SelectedService));
        }

        #endregion
    }
}
