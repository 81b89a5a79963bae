/*
 * Keeps a resizable, draggable recording-frame window in step with the recording settings in
 * Settings.Default: frame rectangle, fullscreen flag and monitor index. The constructor can seed
 * those settings from a given rectangle. On load the window reads them back, and while open it
 * listens for setting changes to re-centre, go fullscreen or re-clamp. Drags and resizes finish by
 * clamping the window to the screen under the mouse and writing the result to Record_FramePos, so
 * the saved rectangle follows the window. InitiateRecord switches to the red-bordered recording
 * look and blocks further dragging.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Garsatra.Helpers;
using Garsatra.Properties;
using NativeHelpers;

namespace Garsatra.RecordVideo
{
    public partial class RecordFrame
    {
        /// <summary>
        /// Set by InitiateRecord; once true, Drag returns at once.
        /// </summary>
        private bool _recordStarted;
        /// <summary>
        /// Raised by Drag around CorrectFramePosition so that a monitor-setting change made during
        /// it re-clamps the frame instead of re-centring it.
        /// </summary>
        private bool _mousePosChange;
        /// <summary>
        /// True only while DragWindow runs, so a DPI change mid-drag does not reload the saved
        /// position over the moving window.
        /// </summary>
        private bool _isDragging;
        /// <summary>
        /// Set when closing starts so late DPI-change events do no more work.
        /// </summary>
        private bool _isClosing;
        private readonly WindowResizer _ob;

        public RecordFrame(Rect position)
        {
            InitializeComponent();
            _ob = new WindowResizer(this);

            // An empty Rect means no starting rectangle, so the saved settings are left as they
            // are.
            if (position == new Rect()) return;
            var resolution = ScreenHelper.GetTrueResolution();
            // When the rectangle lies outside the current screen, every screen is checked and the
            // index of the last one containing it becomes the saved monitor. The settings handler
            // is only subscribed on load, so these writes do not trigger ResizeArea.
            if (!resolution.Contains(position))
            {
                for (var i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
                {
                    resolution = ScreenHelper.GetTrueResolution(System.Windows.Forms.Screen.AllScreens[i].Bounds);
                    if(resolution.Contains(position))
                        Garsatra.Properties.Settings.Default.Record_SettingsMonitor = i;
                }
            }
            Garsatra.Properties.Settings.Default.Record_Fullscreen = false;
            Garsatra.Properties.Settings.Default.Record_FramePos = position;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void RecordFrame_KeyDown(object sender, KeyEventArgs e)
        {
            // WPF reports Alt combinations as Key.System with the real key in SystemKey, so this
            // traps Alt+F4 and keeps the frame from being closed that way.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt)) return;
            if(e.Key == Key.System && e.SystemKey == Key.F4)
                e.Handled = true;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void RecordFrame_OnLoaded(object sender, RoutedEventArgs e)
        {
            Garsatra.Helpers.NativeHelper.RemoveWindowFromTaskSwitcher(this);
            LoadPosition();
            // Subscribed after LoadPosition so loading the position cannot re-enter the handler;
            // RecordFrame_OnClosing removes it again.
            Garsatra.Properties.Settings.Default.PropertyChanged += DefaultOnPropertyChanged;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void RecordFrame_OnClosing(object sender, CancelEventArgs e)
        {
            _isClosing = true;
            Garsatra.Properties.Settings.Default.PropertyChanged -= DefaultOnPropertyChanged;
        }

        private void DefaultOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Settings.Record_SettingsMonitor):
                {
                    // A drag that moved the frame to another monitor changes this setting from
                    // CorrectFramePosition; the flag is cleared before calling it again so this
                    // branch runs once per drag. Any other change re-centres the frame on the new
                    // monitor.
                    if (_mousePosChange)
                    {
                        _mousePosChange = false;
                        CorrectFramePosition();
                        break;
                    }
                    ResizeArea(false);
                    break;
                }
                case nameof(Settings.Record_Fullscreen):
                    ResizeArea(Garsatra.Properties.Settings.Default.Record_Fullscreen);
                    break;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void RecordFrame_OnDPIChanged(object sender, System.EventArgs e)
        {
            if (_isClosing) return;

            UpdateText();
            // The DPI change is still reflected in the size label, but LoadPosition is skipped so
            // the saved rectangle does not pull the window back.
            if(_isDragging)
                return;
            
            LoadPosition();
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void RecordFrame_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateText();
        }

        public void InitiateRecord()
        {
            BorderThickness = new Thickness(2);
            BorderBrush = Brushes.Red;
            Background = Brushes.Transparent;
            ResizeGrid.Visibility = Visibility.Hidden;
            _recordStarted = true;
            // Clears the local Cursor value so the window falls back to its inherited cursor.
            ClearValue(CursorProperty);
        }

        public void ChangeFrameColor(bool blue)
        {
            if (blue)
            {
                // True selects a fixed hex colour; false restores the red recording border.
                BorderBrush = (SolidColorBrush) new BrushConverter().ConvertFrom("#3E80CE");
            }
            else
            {
                BorderBrush = Brushes.Red;
            }
        }

        private void ResizeArea(bool value)
        {
            // Invoke is synchronous, so the frame is moved and saved before ResizeArea returns; on
            // the UI thread it runs inline.
            Dispatcher?.Invoke(() =>
            {
                double width, height, posX, posY;
                var rect = ScreenHelper.GetTrueResolution();
                if (value)
                {
                    posY = rect.Top;
                    posX = rect.Left;
                    width = rect.Width;
                    height = rect.Height;
                    Background = Brushes.Transparent;
                    ResizeGrid.Visibility = Visibility.Hidden;
                    RecordFrameWindow.BorderThickness = new Thickness(2);
                    RecordFrameWindow.BorderBrush = Brushes.Red;
                }
                else
                {
                    // Windowed mode uses half the screen plus a buffer from the integer overload
                    // of GetTrueResolution. For a 1920x1080 screen at 0,0 and buffer b, width is
                    // 960+b and X is 480+b/2, which puts the frame near the centre.
                    var buffer = ScreenHelper.GetTrueResolution(8);
                    width = (rect.Width / 2) + buffer;
                    height = (rect.Height / 2) + buffer;
                    posX = rect.Left + (width/2);
                    posY = rect.Top + (height/2);
                    // An alpha of 1 out of 255 leaves the background almost invisible without
                    // being fully transparent.
                    Background =  new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
                    ResizeGrid.Visibility = Visibility.Visible;
                    RecordFrameWindow.BorderThickness = new Thickness(0);
                    RecordFrameWindow.BorderBrush = Brushes.Transparent;
                }
                // The rectangle is saved before the move, so the settings always describe where
                // the frame is being placed.
                Garsatra.Properties.Settings.Default.Record_FramePos = new Rect(posX, posY, width, height);
                Garsatra.Helpers.NativeHelper.MoveWindow(this, posX, posY, width, height);
            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        private void LoadPosition()
        {
            Dispatcher?.Invoke(() =>
            {
                // Fullscreen ignores any saved rectangle and covers the whole resolution.
                if (Garsatra.Properties.Settings.Default.Record_Fullscreen)
                {
                    ResizeArea(true);
                    return;
                }

                Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
                ResizeGrid.Visibility = Visibility.Visible;
                RecordFrameWindow.BorderThickness = new Thickness(0);
                RecordFrameWindow.BorderBrush = Brushes.Transparent;
                double width = Width;
                double height = Height;
                double posX = Left;
                double posY = Top;
                // Math.Abs is at least zero for every double except NaN, so each saved component
                // replaces the current window value unless it is NaN.
                if (System.Math.Abs(Settings.Default.Record_FramePos.Left) >= 0)
                    posX = Settings.Default.Record_FramePos.Left;
                if (System.Math.Abs(Settings.Default.Record_FramePos.Top) >= 0)
                    posY = Settings.Default.Record_FramePos.Top;
                if (System.Math.Abs(Settings.Default.Record_FramePos.Width) >= 0)
                    width = Settings.Default.Record_FramePos.Width;
                if (System.Math.Abs(Settings.Default.Record_FramePos.Height) >= 0)
                    height = Settings.Default.Record_FramePos.Height;

                Garsatra.Helpers.NativeHelper.MoveWindow(this, posX, posY, width, height);
            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        private void CorrectFramePosition()
        {
            var currentScreen = ScreenHelper.GetCurrentScreenByMouse();
            var resolution = ScreenHelper.GetTrueResolution();
            var myRec = new Rect(Left, Top, Width, Height);
            // If the mouse is on a screen other than the current one, only the monitor index is
            // updated. The resulting setting change reaches DefaultOnPropertyChanged, which calls
            // this method again.
            if (currentScreen != resolution)
            {
                for (var i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
                {
                    if(currentScreen == ScreenHelper.GetTrueResolution(System.Windows.Forms.Screen.AllScreens[i].Bounds))
                        Garsatra.Properties.Settings.Default.Record_SettingsMonitor = i;
                }
                return;
            }

            var w = Width;
            var h = Height;
            var x = Left;
            var y = Top;
            // Overhangs are measured on the original rectangle and fixed by shifting, not
            // shrinking. With screen 0..1920 and Left 1800, Width 300, Right is 2100, so X becomes
            // 1800-180=1620.
            if (myRec.Left < currentScreen.Left)
                x = currentScreen.Left;
            if (myRec.Right > currentScreen.Right)
                x += currentScreen.Right - myRec.Right;
            if (myRec.Top < currentScreen.Top)
                y = currentScreen.Top;
            if (myRec.Bottom > currentScreen.Bottom)
                y += currentScreen.Bottom - myRec.Bottom;
            // A frame wider or taller than the screen is cut to the screen size and snapped to its
            // left or top edge, overriding the shift above.
            if (myRec.Width > currentScreen.Width)
            {
                w = currentScreen.Width;
                x = currentScreen.Left;
            }
            if (myRec.Height > currentScreen.Height)
            {
                h = currentScreen.Height;
                y = currentScreen.Top;
            }
            Garsatra.Properties.Settings.Default.Record_FramePos = new Rect(x,y,w,h);
            Garsatra.Helpers.NativeHelper.MoveWindow(this, x, y, w, h);
        }

        /// <summary>
        /// After a resize the overhanging part is trimmed rather than the frame moved. With
        /// bounds.Left 0, Left -50 and Width 400, the width becomes 350 and X becomes 0.
        /// </summary>
        private void CorrectFramePosition(Rect bounds)
        {
            var myRec = new Rect(Left, Top, Width, Height);
            var w = Width;
            var h = Height;
            var x = Left;
            var y = Top;
            if (myRec.Left < bounds.Left)
            {
                w = myRec.Right - bounds.Left;
                x = bounds.Left;
            }
            if (myRec.Right > bounds.Right)
                w = bounds.Right - myRec.Left;
            if (myRec.Top < bounds.Top)
            {
                h = myRec.Bottom - bounds.Top;
                y = bounds.Top;
            }
            if (myRec.Bottom > bounds.Bottom)
                h = bounds.Bottom - myRec.Top;
           
            Garsatra.Properties.Settings.Default.Record_FramePos = new Rect(x, y, w, h);
            Garsatra.Helpers.NativeHelper.MoveWindow(this, x, y, w, h);
        }

        private void UpdateText()
        {
            // Converts the size from device-independent units to pixels at WpfDPI, minus 8. At 144
            // DPI a width of 400 shows as 592.
            SizeArea.Content = (Width * WpfDPI / 96 -  8).ToString() + " x " + (Height * WpfDPI / 96 - 8);
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void Resize(object sender, MouseButtonEventArgs e)
        {
            // The screen under the mouse is taken before the resize so the new size is clamped to
            // the screen where the resize began.
            var bounds = ScreenHelper.GetCurrentScreenByMouse();
            _ob.ResizeWindow(sender);
            CorrectFramePosition(bounds);
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void Drag(object sender, MouseButtonEventArgs e)
        {
            if (_recordStarted) return;
            // Only a windowed frame on an active window can be dragged; a fullscreen or inactive
            // frame is still re-clamped below.
            if (!Garsatra.Properties.Settings.Default.Record_Fullscreen && IsActive)
            {
                _isDragging = true;
                _ob.DragWindow();
                _isDragging = false;
            }
            if (_isDragging) return;
            // Marks any monitor-setting change made by CorrectFramePosition as coming from this
            // drag, and the flag is cleared again afterwards.
            _mousePosChange = true;
            CorrectFramePosition();
            _mousePosChange = false;
        }
    }
}
