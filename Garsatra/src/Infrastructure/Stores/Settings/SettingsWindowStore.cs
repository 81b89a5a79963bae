/*
 * Holds the settings window's selected menu, pop-up flag and selected pop-up as static state
 * shared across the application. Every assignment raises one event carrying the changed property's
 * name, so subscribers can tell which value to read again.
 */
using Garsatra.Infrastructure.Entities;

namespace Garsatra.Infrastructure.Stores.Settings
{
    public static class SettingsWindowStore
    {
        #region Event handlers

        public delegate void SettingsWindowStoreHandler(string name);

        public static event SettingsWindowStoreHandler SettingsWindowUpdated;

        #endregion

        #region Methods

        public static SettingsMenu SelectedMenu
        {
            get => _selectedMenu;
            set
            {
                _selectedMenu = value;
                // The name is a string literal, so renaming the property means updating it here
                // and in any handler that compares against it.
                SettingsWindowUpdated?.Invoke("SelectedMenu");
            }
        }

        public static bool IsPopUpOpened
        {
            get => _isPopUpOpened;
            set
            {
                _isPopUpOpened = value;
                SettingsWindowUpdated?.Invoke("IsPopUpOpened");
            }
        }

        public static PopUp SelectedPopUp
        {
            get => _selectedPopUp;
            set
            {
                _selectedPopUp = value;
                SettingsWindowUpdated?.Invoke("SelectedPopUp");
            }
        }

        #endregion
        #region Fields

        /// <summary>
        /// Each starts at its type's default value until first assigned.
        /// </summary>
        private static SettingsMenu _selectedMenu;
        private static bool _isPopUpOpened;
        private static PopUp _selectedPopUp;
        #endregion
    }
}
