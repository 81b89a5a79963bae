/*
 * Code-behind for the settings window: it sets a SettingsWindowViewModel as the data context and
 * handles the custom title bar's drag and the close button. On closing, it ends hotkey capture,
 * pushes any pending text box edit into its binding source, and only then saves every settings
 * instance.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Garsatra.Extensions;
using Garsatra.Logger;
using Garsatra.UI.Controls;

namespace Garsatra.Settings
{
    public partial class SettingsWindowNew
    {
        public SettingsWindowNew()
        {
            InitializeComponent();
            DataContext = new SettingsWindowViewModel();
        }

        void ButtonClose_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
        void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button to be held down, which this handler's event
            // guarantees.
            DragMove(); 
        }

        void SettingsWindow_OnClosing(object sender, CancelEventArgs e)
        {
            HotkeyControl.StopAnyAssigning();
            // A focused text box may still hold an edit that has not reached its binding source.
            // Forcing the update before saving keeps that last edit in the saved settings.
            ForceCloseEditing();
            ApplicationSettingsBaseExtension.SaveAllSettingsInstances();
        }

        static void ForceCloseEditing()
        {
            var textBox = Keyboard.FocusedElement as System.Windows.Controls.TextBox;
            if (textBox == null)
                return;
            var expression = textBox.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);
            if (expression == null)
                return;
            try
            {
                // UpdateSource can throw from a converter or from the source setter. The error is
                // logged so that closing and saving still go ahead.
                expression.UpdateSource();
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("ForceCloseEditing", e);
            }
        }
    }
}
