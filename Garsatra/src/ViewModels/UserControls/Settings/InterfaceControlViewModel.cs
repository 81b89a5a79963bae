/*
 * Applies the interface language. When the Language setting changes, the new value is passed to
 * the WPFLocalizeExtension SetCultureCommand so that localized bindings switch culture. The class
 * holds no bindable state, only this listener.
 */
using System.ComponentModel;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.ViewModels.Base;
using WPFLocalizeExtension.Engine;

using GarsatraSettings = Garsatra.Properties.Settings;

namespace Garsatra.ViewModels.UserControls.Settings
{
    public class InterfaceControlViewModel
    {
        public InterfaceControlViewModel()
        {
            GarsatraSettings.Default.PropertyChanged += UpdateSettings;
        }

        private void UpdateSettings(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GarsatraSettings.Default.Language))
            {
                LocalizeDictionary.Instance.SetCultureCommand.Execute(GarsatraSettings.Default.Language);
            }
        }
    }
}
