/*
 * Shows one settings tab at a time, pairing each toggle button with a panel. Every switch first
 * calls HideAll, which stops any hotkey assignment, unchecks all buttons and collapses all panels;
 * then one setter checks its button and shows its panel. Button clicks pick the setter through a
 * dictionary keyed by the button's Tag, and outside callers use the FromOutside methods. On
 * closing, hotkey assignment stops, the focused text box's pending edit is pushed to its binding,
 * and all settings instances are saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using Garsatra.Extensions;
using Garsatra.UI;
using Garsatra.UI.Controls;
using NativeHelpers;

namespace Garsatra.AppSettings {
  /// <summary>
  /// Interaction logic for SettingsWindow.xaml
  /// </summary>
  public partial class SettingsWindow : PerMonitorDPIWindow, ISettingsWindow {
    /// <summary>
    /// Maps a toggle button's Tag, converted to an integer, to the setter for its tab. Keys do not
    /// follow tab order: Tag 4 opens Advanced and Tag 5 opens Appearance. A Tag with no matching
    /// key makes the indexer throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<int, Action> _stateSetters;

    public SettingsWindow() {
      InitializeComponent();
      _stateSetters = new Dictionary<int, Action>
                      {
                          {0, SetGeneral},
                          {4, SetAdvanced},
                          {1, SetHotkeys},
                          {2, SetAccount},
                          {3, SetFeedback},
                          {5, SetAppearance}
                      };

      // The window starts with every panel collapsed, then General shown.
      HideAll();
      SetGeneral();
    }

    public void SetFeedbackFromOutside() {
      HideAll();
      SetFeedback();
    }

    public void SetAccountFromOutside() {
      HideAll();
      SetAccount();
    }

    public void SetHotkeyFromOutside() {
      HideAll();
      SetHotkeys();
    }

    private void Toggle_Click(object sender, RoutedEventArgs e) {
      HideAll();
      var button = sender as ToggleButton;
      // If the sender is not a ToggleButton, nothing is shown, because HideAll has already
      // collapsed every panel.
      button?.Apply(b => {
        // Convert.ToInt32 turns a string Tag such as "3" into 3, which opens Feedback; a null Tag
        // converts to 0 and opens General.
        _stateSetters[Convert.ToInt32(b.Tag)]();
      });
    }

    private void HideAll() {
      // Any hotkey capture in progress is stopped first, so it does not stay active while its tab
      // is hidden.
      HotkeyControl.StopAnyAssigning();
      btnGeneral.IsChecked = false;
      btnAppearance.IsChecked = false;
      btnAdvanced.IsChecked = false;
      btnHotkeys.IsChecked = false;
      btnAccount.IsChecked = false;
      btnFeedback.IsChecked = false;
      GeneralTab.Visibility = Visibility.Collapsed;
      AppearanceTab.Visibility = Visibility.Collapsed;
      AdvancedTab.Visibility = Visibility.Collapsed;
      HotkeyTab.Visibility = Visibility.Collapsed;
      AccountTab.Visibility = Visibility.Collapsed;
      FeedbackTab.Visibility = Visibility.Collapsed;
    }

    private void SetGeneral() {
      btnGeneral.IsChecked = true;
      GeneralTab.Visibility = Visibility.Visible;
    }

    private void SetFeedback() {
      btnFeedback.IsChecked = true;
      FeedbackTab.Visibility = Visibility.Visible;
    }

    private void SetHotkeys() {
      btnHotkeys.IsChecked = true;
      HotkeyTab.Visibility = Visibility.Visible;
    }

    private void SetAccount() {
      btnAccount.IsChecked = true;
      AccountTab.Visibility = Visibility.Visible;
    }

    private void SetAdvanced() {
      btnAdvanced.IsChecked = true;
      AdvancedTab.Visibility = Visibility.Visible;
    }

    private void SetAppearance() {
      btnAppearance.IsChecked = true;
      AppearanceTab.Visibility = Visibility.Visible;
    }

    private void Window_Closing(object sender, CancelEventArgs e) {
      HotkeyControl.StopAnyAssigning();
      // A TextBox Text binding normally updates its source only on lost focus. Pushing it here
      // lets the focused box's unsaved text reach the settings before they are saved.
      ForceCloseEditing();
      ApplicationSettingsBaseExtension.SaveAllSettingsInstances();
    }

    private void ForceCloseEditing() {
      // Only a TextBox with keyboard focus is handled. Any other focused control, or a text box
      // with no binding on Text, leaves nothing to do.
      var tb = System.Windows.Input.Keyboard.FocusedElement as System.Windows.Controls.TextBox;
      tb?.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty)?.With(b => {
        try {
          // Conversion or validation errors are swallowed so that the window still closes and the
          // save still runs.
          b.UpdateSource();
        } catch {
          // ignored
        }
      });
    }
  }
}
