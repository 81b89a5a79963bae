/*
 * Hosts the application's hidden main window. Its constructor creates the native window handle,
 * stores it for other components, registers global hotkeys and reopens the menu after a required
 * login. Once the handle source exists, the window is handed to the message server.
 */
using System;
using System.Windows;
using Hardcodet.Wpf.TaskbarNotification;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Extensions;
using Garsatra.Properties;
using Garsatra.Services.AppDataExchange;
using Garsatra.Services.Managers;

namespace Garsatra.Views.Windows
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // Showing and then hiding creates the native handle without leaving the window
            // visible, so the handle saved below is real.
            Show();
            Hide();

            MainWindowManager.SaveMainWindwHandle((int)WindowExtensions.GetWindowHandle(this));

            KeyManager.RegisterKeys();

            LoginManager.OnLoggedIn += (sender, args) =>
            {
                if (Settings.Default.SgsState == SgsState.LoginRequired)
                {
                    WPFContextMenuWindow.GetInstance().ShowMenu();
                }
            };
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Called here because the window's native source is only guaranteed to exist after
            // base initialization.
            MessageServer.Init(this);
        }

        /// <summary>
        /// Open list menu
        /// </summary>
        private void OpenContextMenu(object sender, RoutedEventArgs e)
        {
            if (Settings.Default.SgsState == SgsState.Banned)
            {
                AlertManager.ShowCommercialAlert();
            }

            // Unlike the drop zone, which places the menu next to its own window, this shows it at
            // the mouse pointer.
            WPFContextMenuWindow.GetInstance().ShowNearMouse();
        }
    }
}
