/*
 * Shows a draggable welcome window. Its hyperlinks open their target through Process.Start, close
 * the window, or ask WindowsManager to show the account window.
 */
using Garsatra.Managers.Language;
using NativeHelpers;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Garsatra.Managers.Alert
{
    /// <summary>
    /// Interaction logic for WelcomeWindow.xaml
    /// </summary>
    public partial class WelcomeWindow : PerMonitorDPIWindow
    {
        public WelcomeWindow()
        {
            InitializeComponent();
        }

        private void PART_CLOSE_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // If launching the URI throws, the exception is caught and not passed on. A
            // notification is shown in its place, with the URI formatted into the localized
            // message and 3000 passed as the display value.
            try
            {
                Process.Start(e.Uri.ToString());
            }
            catch
            {
                NotificationManager.ShowSimpleText(string.Format(LanguageManager.Instance.Notify_CantNavigate, e.Uri), null, 3000, null);
            }
        }

        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Hyperlink_ShowAccount(object sender, RoutedEventArgs e)
        {
            WindowsManager.ShowAccountWindow();
        }
    }
}
