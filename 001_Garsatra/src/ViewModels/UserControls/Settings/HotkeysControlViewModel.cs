using System.ComponentModel;
using System.Windows.Input;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Services.Managers;
using Garsatra.ViewModels.Base;

using GarsatraSettings = Garsatra.Properties.Settings;

namespace Garsatra.ViewModels.UserControls.Settings
{
    /// <summary>
    /// View model for the hotkey panel: resets all hotkeys to defaults, and registers the keys
    /// again whenever a hotkey setting changes.
    /// </summary>
    public class HotkeysControlViewModel
    {
        public HotkeysControlViewModel()
        {
            GarsatraSettings.Default.PropertyChanged += UpdateSettings;
        }

        #region Commands

        private ICommand _resetHotkeysCommand;

        public ICommand ResetHotkeysCommand => _resetHotkeysCommand ?? (_resetHotkeysCommand = new DelegateCommand
        {
            CommandAction = KeyManager.ResetHotkeysToDefault
        });

        #endregion

        #region Private

        /// <summary>
        /// Only settings of type HotKeyGesture re-register the keys, so a gesture set on this page
        /// works at once.
        /// </summary>
        private void UpdateSettings(object sender, PropertyChangedEventArgs e)
        {
            if (sender.GetType().GetProperty(e.PropertyName)?.PropertyType == typeof(HotKeyGesture))
            {
                KeyManager.ReRegisterKeys();
            }
        }

        #endregion
    }
}
