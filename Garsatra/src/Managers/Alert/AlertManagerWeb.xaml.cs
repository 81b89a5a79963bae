/*
 * Does the same as AlertManager: it builds an AlertManagerModel from the constructor arguments as
 * the DataContext, closes on click and drags by the title bar.
 */
using NativeHelpers;
using System;
using System.Windows;
using System.Windows.Input;

namespace Garsatra.Managers.Alert
{
    /// <summary>
    /// Interaction logic for AlertManagerWeb.xaml
    /// </summary>
    public partial class AlertManagerWeb : PerMonitorDPIWindow
    {
        public AlertManagerWeb(string title, string message, string button, Action clickAction = null)
        {
            InitializeComponent();
            // The model is shared with AlertManager, so the same ButtonText fallback and command
            // apply here.
            DataContext = new AlertManagerModel(title, message, button, clickAction);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
