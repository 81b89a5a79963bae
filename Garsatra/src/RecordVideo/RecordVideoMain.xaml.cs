/*
 * Keeps this recording window centered on the area returned by ScreenHelper.GetTrueResolution. It
 * re-centers when the window loads, when the Record_SettingsMonitor setting changes, and on DPI
 * changes unless the window is closing or being dragged. The constructor builds the view model
 * from the three commands passed in and subscribes to settings changes. Alt+F4 is swallowed, so
 * the keyboard shortcut cannot close the window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Garsatra.Enums;
using Garsatra.Helpers;
using Garsatra.Properties;
using NativeHelpers;

namespace Garsatra.RecordVideo
{
    public partial class RecordVideoMain
    {
        #region Properties

        /// <summary>
        /// Set in Closing and never reset, so DPI changes raised during shutdown do not move the
        /// window.
        /// </summary>
        private bool _isClosing;
        /// <summary>
        /// True only while DragMove runs, so DPI changes from crossing monitors leave the window
        /// where the mouse put it instead of snapping it back to center.
        /// </summary>
        private bool _isDragging;
        #endregion

        public RecordVideoMain(ICommand buttonCloseCommand, ICommand buttonSettingsCommand, ICommand buttonRecordCommand)
        {
            InitializeComponent();
            DataContext = new VideoMainViewModel(buttonCloseCommand, buttonSettingsCommand, buttonRecordCommand);
            Settings.Default.PropertyChanged += DefaultOnPropertyChanged;
        }

        #region Methods

        private void DefaultOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Settings.Default.Record_SettingsMonitor))
            {
                ChangePosition();
            }
        }

        #endregion

        #region Events

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            NativeHelper.RemoveWindowFromTaskSwitcher(this);
            ChangePosition();
        }

        private void RecordVideoMain_OnClosing(object sender, CancelEventArgs e)
        {
            _isClosing = true;
        }

        private void RecordVideoMain_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
            {
                return;
            }

            // Alt+F4 arrives as Key.System with SystemKey F4, and marking it handled cancels the
            // close.
            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
        }

        private void RecordVideo_OnDPIChanged(object sender, EventArgs e)
        {
            if (_isClosing || _isDragging)
            {
                return;
            }

            ChangePosition();
        }
        private void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isDragging = true;
            // DragMove returns only when the mouse button is released, so the flag covers the
            // whole drag.
            DragMove();
            _isDragging = false;
        }

        private void ChangePosition()
        {
            // Invoke runs the move on the window's dispatcher, so Width and Height can be read
            // whichever thread raised the settings event.
            Dispatcher?.Invoke(() =>
            {
                var trueResolution = ScreenHelper.GetTrueResolution();
                // Example: an area at Left 0 with Width 1920 and a window 400 wide gives left 760.
                var left = trueResolution.Left + (trueResolution.Width - Width) / 2; //center
                var top = trueResolution.Top + (trueResolution.Height - Height) / 2; //center

                NativeHelper.MoveWindow(this, left, top, Width, Height);
            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        #endregion
    }
}
