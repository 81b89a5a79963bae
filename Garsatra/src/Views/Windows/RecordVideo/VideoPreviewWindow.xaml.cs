/*
 * Plays a recorded video file in a MediaElement and lets the user rename it, inside a window half
 * the size of the selected recording monitor and centred on it, with VideoPreviewViewModel as
 * DataContext. A DispatcherTimer is created on Loaded and started only in MediaOpened; it copies
 * the playback position into the slider. Dragging the slider seeks the media in the other
 * direction. The _isPlaying flag is shared by the play/pause button, clicks on the video and
 * slider drags. Closing stops the timer and releases the media.
 */
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.ViewModels.RecordVideo;
using WpfScreenHelper;
using WpfScreenHelper.Enum;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Garsatra.Properties;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace Garsatra.Views.Windows.RecordVideo
{
    /// <summary>
    ///     Interaction logic for VideoPreviewWindow.xaml
    ///     В чем идея: грубо скомбинировали из отдельных кусков управления
    ///     медиаэлементом, добавив
    ///     просто кнопку для старта/паузы, а также управление процессом
    ///     через ползунок.
    /// </summary>
    public partial class VideoPreviewWindow : Window
    {
        /// <summary>
        /// Polls the playback position; it stays null until VideoPreview_OnLoaded runs.
        /// </summary>
        private DispatcherTimer _mediaTimer;
        /// <summary>
        /// The window's own record of the play state, toggled only by PlayPauseVideo.
        /// </summary>
        private bool _isPlaying;
        /// <summary>
        /// Set only inside VideoSlider_OnMouseMove, so MediaTimer_Tick does not overwrite the value
        /// the user is dragging.
        /// </summary>
        private bool _isDraggingSlider;

        public VideoPreviewWindow(string videoPath)
        {
            InitializeComponent();
            // A missing file is logged and reported, but construction still continues and the view
            // model is created with the same path.
            if (!File.Exists(videoPath))
            {
                LogManager.WriteExceptionToLog(nameof(VideoPreviewWindow), new Exception(Strings.NoMediaFile));
                NotificationManager.ShowSimpleText(Strings.NoMediaFile);
            }
            // Each dimension is half of the monitor's WPF bounds, so a 1920×1080 monitor gives a
            // 960×540 window.
            Width = ScreenHelper.ScreenFromName(Settings.Default.Record_SelectedMonitor).WpfBounds.Width / 2;
            Height = ScreenHelper.ScreenFromName(Settings.Default.Record_SelectedMonitor).WpfBounds.Height / 2;
            WindowHelper.SetWindowPosition(this, WindowPositions.Center,
                ScreenHelper.ScreenFromName(Settings.Default.Record_SelectedMonitor));
            DataContext = new VideoPreviewViewModel(this, videoPath);
            // Copies the window's visibility into a shared flag every time it changes.
            IsVisibleChanged += (sender, args) => TriggersHelper.IsVideoPreviewActive = IsVisible;
        }

        #region Media Element actions

        /// <summary>
        /// Stops polling and detaches the tick handler, then clears and closes the media source;
        /// any exception is swallowed so that closing is not interrupted.
        /// </summary>
        private void StopPlayer()
        {
            try
            {
                _mediaTimer.Stop();
                _mediaTimer.Tick -= MediaTimer_Tick;
                VideoElement.Stop();
                VideoElement.Source = null;
                VideoElement.Close();
            }
            catch { }
        }

        private void VideoPreview_OnLoaded(object sender, RoutedEventArgs e)
        {
            // A 50 ms interval updates the slider about 20 times a second; the timer does not
            // start until VideoElement_MediaOpened.
            _mediaTimer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(50)};
            _mediaTimer.Tick += MediaTimer_Tick;
        }

        private void VideoPreview_OnClosing(object sender, CancelEventArgs e)
        {
            StopPlayer();
        }

        private void MediaTimer_Tick(object sender, EventArgs e)
        {
            if (VideoElement.Source != null)
            {
                // Without a known duration, or while the user drags, the slider is left alone;
                // otherwise a position of 12.5 s sets the slider to 12.5.
                if (VideoElement.NaturalDuration.HasTimeSpan && !_isDraggingSlider)
                {
                    VideoSlider.Value = VideoElement.Position.TotalSeconds;
                }
            }
        }


        // Обновляем позицию MediaElement'а при Dragging (перемещении слайдера),
        // а не раз в debounce-момент
        // https://stackoverflow.com/questions/3175211/seeking-with-mediaelement-source-set-to-filestream
        private void VideoSlider_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Only a move with the left button held counts as a drag.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            if (_isPlaying)
            {
                VideoElement.Pause();
            }
            // With the flag set, a synthetic MouseLeftButtonDown on the template's track thumb
            // starts a thumb drag so the slider value follows the cursor; the media position is
            // then taken from that value.
            _isDraggingSlider = true;
            (VideoSlider.Template.FindName("PART_Track", VideoSlider) as Track)?.Thumb.RaiseEvent(
                new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left)
                {
                    RoutedEvent = MouseLeftButtonDownEvent,
                    Source = e.Source
                });
            VideoElement.Position = TimeSpan.FromSeconds(VideoSlider.Value);
            _isDraggingSlider = false;
            // Playback resumes only if it was running before, since _isPlaying is not changed by
            // the drag.
            if (_isPlaying)
            {
                VideoElement.Play();
            }
        }

        private void VideoSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is in seconds, so 75.4 shows as "00:01:15".
            SliderCurrentTime.Text = TimeSpan.FromSeconds(VideoSlider.Value).ToString(@"hh\:mm\:ss");
        }
        #endregion        

        #region Titlebar events

        #pragma warning disable IDE0060 // Remove unused parameter
        private void PART_CLOSE_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PART_MINIMIZE_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void PART_MAXIMIZE_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
        }
        #pragma warning restore IDE0060 // Remove unused parameter

        /// <summary>
        /// тянем курсор вызывая SizeMove/Drag
        /// </summary>
        private void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        #endregion

        private void PlayPauseButton_OnClick(object sender, RoutedEventArgs e)
        {
            PlayPauseVideo();
        }

        private void Button_ShowEditFileName(object sender, RoutedEventArgs e)
        {
            ButtonFilename.Visibility = Visibility.Hidden;
            ExtComboBox.Visibility = Visibility.Hidden;
            FilenameText.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// При потере фокуса (или клике по окну) возвращаем отображение имени файла.
        /// </summary>
        private void FilenameText_LostFocus(object sender, RoutedEventArgs e)
        {
            ButtonFilename.Visibility = Visibility.Visible;
            ExtComboBox.Visibility = Visibility.Visible;
            FilenameText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Нажатие на клавиатуре на элементе формы FilenameText (TextBox).
        /// </summary>
        private void FilenameText_OnKeyDown(object sender, KeyEventArgs e)
        {
            // All other keys pass through to the text box unchanged.
            if (e.Key != Key.Return && e.Key != Key.Escape)
            {
                return;
            }           
            var textBox = (TextBox) sender;
            var binding = textBox.GetBindingExpression(TextBox.TextProperty);
            if (e.Key == Key.Return)
            {
                // Return commits the typed name to the bound source.
                binding?.UpdateSource();
            }
            else if (e.Key == Key.Escape)
            {
                // Escape reloads the text from the source, which discards the edit.
                binding?.UpdateTarget();
            }
            // edited ported from FilenameText_LostFocus
            // just in case event order changes
            ButtonFilename.Visibility = Visibility.Visible;
            // Only the filename button and the text box are switched back here; ExtComboBox is
            // made visible again in FilenameText_LostFocus.
            FilenameText.Visibility = Visibility.Hidden;
        }

        // Prepare MediaElement before start - https://stackoverflow.com/a/5933156
        private void VideoElement_Loaded(object sender, RoutedEventArgs e)
        {
            // Play followed straight away by Pause makes the element load the media, while
            // playback stays paused and matches the initial _isPlaying value of false.
            VideoElement.Play();
            VideoElement.Pause();
        }

        private void VideoElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            VideoSlider.Minimum = 0;
            // The slider runs in seconds from 0 to the duration, so a 90 s video gives a maximum
            // of 90 and "00:01:30"; without a known duration the range falls back to 0–1.
            if (VideoElement.NaturalDuration.HasTimeSpan)
            {
                VideoSlider.Maximum = VideoElement.NaturalDuration.TimeSpan.TotalSeconds;
            }
            else
            {
                VideoSlider.Maximum = 1;
            }
            SliderMaxTime.Text = TimeSpan.FromSeconds(VideoSlider.Maximum).ToString(@"hh\:mm\:ss");
            // The timer starts only here, once the slider range is set, so ticks never come before
            // the media is open.
            _mediaTimer.Start();
        }

        private void VideoElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PlayPauseVideo();
        }

        private void VideoElement_OnMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // A playback failure is logged, and its message is shown to the user.
            LogManager.WriteExceptionToLog(e.ErrorException);
            NotificationManager.ShowSimpleText(e.ErrorException.Message);
        }

        /// <summary>
        /// Запуск или пауза воиспроизведения а после инверсия флага `IsPlaying`
        /// </summary>
        private void PlayPauseVideo()
        {
            // Both the button and clicks on the video come here, so the play state changes in one
            // place.
            if (_isPlaying)
            {
                VideoElement.Pause();
            }
            else
            {
                VideoElement.Play();
            }
            _isPlaying = !_isPlaying;
            // Sets the toggle button from the flag, so the button stays correct when playback was
            // toggled by clicking the video.
            PlayPauseButton.IsChecked = _isPlaying;
        }
    }
}
