/*
 * Shows a draggable alert window. The constructor wraps the title, message, button text and
 * optional click action in an AlertManagerModel and sets it as the DataContext, and the handlers
 * close the window or start a drag.
 */
using System;
using System.Windows;
using System.Windows.Input;
using NativeHelpers;

namespace Garsatra.Managers.Alert
{
    /// <summary>
    /// Interaction logic for AlertManager.xaml
    /// </summary>
    public partial class AlertManager : PerMonitorDPIWindow
    {
        public AlertManager(string title, string message, string button, Action clickAction = null)
        {
            InitializeComponent();
            DataContext = new AlertManagerModel(title, message, button, clickAction);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which this event provides.
            DragMove();
        }
    }
}
