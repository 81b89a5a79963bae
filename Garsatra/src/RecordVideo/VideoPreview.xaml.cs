/*
 * Shows a recorded video in a window with a position slider, an editable file name, and a size and
 * position fitted to the screen. The constructor binds a VideoPreviewViewModel and, when the file
 * exists, hooks the slider's mouse events. Loaded builds a 50 ms timer; MediaOpened starts it and
 * Closed stops it. While the model reports playing, each tick copies the playback position in
 * seconds into the model's SliderValue. Title-bar drags and DPI changes decide where the window
 * sits and what size the model is given.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Garsatra.GoogleAnalytics;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Properties;
using NativeHelpers;
using Thumb = System.Windows.Controls.Primitives.Thumb;
using Track = System.Windows.Controls.Primitives.Track;

namespace Garsatra.RecordVideo
{
    /// <summary>
    /// Логика взаимодействия для VideoPreview.xaml
    /// </summary>
    public partial class VideoPreview : PerMonitorDPIWindow
    {
        /// <summary>
        /// Created in VideoPreview_OnLoaded and started only once the media has opened.
        /// </summary>
        private DispatcherTimer _mediaTimer;
        /// <summary>
        /// True from a left press on the slider until its release; MouseEventHandler acts only
        /// while it is set.
        /// </summary>
        private bool _clickedInSlider;
        /// <summary>
        /// Set when closing begins so that a late DPI change does not move the window.
        /// </summary>
        private bool _isClosing;
        /// <summary>
        /// True only while DragMove runs, so a DPI change raised during a title-bar drag does not
        /// recenter the window.
        /// </summary>
        private bool _isDragging;

        public VideoPreview(string videoPath)
        {
            InitializeComponent();
            // The view model is bound before the file check, so the window has a data context even
            // when the file is missing.
            DataContext = new VideoPreviewViewModel(videoPath, VideoWindow);

            // When the file is missing, the slider hooks below are skipped and only a log entry
            // and a notification are produced.
            if (!File.Exists(videoPath))
            {
                LogManager.WriteExceptionToLog("VideoPreview", new Exception(Strings.NoMediaFile), "");
                NotificationManager.ShowSimpleText(Strings.NoMediaFile);
                return;
            }

            VideoSlider.MouseMove += MouseEventHandler;
            // Passing true as handledEventsToo makes this handler run even after the slider has
            // marked the press as handled, so the drag state is still recorded.
            VideoSlider.AddHandler(PreviewMouseLeftButtonDownEvent, new RoutedEventHandler(delegate(object sender, RoutedEventArgs args)
            {
                _clickedInSlider = true;
                ((VideoPreviewViewModel)DataContext).Model.IsDragging = true;
            }), true);

            VideoSlider.AddHandler(PreviewMouseLeftButtonUpEvent, new RoutedEventHandler(delegate (object sender, RoutedEventArgs args)
            {
                _clickedInSlider = false;
                ((VideoPreviewViewModel)DataContext).Model.IsDragging = false;
            }), true);
        }

        private void VideoPreview_OnLoaded(object sender, RoutedEventArgs e)
        {
            _mediaTimer = new DispatcherTimer
            {
                Interval = new TimeSpan(500000)
            };
            _mediaTimer.Tick += MediaTimer_Tick;
        }

        private void VideoPreview_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Blocks recentering from VideoPreview_OnDPIChanged during shutdown.
            _isClosing = true;

            try
            {
                // Errors from stopping or releasing the media are ignored so they cannot interrupt
                // closing.
                VideoWindow.Stop();
                VideoWindow.Source = null;
                VideoWindow.Close();
            }
            catch { }
        }

        private void VideoPreview_OnClosed(object sender, EventArgs e)
        {
            // The media teardown is repeated with errors ignored. The timer is then stopped and
            // unhooked so no tick reads the model after the window has closed.
            try
            {
                VideoWindow.Stop();
                VideoWindow.Source = null;
                VideoWindow.Close();
            }
            catch { }
            _mediaTimer.Stop();
            _mediaTimer.Tick -= MediaTimer_Tick;
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("video_player", "close_button", "");
        }

        private void MediaTimer_Tick(object sender, EventArgs e)
        {
            // Positions are copied only during playback, so a paused video leaves the slider where
            // the user put it. MediaElementEvent is set before SliderValue, so it is already true
            // when the SliderValue setter runs.
            if (!((VideoPreviewViewModel)DataContext).Model.IsPlaying)
                return;

            ((VideoPreviewViewModel)DataContext).Model.MediaElementEvent = true;
            ((VideoPreviewViewModel)DataContext).Model.SliderValue = VideoWindow.Position.TotalSeconds;
        }

        private void VideoPreview_OnDPIChanged(object sender, EventArgs e)
        {
            // Recentering mid-drag would pull the window from under the cursor, and during close
            // it would act on a window being torn down.
            if (_isClosing || _isDragging)
                return;

            CenterPosition();
        }

        #region Window controls
        private void PART_CLOSE_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PART_MINIMIZE_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isDragging = true;
            // DragMove blocks until the mouse button is released, so _isDragging stays true for
            // the whole drag.
            DragMove();
            _isDragging = false;
            // After the drag, finds the screen that now holds the window and sizes the model to
            // half of its resolution; bounds of 1920×1080 give 960×540.
            var screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).EnsureHandle());
            GetWidthHeight(ScreenHelper.GetTrueResolution(screen.Bounds));
        }
        #endregion

        #region Button events

        private void Button_ClickFilename(object sender, RoutedEventArgs e)
        {
            // Swaps the name button for the text box, and SaveFileName is called on entering edit
            // mode.
            ButtonFilename.Visibility = Visibility.Hidden;
            FilenameText.Visibility = Visibility.Visible;
            ((VideoPreviewViewModel)DataContext).Model.SaveFileName();
        }
        #endregion

        #region Filename textbox events

        private void FilenameText_EditFinished(object sender, RoutedEventArgs e)
        {
            ButtonFilename.Visibility = Visibility.Visible;
            FilenameText.Visibility = Visibility.Hidden;
        }

        private void FilenameText_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Escape both leave edit mode; only Escape also calls CancelFileNameEdit.
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                ButtonFilename.Visibility = Visibility.Visible;
                FilenameText.Visibility = Visibility.Hidden;
            }

            if (e.Key == Key.Escape)
                ((VideoPreviewViewModel)DataContext).Model.CancelFileNameEdit();
        }

        #endregion

        private void CenterPosition()
        {
            // Runs synchronously on the window's dispatcher at Render priority and does nothing if
            // Dispatcher is null. Example: a screen with Left 0 and Width 1920 and a window of
            // Width 960 give x = 0 + (1920 - 960) / 2 = 480; y is found the same way.
            Dispatcher?.Invoke(new Action(() =>
            {
                var screen = ScreenHelper.GetTrueResolution();
                var x = (screen.Left + (screen.Width - Width) / 2);
                var y = (screen.Top + (screen.Height - Height) / 2);
                NativeHelper.MoveWindow(this, x, y, Width, Height);
            }), DispatcherPriority.Render);
        }

        /// <summary>
        /// Sets the model's window size to half of the given bounds in each dimension.
        /// </summary>
        private void GetWidthHeight(Rect bounds)
        {
            ((VideoPreviewViewModel)DataContext).Model.WindowWidth = bounds.Width / 2;
            ((VideoPreviewViewModel)DataContext).Model.WindowHeight = bounds.Height / 2;
        }

        private void VideoWindow_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                VideoSlider.Minimum = 0;
                // The slider range runs from 0 to the media length in seconds.
                // NaturalDuration.TimeSpan throws when no duration is known; the catch then skips
                // starting the timer, pausing and centering.
                VideoSlider.Maximum = VideoWindow.NaturalDuration.TimeSpan.TotalSeconds;
                ((VideoPreviewViewModel)DataContext).Model.FullTime = VideoWindow.NaturalDuration.TimeSpan;

                _mediaTimer.Start();
                // Play in VideoWindow_Loaded opens the media; pausing here leaves it stopped at
                // the start once it has opened.
                VideoWindow.Pause();
                CenterPosition();
            }
            catch { }
        }

        private void VideoWindow_Loaded(object sender, RoutedEventArgs e)
        {
            VideoWindow.Play();
        }

        private void VideoWindow_OnMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // Logs the playback error and shows its message to the user.
            LogManager.WriteExceptionToLog(e.ErrorException, "");
            NotificationManager.ShowSimpleText(e.ErrorException.Message); ;
        }

        private void VideoWindow_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Rewinds to the start once playback reaches the end.
            VideoWindow.Position = TimeSpan.Zero;
        }

        private void MouseEventHandler(object sender, MouseEventArgs args)
        {
            // Reacts only while the left button stays down after a press that began on the slider.
            if (args.LeftButton != MouseButtonState.Pressed || !_clickedInSlider) return;

            // Raising a left-button-down on the track's Thumb lets it take over the drag, so a
            // press anywhere on the track can drag at once. If the template has no PART_Track
            // Track, nothing is raised.
            var thumb = (VideoSlider.Template.FindName("PART_Track", VideoSlider) as Track)?.Thumb;

            thumb?.RaiseEvent(new MouseButtonEventArgs(args.MouseDevice, args.Timestamp, MouseButton.Left)
            {
                RoutedEvent = MouseLeftButtonDownEvent,
                Source = args.Source
            });
        }
    }
}
