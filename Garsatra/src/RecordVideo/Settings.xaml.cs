/*
 * Settings window for video recording whose combo boxes forward monitor, dash position and webcam
 * changes to RecordVideo.RecordVideoWindow, but only once WindowLoaded is set. Closing is
 * cancelled so the window is only hidden, and ClickSettingsButton flips each time the close button
 * hides it. ChangeIndex sets the monitor selection from code and raises a flag so that the
 * resulting SelectionChanged is not forwarded back. ChangePosition moves the window beside the
 * record window when it is called with true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.Common.Helpers;
using Core.Data.Helpers;
using NativeHelpers;

namespace Garsatra.RecordVideo
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : PerMonitorDPIWindow
    {
        public bool ClickSettingsButton = false;
        public bool WindowLoaded = false;
        public bool ChangeUiByFunc = false;
        private bool _changedByFunction = false;

        public Settings()
        {
            InitializeComponent();
        }

        private void Settings_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the window instance alive so it can be shown again; PART_CLOSE
            // hides it instead.
            e.Cancel = true;
        }

        private void MonitorInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change made by ChangeIndex is consumed here once and is not sent back to the
            // record window.
            if (_changedByFunction)
            {
                _changedByFunction = false;
                return;
            }

            if (WindowLoaded)
            {
                RecordVideo.RecordVideoWindow.MonitorInput_SelectionChanged(false);
            }
        }

        private void DashPosInput_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WindowLoaded)
            {
                RecordVideo.RecordVideoWindow.ChangeDashPos(GetPosition(DashPosInput.SelectedIndex));
            }
        }

        private void WebcamInput_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WindowLoaded)
            {
                RecordVideo.RecordVideoWindow.ChangeWebcam();
            }
        }

        private void Settings_OnDPIChanged(object sender, EventArgs e)
        {
            // DPI changes only reach ChangePosition when ChangeUiByFunc is true.
            if (!ChangeUiByFunc)
            {
                return;
            }

            ChangePosition();
        }

        private void PART_CLOSE_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            ClickSettingsButton = !ClickSettingsButton;
        }
        private void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        public void ChangeIndex(int index)
        {
            _changedByFunction = true;
            MonitorInput.SelectedIndex = index;
        }

        public void ChangePosition(bool changedbyfunction = false)
        {
            if (!changedbyfunction)
            {
                return;
            }

            Top = RecordVideo.RecordVideoWindow.Top;
            // Aligns the tops and places this window 4 units right of the record window's edge:
            // Left 100 and Width 300 give Left 404.
            Left = RecordVideo.RecordVideoWindow.Left + RecordVideo.RecordVideoWindow.Width + 4;
        }

        private static Dash.DashPosition GetPosition(int index)
        {
            switch (index)
            {
                case 0:
                    return Dash.DashPosition.Top;
                case 1:
                    return Dash.DashPosition.Bottom;
                case 2:
                    return Dash.DashPosition.Left;
                case 3:
                    return Dash.DashPosition.Right;
                // Indices outside 0 to 3, including -1 for no selection, fall back to Right.
                default:
                    return Dash.DashPosition.Right;
            }
        }
    }
}
