/*
 * Code-behind for the alert window: it copies PasswordBox input into the view model's
 * DialogResult, maps Enter to the OK command, and maps Escape to cancel or close.
 */
using System.Windows;
using System.Windows.Input;
using Garsatra.Infrastructure.FilePicker;
using Garsatra.ViewModels;

namespace Garsatra.Views
{
    public partial class AlertWindow : Window
    {
        /// <summary>
        /// Assumes DataContext holds an AlertViewModel; any other type makes the cast throw.
        /// </summary>
        private AlertViewModel ViewModel => (AlertViewModel)DataContext;

        public AlertWindow()
        {
            InitializeComponent();
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ViewModel.Parameters.DialogResult.TextboxText = ((PasswordBox)sender).Password;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key;

            if (key == Key.Enter)
            {
                e.Handled = true;
                OkButton.Command.Execute(null);
            }

            if (key != Key.Escape)
            {
                return;
            }

            e.Handled = true;

            // Without a cancel callback the window just closes, so ClickedButton keeps the Cancel
            // value the view model set.
            if (ViewModel.Parameters.CancelButtonAction != null)
            {
                CancelButton.Command.Execute(null);
            }
            else
            {
                Close();
            }
        }
    }
}
