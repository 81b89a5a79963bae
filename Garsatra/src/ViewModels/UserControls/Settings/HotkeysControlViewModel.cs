/*
 * Exposes a single command that resets the hotkeys through KeyManager.ResetHotkeysToDefault. The
 * class raises no change notifications of its own.
 */
using System.Windows.Input;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.Managers;
using Garsatra.ViewModels.Base;

using GarsatraSettings = Garsatra.Properties.Settings;

namespace Garsatra.ViewModels.UserControls.Settings
{
    public class HotkeysControlViewModel
    {
        #region Commands

        private ICommand _resetHotkeysCommand;

        public ICommand ResetHotkeysCommand => _resetHotkeysCommand ?? (_resetHotkeysCommand = new DelegateCommand
        {
            CommandAction = KeyManager.ResetHotkeysToDefault
        });

        #endregion
    }
}
