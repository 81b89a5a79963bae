/*
 * Keeps the webcam window on the monitor chosen in the shared settings. On load it restores the
 * saved rectangle if that rectangle fits the monitor, and otherwise it moves the window to a
 * default spot. While open it moves the window again whenever the selected monitor changes. On
 * closing it unsubscribes and writes its current bounds back to settings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;

namespace Garsatra.Views.Windows.RecordVideo {
  public partial class WebcamWindow {
    public WebcamWindow() {
      InitializeComponent();
      // Settings.Default is static, so this subscription lives until the closing handler removes
      // it.
      Settings.Default.PropertyChanged += DefaultOnPropertyChanged;
    }

    private void DefaultOnPropertyChanged(object sender, PropertyChangedEventArgs e) {
      if (e.PropertyName == nameof(Settings.Default.Record_SelectedMonitor)) {
        ResetPosition();
      }
    }

    private void WebcamWindow_OnLoaded(object sender, RoutedEventArgs e) {
      NativeHelper.RemoveWindowFromTaskSwitcher(this);
      if (Settings.Default.Record_Webcam) {
        var monitorWpfBounds =
          ScreenHelper.ScreenFromName(Settings.Default.Record_SelectedMonitor).WpfBounds;
        // Rect.Contains(Rect) needs the whole saved rectangle inside the monitor, so a window
        // partly off-screen is moved back to the default spot.
        if (!monitorWpfBounds.Contains(Settings.Default.Record_WebcamPos)) {
          ResetPosition();
          return;
        }
        if (Math.Abs(Settings.Default.Record_WebcamPos.Left) >= 0) Left = Settings.Default.Record_WebcamPos.Left;
        if (Math.Abs(Settings.Default.Record_WebcamPos.Top) >= 0) Top = Settings.Default.Record_WebcamPos.Top;
        if (Math.Abs(Settings.Default.Record_WebcamPos.Width) >= 0) Width = Settings.Default.Record_WebcamPos.Width;
        if (Math.Abs(Settings.Default.Record_WebcamPos.Height) >= 0) Height = Settings.Default.Record_WebcamPos.Height;
      }
    }

    private void WebcamWindow_OnClosing(object sender, CancelEventArgs e) {
      Settings.Default.PropertyChanged -= DefaultOnPropertyChanged;
      Settings.Default.Record_WebcamPos = new Rect(Left, Top, Width, Height);
    }

    private void WebcamWindow_OnKeyDown(object sender, KeyEventArgs e) {
      // Blocks Alt+F4 only: with Alt held, F4 arrives as Key.System with SystemKey F4, and marking
      // it handled keeps the window open.
      if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
        return;
      if (e.Key == Key.System && e.SystemKey == Key.F4) {
        e.Handled = true;
      }
    }

    private void DragWindow(object sender, MouseButtonEventArgs e) {
      // Dragging is allowed only while the window is active.
      if (!IsActive) {
        return;
      }
      DragMove();
    }

    private void ResetPosition() {
      var screen = ScreenHelper.ScreenFromName(Settings.Default.Record_SelectedMonitor).WpfBounds;
      // The window is offset from the monitor's top-left by its own size; a 200×150 window on a
      // monitor at (0,0) lands at Left 200, Top 150.
      Top = screen.Top + Height;
      Left = screen.Left + Width;
    }
  }
}
