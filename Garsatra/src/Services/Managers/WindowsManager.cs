/*
 * Opens or brings forward the settings and latest uploads windows, moving each call onto the main
 * thread through MainCommand.ExecuteInMainThread.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Views.Windows;

namespace Garsatra.Services.Managers
{
    public static class WindowsManager
    {
        /// <summary>
        /// One handler per window type, created once and kept for the app's lifetime, so repeated
        /// calls reuse the same handler.
        /// </summary>
        private static readonly WindowHandlerHelper SettingsHandler = new WindowHandlerHelper(typeof(SettingsWindow));
        private static readonly WindowHandlerHelper LatestUploadsHandler = new WindowHandlerHelper(typeof(LatestUploadsWindow));

        public static void ShowSettingsWindow(SettingsMenu setting)
        {
            // The setting is captured in the lambda, so the menu is chosen on the main thread
            // right after the window is shown.
            MainCommand.ExecuteInMainThread(() => TryShowSettingsWindow(setting));
        }

        public static void ShowLatestUploadsWindow()
        {
            MainCommand.ExecuteInMainThread(TryShowLatestUploadsWindow);
        }

        public static void ActivateSettingsWindow()
        {
            MainCommand.ExecuteInMainThread(TryActivateSettingsWindow);
        }

        private static void TryShowSettingsWindow(SettingsMenu setting)
        {
            SettingsHandler.ShowWindow();
            SettingsWindowStore.SelectedMenu = setting;
        }

        private static void TryShowLatestUploadsWindow()
        {
            LatestUploadsHandler.ShowWindow();
        }

        /// <summary>
        /// Used by LoginManager.FinishBaseLogin after every sign-in attempt; it calls Activate and
        /// sets no menu.
        /// </summary>
        private static void TryActivateSettingsWindow()
        {
            SettingsHandler.Activate();
        }
    }
}
