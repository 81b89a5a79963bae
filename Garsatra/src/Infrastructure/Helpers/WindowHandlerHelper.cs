using System;
using System.Windows;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Keeps at most one window of the given type: ShowWindow creates it on first use and brings
    /// it forward afterwards. Closing the window releases it, so the next ShowWindow makes a new
    /// one. Both methods must run on the UI thread.
    /// </summary>
    public class WindowHandlerHelper
    {
        private readonly Type _windowType;
        private Window _instance;

        public WindowHandlerHelper(Type windowType)
        {
            _windowType = windowType;
        }

        public void ShowWindow()
        {
            if (_instance == null)
            {
                _instance = (Window)Activator.CreateInstance(_windowType);
                _instance.Closed += (sender, args) => _instance = null;
            }

            _instance.Show();
            if (_instance.WindowState == WindowState.Minimized)
                _instance.WindowState = WindowState.Normal;

            _instance.Activate();
        }

        /// <summary>
        /// Brings the window forward if it is open; otherwise does nothing.
        /// </summary>
        public void Activate()
        {
            _instance?.Activate();
        }
    }
}
