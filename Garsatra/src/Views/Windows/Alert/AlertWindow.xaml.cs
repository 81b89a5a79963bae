/*
 * Shows an alert whose view model is built from the given parameters, closes from a routed
 * handler, and is dragged with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;
using Garsatra.Infrastructure;
using Garsatra.ViewModels;

namespace Garsatra.Views.Windows.Alert {
  public partial class AlertWindow {
    public AlertWindow(AlertParameters parameters) {
      // Set before InitializeComponent so the XAML bindings resolve against this view model while
      // loading.
      DataContext = new AlertViewModel(parameters);
      InitializeComponent();
    }

    private void Close(object sender, RoutedEventArgs e) {
      Close();
    }

    private void AlertWindow_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
      DragMove();
    }
  }
}
