using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.ViewModels.Base;

namespace Garsatra.ViewModels
{
    /// <summary>
    /// View model for the settings window: the page and the pop-up live in SettingsWindowStore, so
    /// whoever sets them there (WindowsManager, the tabs) changes what the window shows.
    /// </summary>
    public class SettingsWindowViewModel : DefaultPropertyChanged
    {
        public SettingsWindowViewModel()
        {
            SettingsWindowStore.SettingsWindowUpdated += OnSettingsWindowUpdated;
        }

        public SettingsMenu SelectedMenu
        {
            get => SettingsWindowStore.SelectedMenu;
            set => SettingsWindowStore.SelectedMenu = value;
        }

        public bool IsPopUpOpened => SettingsWindowStore.IsPopUpOpened;

        public PopUp SelectedPopUp => SettingsWindowStore.SelectedPopUp;

        /// <summary>
        /// The store names the changed property the same as this view model does.
        /// </summary>
        private void OnSettingsWindowUpdated(string name)
        {
            OnPropertyChanged(name);
        }
    }
}
