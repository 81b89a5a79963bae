/*
 * Opens alert windows: Show runs on the application's UI dispatcher, so worker threads can call
 * it, and opens a non-modal window, while ShowDialog opens a modal window on the calling thread.
 */
using Garsatra.Infrastructure;
using Garsatra.Views.Windows.Alert;
using System;

namespace Garsatra.Services.Managers
{
    public class WPFAlertProvider : IAlertProvider
    {
        public void Show(AlertParameters parameters)
        {
            System.Windows.Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>(_ =>
            {
                new AlertWindow(parameters).Show();
            }), null);
        }

        public void ShowDialog(AlertParameters parameters)
        {
            new AlertWindow(parameters).ShowDialog();
        }
    }
}
