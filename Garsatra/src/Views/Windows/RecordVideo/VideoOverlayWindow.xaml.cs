/*
 * Maximizes a window over the monitor named in Record_SelectedMonitor and moves it whenever that
 * setting changes. Its visibility is copied into TriggersHelper.IsVideoRecordActive. It subscribes
 * to settings changes on load, unsubscribes when closed, and is removed from the task switcher.
 */
using System.ComponentModel;
using System.Windows;
using Garsatra.Infrastructure.Helpers;
using WpfScreenHelper.Enum;

namespace Garsatra.Views.Windows.RecordVideo;

/// <summary>
/// Interaction logic for VideoOverlayWindow.xaml
/// </summary>
public partial class VideoOverlayWindow
{
    public VideoOverlayWindow()
    {
        InitializeComponent();
        // The flag follows every show and hide, the first one included.
        IsVisibleChanged += (_, _) => TriggersHelper.IsVideoRecordActive = IsVisible;
        // Pairs with the subscription made in the Loaded handler.
        Closed += (_, _) => Properties.Settings.Default.PropertyChanged -= DefaultOnPropertyChanged;
    }

    private void VideoOverlayWindow_OnLoaded(object sender, RoutedEventArgs e)
    {
        NativeHelper.RemoveWindowFromTaskSwitcher(this);
        SetPosition();
        Properties.Settings.Default.PropertyChanged += DefaultOnPropertyChanged;
    }

    private void DefaultOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "Record_SelectedMonitor":
                SetPosition();
                break;
        }
    }

    private void SetPosition()
    {
        WpfScreenHelper.WindowHelper.SetWindowPosition(this, WindowPositions.Maximize,
            ScreenHelper.ScreenFromName(Properties.Settings.Default.Record_SelectedMonitor));
    }
}
