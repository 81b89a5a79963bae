using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Extensions;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Services.Managers.Logger;
using Garsatra.UI.Controls;

namespace Garsatra.Views.Windows
{
    /// <summary>
    /// Логика взаимодействия для SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow
    {
        public SettingsWindow()
        {
            InitializeComponent();
            // The flag is raised for as long as this window lives and is lowered again once it
            // has closed, so that commands waiting for idle don't capture this window.
            TriggersHelper.IsSettingsMenuActive = true;
        }

        private void ButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void SettingsWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Runs before saving: a TextBox binding normally updates its source only on lost
            // focus, so the edit still being typed would otherwise be left out of the save.
            ForceCloseEditing();
            // A hotkey still being assigned would otherwise keep MessageServer ignoring hotkeys.
            HotkeyControl.StopAnyAssigning();

            ApplicationSettingsBaseExtension.SaveAllSettingsInstances();
            // The store values outlive the window, so they are reset here so that the next window
            // opens on the General menu with no popup.
            SettingsWindowStore.SelectedMenu = SettingsMenu.General;
            SettingsWindowStore.SelectedPopUp = PopUp.Nothing;
            AccountControlStore.SelectedService = ServiceStorageHelper.GetGarsatraService();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            TriggersHelper.IsSettingsMenuActive = false;
        }

        /// <summary>
        /// Pushes the focused TextBox's text into its bound source. A failed update is logged and
        /// swallowed so closing still goes ahead.
        /// </summary>
        private static void ForceCloseEditing()
        {
            var focusedElement = Keyboard.FocusedElement as System.Windows.Controls.TextBox;
            if (focusedElement == null)
            {
                return;
            }

            var textBinding = focusedElement.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);
            try
            {
                textBinding?.UpdateSource();
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(ForceCloseEditing), ex);
            }
        }
    }
}
