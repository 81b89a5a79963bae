/*
 * Shows a resizable frame that marks the screen area for video recording and keeps it in step with
 * three recording settings: the selected monitor, the fullscreen flag and the saved frame
 * rectangle. The constructor can seed those settings from a given rectangle. On load the window
 * restores its geometry from them, and only then subscribes to settings changes, so later changes
 * to the monitor or fullscreen flag resize and recenter it. After a mouse action the frame is
 * either kept inside its monitor or, if it was dragged onto another monitor, that monitor becomes
 * the selected one. On closing it unsubscribes and stores its bounds for the next load.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Garsatra.Helpers.RecordVideoHelpers;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using WpfScreenHelper;

namespace Garsatra.Views.Windows.RecordVideo;

/// <summary>
/// Interaction logic for RecordFrameWindow.xaml
/// </summary>
public partial class RecordFrameWindow
{
    /// <summary>
    /// Pixels per device-independent unit, read on load and updated on DPI change; only the size
    /// label uses it.
    /// </summary>
    private double _scaleFactor;

    public RecordFrameWindow(Rect position)
    {
        InitializeComponent();

        // Если была передана пустая позиция, не трогаем настройки окна
        if (position == default)
        {
            return;
        }

        // These settings are written before the Loaded handler subscribes, so they do not trigger
        // ResizeArea. LoadPosition reads them instead. The window has no handle yet, so the monitor
        // is the one that holds the middle of the selected area.
        var middle = new Point(position.X + position.Width / 2, position.Y + position.Height / 2);
        // If no monitor contains the middle point, for example when it falls in a gap between
        // monitors, the monitor is taken from the window instead.
        Settings.Default.Record_SelectedMonitor = (Screen.AllScreens.FirstOrDefault(screen => screen.WpfBounds.Contains(middle)) ?? Screen.FromWindow(this)).DeviceName;
        Settings.Default.Record_Fullscreen = false;
        Settings.Default.Record_FramePos = position;
    }

    private void RecordFrameWindow_KeyDown(object sender, KeyEventArgs e)
    {
        if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
        {
            return;
        }

        // While Alt is held WPF reports the key as Key.System, with the real key in SystemKey;
        // marking Alt+F4 handled stops the default close, so the frame can't be closed from the
        // keyboard.
        if (e is { Key: Key.System, SystemKey: Key.F4 })
        {
            e.Handled = true;
        }
    }

    private void RecordFrameWindow_OnLoaded(object sender, RoutedEventArgs e)
    {
        // The scale is read before the geometry is restored, so the size label already has it when
        // the restored size arrives.
        NativeHelper.RemoveWindowFromTaskSwitcher(this);
        _scaleFactor = WpfHelper.GetDpiForVisual(this);
        LoadPosition();
        Settings.Default.PropertyChanged += DefaultOnPropertyChanged;
    }

    private void RecordFrameWindow_OnClosing(object? sender, CancelEventArgs e)
    {
        Settings.Default.PropertyChanged -= DefaultOnPropertyChanged;
        // Stored even in fullscreen; LoadPosition checks the fullscreen flag first, so this
        // rectangle is only used in windowed mode.
        Settings.Default.Record_FramePos = new Rect(Left, Top, Width, Height);
    }

    private void RecordFrameWindow_OnDpiChanged(object sender, DpiChangedEventArgs e)
    {
        _scaleFactor = e.NewDpi.PixelsPerDip;
    }

    private void RecordFrameWindow_OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // The label shows device pixels, e.g. a 400 x 300 frame at a scale of 1.5 reads "600 x
        // 450".
        RecordFramePosition.Text = string.Format("{0} x {1}", Width * _scaleFactor, Height * _scaleFactor);
    }

    private void DefaultOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "Record_SelectedMonitor":
                // A monitor change always produces the half-size frame, whatever Record_Fullscreen
                // holds.
                ResizeArea(false);
                break;
            case "Record_Fullscreen":
                ResizeArea(Settings.Default.Record_Fullscreen);
                break;
        }
    }

    // Перемещает окно так, чтоб оно не выходило из границ монитора.
    private void CorrectPosition(object sender, MouseButtonEventArgs e)
    {
        var windowScreen = Screen.FromWindow(this);

        // When the frame now lies mostly on another monitor, only the setting is updated; the
        // settings handler then resizes and centers the frame on that monitor, so no clamping is
        // done here.
        if (!Equals(windowScreen, ScreenHelper.ScreenFromName(Settings.Default.Record_SelectedMonitor)))
        {
            Settings.Default.Record_SelectedMonitor = windowScreen.DeviceName;
            return;
        }

        // Every check below reads this snapshot taken before any move, e.g. on a screen spanning 0
        // to 1920, a frame at Left 1800 and Width 400 has Right 2200 and is shifted by -280 to
        // Left 1520.
        var recordArea = new Rect(Left, Top, Width, Height);

        if (recordArea.Left < windowScreen.WpfBounds.Left)
        {
            Left = windowScreen.WpfBounds.Left;
        }

        if (recordArea.Right > windowScreen.WpfBounds.Right)
        {
            Left += windowScreen.WpfBounds.Right - recordArea.Right;
        }

        if (recordArea.Top < windowScreen.WpfBounds.Top)
        {
            Top = windowScreen.WpfBounds.Top;
        }

        if (recordArea.Bottom > windowScreen.WpfBounds.Bottom)
        {
            Top += windowScreen.WpfBounds.Bottom - recordArea.Bottom;
        } 
        
        // These run last, so a frame wider or taller than the monitor is shrunk to it and pinned
        // to its edge, overriding the shifts above.
        if(recordArea.Width > windowScreen.WpfBounds.Width)
        {
            Width = windowScreen.WpfBounds.Width;
            Left = windowScreen.WpfBounds.Left;
        }

        if (recordArea.Height > windowScreen.WpfBounds.Height)
        {
            Height = windowScreen.WpfBounds.Height;
            Top = windowScreen.WpfBounds.Top;
        }
    }

    private void ResizeArea(bool fullscreen)
    {
        var selectedScreen = ScreenHelper.ScreenFromName(Settings.Default.Record_SelectedMonitor);
        double width;
        double height;

        if (fullscreen)
        {
            width = selectedScreen.WpfBounds.Width;
            height = selectedScreen.WpfBounds.Height;
        }
        else
        {
            // Windowed size is half the monitor plus 8 units, e.g. 1920 x 1080 bounds give 968 x
            // 548.
            width = selectedScreen.WpfBounds.Width / 2 + 8;
            height = selectedScreen.WpfBounds.Height / 2 + 8;
        }

        Width = width;
        Height = height;

        // Centering comes after the size is set, so it centers the new size.
        WpfScreenHelper.WindowHelper.SetWindowPosition(this, WpfScreenHelper.Enum.WindowPositions.Center, selectedScreen);
    }

    private void LoadPosition()
    {
        if (Settings.Default.Record_Fullscreen)
        {
            ResizeArea(true);
            return;
        }

        // The saved rectangle is used only if it lies wholly inside the selected monitor;
        // otherwise the default half-size frame is centered there.
        if (!ScreenHelper.ScreenFromName(Settings.Default.Record_SelectedMonitor).WpfBounds.Contains(Settings.Default.Record_FramePos))
        {
            ResizeArea(false);
            return;
        }

        if (Math.Abs(Settings.Default.Record_FramePos.Left) >= 0)
        {
            Left = Settings.Default.Record_FramePos.Left;
        }

        if (Math.Abs(Settings.Default.Record_FramePos.Top) >= 0)
        {
            Top = Settings.Default.Record_FramePos.Top;
        }

        if (Math.Abs(Settings.Default.Record_FramePos.Width) >= 0)
        {
            Width = Settings.Default.Record_FramePos.Width;
        }

        if (Math.Abs(Settings.Default.Record_FramePos.Height) >= 0)
        {
            Height = Settings.Default.Record_FramePos.Height;
        }
    }
}
