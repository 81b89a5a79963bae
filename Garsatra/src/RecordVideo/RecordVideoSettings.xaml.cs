/*
 * Places this settings window beside its owner, top-aligned with it. It goes 4 units to the right
 * of the owner, or 4 units to the left when the right-hand spot would pass the right edge of the
 * monitor under the mouse. Position is recomputed on load, on Record_SettingsMonitor changes, and
 * on DPI changes except while closing or dragging. ChangePosition is public, so other code can
 * also reposition the window. The close button only hides the window, and Alt+F4 is swallowed.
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
    public partial class RecordVideoSettings
    {
        #region Properties

        private bool _isClosing;
        private bool _isDragging;
        #endregion

        public RecordVideoSettings(Window window)
        {
            InitializeComponent();
            DataContext = new VideoSettingsViewModel();
            // ChangePosition returns early without an Owner, so this assignment is what lets the
            // window be placed at all.
            Owner = window;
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

        private void RecordVideoSettings_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
            {
                return;
            }

            // Alt+F4 comes through as Key.System with SystemKey F4, and handling it keeps the
            // window open.
            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
        }

        private void RecordVideoSettings_OnLoad(object sender, RoutedEventArgs e)
        {
            NativeHelper.RemoveWindowFromTaskSwitcher(this);
            ChangePosition();
        }

        private void RecordVideoSettings_OnClosing(object sender, CancelEventArgs e)
        {
            _isClosing = true;
        }

        private void RecordVideoSettings_OnDPIChanged(object sender, EventArgs e)
        {
            if (_isClosing || _isDragging)
            {
                return;
            }

            ChangePosition();
        }

        private void PART_CLOSE_Click(object sender, RoutedEventArgs e)
        {
            // Hiding does not raise Closing, so _isClosing stays false and later setting or DPI
            // changes still reposition the hidden window.
            Hide();
        }

        private void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isDragging = true;
            // The flag spans the blocking DragMove call, so DPI changes during the drag are
            // ignored.
            DragMove();
            _isDragging = false;
        }

        public void ChangePosition()
        {
            Dispatcher?.Invoke(() =>
            {
                if (Owner == null)
                {
                    return;
                }

                var ownerRect = new Rect(Owner.Left, Owner.Top, Owner.Width, Owner.Height);
                var left = ownerRect.Right + 4;
                var top = ownerRect.Top;

                var currentMonitor = ScreenHelper.GetCurrentScreenByMouse();
                // Example: an owner at Left 1200 with Width 300 gives left 1504, and a window 500
                // wide would end at 2004, past a monitor Right of 1920, so left becomes 1200 - 4 -
                // 500 = 696.
                if (currentMonitor.Right < left + Width)
                {
                    left = ownerRect.Left - 4 - Width; //open margins on left side
                }

                NativeHelper.MoveWindow(this, left, top, Width, Height);
            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        #endregion
    }
}
