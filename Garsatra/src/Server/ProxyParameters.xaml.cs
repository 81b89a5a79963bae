/*
 * A dialog that edits the proxy settings held in the shared SettingsManager. Window_Loaded fills
 * the controls from the settings. OK copies the controls back, saves and closes. Cancel closes
 * without writing anything.
 */
using System.Windows;
using Garsatra.Settings;
using Core.Data.Helpers;

namespace Garsatra.Server
{
    /// <summary>
    /// Interaction logic for ProxyParameters.xaml
    /// </summary>
    public partial class ProxyParameters : Window
    {
        public ProxyParameters()
        {
            InitializeComponent();
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // A check box left in the indeterminate (null) state counts as unchecked.
            SettingsManager.Instance.UseProxy = chkUseProxy.IsChecked ?? false;
            SettingsManager.Instance.Proxy_UseDefault = chkDefaultProxy.IsChecked ?? false;
            SettingsManager.Instance.Proxy_Host = tbProxyHost.Text;
            SettingsManager.Instance.Proxy_Port = tbProxyPort.Text;
            SettingsManager.Instance.Proxy_Username = tbProxyUser.Text;
            // The password is stored encrypted and decrypted again in Window_Loaded. This side and
            // that one must change together, or the saved value no longer round-trips.
            SettingsManager.Instance.Proxy_Password = CryptoHelper.Encrypt(tbProxyPassword.Password);
            // Save runs before Close, so the settings are written even though the window then goes
            // away.
            SettingsManager.Instance.Save();
            Close();
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            chkUseProxy.IsChecked = SettingsManager.Instance.UseProxy;
            chkDefaultProxy.IsChecked = SettingsManager.Instance.Proxy_UseDefault;
            tbProxyHost.Text = SettingsManager.Instance.Proxy_Host;
            tbProxyPort.Text = SettingsManager.Instance.Proxy_Port;
            tbProxyUser.Text = SettingsManager.Instance.Proxy_Username;
            tbProxyPassword.Password = CryptoHelper.Decrypt(SettingsManager.Instance.Proxy_Password);
        }
    }
}
