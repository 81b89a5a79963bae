/*
 * Backs the general settings page. It toggles run-at-startup by writing or removing the registry
 * entry and then storing the flag. It also decides, from the user token and the CanShortLink
 * setting, whether the short-link option and its tip are shown. Listeners on both settings objects
 * re-raise the two visibility properties when either input changes.
 */
using System.ComponentModel;
using Garsatra.Infrastructure.Commands;

using GarsatraSettings = Garsatra.Properties.Settings;
using GarsatraUserSettings = Garsatra.Properties.Garsatra;
using DefaultPropertyChanged = Garsatra.ViewModels.Base.DefaultPropertyChanged;

namespace Garsatra.ViewModels.UserControls.Settings
{
    public class GeneralControlViewModel : DefaultPropertyChanged
    {
        public GeneralControlViewModel()
        {
            GarsatraSettings.Default.PropertyChanged += UpdateSettings;
            GarsatraUserSettings.Default.PropertyChanged += UpdateUserSettings;
        }

        public bool IsRunAtStartup
        {
            get => GarsatraSettings.Default.IsRunAtStartup;
            set
            {
                // The registry command runs before the setting is stored, and the stored flag is
                // what the getter reports.
                if (value)
                {
                    new WriteStartupInRegistryCommand().Execute();
                }
                else
                {
                    new RemoveStartupInRegistryCommand().Execute();
                }

                GarsatraSettings.Default.IsRunAtStartup = value;
                OnPropertyChanged(nameof(IsRunAtStartup));
            }
        }

        /// <summary>
        /// The tip shows only when there is no token and short links are off.
        /// </summary>
        public bool IsShortLinkTipVisible => string.IsNullOrWhiteSpace(GarsatraUserSettings.Default.Token) && !GarsatraSettings.Default.CanShortLink;

        /// <summary>
        /// With no token this is the inverse of CanShortLink; with a token it equals CanShortLink.
        /// For example, no token and CanShortLink false gives true, the same as the tip.
        /// </summary>
        public bool IsShortLinkVisible => string.IsNullOrWhiteSpace(GarsatraUserSettings.Default.Token) ? !GarsatraSettings.Default.CanShortLink : GarsatraSettings.Default.CanShortLink;

        #region Private

        private void UpdateSettings(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GarsatraSettings.Default.CanShortLink))
            {
                OnPropertyChanged(nameof(IsShortLinkTipVisible));
                OnPropertyChanged(nameof(IsShortLinkVisible));
            }
        }

        private void UpdateUserSettings(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GarsatraUserSettings.Default.Token))
            {
                OnPropertyChanged(nameof(IsShortLinkTipVisible));
                OnPropertyChanged(nameof(IsShortLinkVisible));
            }
        }

        #endregion
    }
}
