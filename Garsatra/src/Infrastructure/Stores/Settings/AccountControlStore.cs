/*
 * Keeps the currently selected account storage in one static property and notifies subscribers
 * through a parameterless event whenever it is assigned.
 */
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;

namespace Garsatra.Infrastructure.Stores.Settings
{
    public static class AccountControlStore
    {
        #region Event handlers

        public delegate void AccountStoreHandler();

        public static event AccountStoreHandler AccountStoreUpdated;

        #endregion

        #region Methods

        public static ServiceStorage SelectedService
        {
            get => _selectedService;
            // Fires on every assignment, even of the same value; handlers get no argument and must
            // read SelectedService themselves.
            set
            {
                _selectedService = value;
                AccountStoreUpdated?.Invoke();
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Starts on the service returned by ServiceStorageHelper.GetGarsatraService.
        /// </summary>
        private static ServiceStorage _selectedService = ServiceStorageHelper.GetGarsatraService();

        #endregion
    }
}
