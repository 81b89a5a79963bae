/*
 * Settings tab for hotkeys. It listens for changes on the application settings and re-registers
 * the keys whenever a setting of type HotKeyGesture changes. The reset button ends any key capture
 * still in progress before restoring the default bindings.
 */
using System.ComponentModel;
using System.Windows;
using Garsatra.Entities.Settings;
using Garsatra.Extensions;
using Garsatra.Managers;
using Garsatra.Properties;
using Garsatra.UI.Controls;

namespace Garsatra.Settings
{
    public partial class HotkeyTab
    {
        public HotkeyTab()
        {
            InitializeComponent();
            this.SubscribeAndUnsubscribeSettingsPropertyChanged<HotkeyTab>(Garsatra.Properties.Settings.Default, HotKeyOnPropertyChanged);
            this.SubscribeAndUnsubscribeSettingsPropertyChanged<HotkeyTab>(Garsatra.Properties.Settings.Default, HotKeyOnPropertyChanged);
        }

        void HotKeyOnPropertyChanged(object sender, PropertyChangedEventArgs ea)
        {
            // The changed property is looked up by name through reflection on the sender. Unknown
            // names yield null, and non-hotkey settings are ignored.
            if (sender.GetType().GetProperty(ea.PropertyName)?.PropertyType == typeof(HotKeyGesture))
            {
                KeyManager.ReRegisterKeys();
            }
        }

        void ResetHotkeyBindings_OnClick(object sender, RoutedEventArgs e)
        {
            HotkeyControl.StopAnyAssigning();
            KeyManager.ResetHotkeysToDefault();
        }
    }
}
