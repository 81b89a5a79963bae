/*
 * Window for proxy settings that keeps the password box in step with the encrypted Proxy.Password
 * setting and lets a numeric box accept digits only.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using NativeHelpers;
using Core.Data.Helpers;

namespace Garsatra.Settings
{
    public partial class ProxyParameters : PerMonitorDPIWindow
    {
        public ProxyParameters()
        {
            InitializeComponent();
        }

        private void TbProxyPassword_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Setting Password in the load handler also raises PasswordChanged, so the loaded
            // value is encrypted and written straight back.
            Service.Core.Properties.Settings.Default.Proxy.Password =
                CryptoHelper.Encrypt(tbProxyPassword.Password, nameof(TbProxyPassword_OnPasswordChanged));
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of non-digit characters, so "5" passes while "a" or "-"
            // is blocked by marking the input as handled.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void ProxyParameters_OnLoaded(object sender, RoutedEventArgs e)
        {
            tbProxyPassword.Password = CryptoHelper.Decrypt(Service.Core.Properties.Settings.Default.Proxy.Password,
                nameof(ProxyParameters_OnLoaded));
        }
    }
}
