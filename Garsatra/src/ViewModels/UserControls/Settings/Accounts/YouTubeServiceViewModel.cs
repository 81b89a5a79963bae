/*
 * View model for the YouTube account settings. YouTubeStorage is read from the store's selected
 * service and re-announced on store updates. Its one command opens an external permissions page.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Infrastructure.Storages;
using Garsatra.ViewModels.Base;
using System.Diagnostics;
using System.Windows.Input;

namespace Garsatra.ViewModels.UserControls.Settings.Accounts
{
    public class YouTubeServiceViewModel : DefaultPropertyChanged
    {
        private ICommand _revokeGoogleAccessCommand;

        public YouTubeServiceViewModel()
        {
            AccountControlStore.AccountStoreUpdated += OnAccountStoreUpdated;
        }

        public YouTubeStorage YouTubeStorage => AccountControlStore.SelectedService as YouTubeStorage;

        public ICommand RevokeGoogleAccessCommand =>
            _revokeGoogleAccessCommand ?? (_revokeGoogleAccessCommand = new DelegateCommand { CommandAction = () =>
                {
                    // UseShellExecute lets the operating system open the address in the default
                    // browser. This command changes no stored account state itself.
                    Process.Start(new ProcessStartInfo("https://security.google.com/settings/security/permissions") { UseShellExecute = true });
                }
            });

        private void OnAccountStoreUpdated()
        {
            OnPropertyChanged(nameof(YouTubeStorage));
        }
    }
}
