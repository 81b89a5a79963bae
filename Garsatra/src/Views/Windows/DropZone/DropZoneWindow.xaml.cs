/*
 * Provides the floating drop-zone window. It accepts dragged data and re-raises it with screen
 * coordinates, lets the user move it while keeping it on screen, and opens the shared context menu
 * on a plain click. It also draws an upload progress ring from per-job values kept in a
 * lock-guarded dictionary: SetProgress and HideProgress update that dictionary, and
 * SetProgressValue then recomputes Percentage on the UI thread. A change to Percentage triggers
 * RenderArc. Position is shared with Settings in both directions: a finished drag saves it, and a
 * settings change moves the window.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Dropzone;
using Garsatra.Services.Interfaces;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.ViewModels;
using Size = System.Windows.Size;

namespace Garsatra.Views.Windows.DropZone
{
    public partial class DropZoneWindow: IProgressBar
    {
        #region Dependency Properties

        // Using a DependencyProperty as the backing store for IsDragOver.
        public static readonly DependencyProperty IsDragOverProperty =
            DependencyProperty.Register("IsDragOver", typeof(bool), typeof(DropZoneWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty ProgressValueProperty =
            DependencyProperty.Register("ProgressValue", typeof(int?), typeof(DropZoneWindow));

        /// <summary>
        /// Registered with a change callback so every new Percentage value redraws the arc; null
        /// clears it to the zero-angle shape.
        /// </summary>
        public static readonly DependencyProperty PercentageProperty =
            DependencyProperty.Register("Percentage", typeof(int?), typeof(DropZoneWindow), new PropertyMetadata(null, OnPercentageChanged));

        #endregion

        /// <summary>
        /// Used only by GetDefaultLocation as the gap between the window and the bottom-right
        /// corner of the work area.
        /// </summary>
        private const double OriginXOffset = 15;
        private const double OriginYOffset = 15;

        public bool IsDragOver
        {
            get { return (bool)GetValue(IsDragOverProperty); }
            set { SetValue(IsDragOverProperty, value); }
        }

        /// <summary>
        /// True only between a mouse-down and mouse-up with no drag or leave in between, which is
        /// what separates a click from a move.
        /// </summary>
        private bool _canClick;

        /// <summary>
        /// Keyed by job id; a null value means that job has no measurable progress yet. Accessed
        /// from several threads, so every read and write takes a lock on the dictionary itself.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Guid, double?> _progresses = new System.Collections.Generic.Dictionary<Guid, double?>();

        public DropZoneWindow()
        {
            InitializeComponent();
            // The Closed handler detaches this subscription so the static settings object stops
            // calling into the closed window.
            Settings.Default.PropertyChanged += DefaultOnPropertyChanged;
            Closed += (sender, args) =>
            {
                Settings.Default.PropertyChanged -= DefaultOnPropertyChanged;
            };

            // After a login that happened while the state required one, the menu opens again, but
            // only if the drop zone is meant to be visible.
            LoginManager.OnLoggedIn += (sender, args) =>
            {
                if (Settings.Default.SgsState == SgsState.LoginRequired && Settings.Default.IsShowDropzone)
                {
                    OpenContextMenu();
                }
            };

            DataContext = DropZoneViewModel.GetInstance();
        }

        private void DefaultOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                // Setting Left and Top raises LocationChanged, so a stored position that is off
                // screen is clamped again by AdjustLocation.
                case "DropZonePosition":
                    var point = Settings.Default.DropZonePosition;
                    Left = point.X;
                    Top = point.Y;
                    break;
            }
        }

        /// <summary>
        ///     Hide the dropzone from alt+tab list of windows
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            NativeHelper.RemoveWindowFromTaskSwitcher(this);
        }

        #region Moving window

        /// <summary>
        /// Clamps the window to the virtual screen spanning all monitors, one axis at a time. For
        /// example, with a 1920-wide virtual screen starting at 0 and Width 54, Left 1900 becomes
        /// 1866.
        /// </summary>
        private void AdjustLocation()
        {
            if (Left < SystemParameters.VirtualScreenLeft)
                Left = SystemParameters.VirtualScreenLeft;
            else if (Left + Width > SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth)
                Left = (SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth) - Width;

            if (Top < SystemParameters.VirtualScreenTop)
                Top = SystemParameters.VirtualScreenTop;
            else if (Top + Height > SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight)
                Top = (SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight) - Height;
        }

        public static Point GetDefaultLocation()
        {
            // With a work area right edge of 1920 this gives X = 1920 - 54 - 15 = 1851; Y is
            // computed the same way from the bottom edge.
            return new Point(SystemParameters.WorkArea.Right - 54 - OriginXOffset, SystemParameters.WorkArea.Bottom - 54 - OriginYOffset);
        }

        #endregion

        private void hideIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Settings.Default.IsShowDropzone = false;
                Settings.Default.Save();
                
                var dzHotkey = Settings.Default.Hotkey_ShowHideDropZone;
                
                if (dzHotkey != null)
                {
                    // The hotkey hint is appended only when a key is actually assigned; otherwise
                    // only the first tooltip text is shown.
                    NotificationManager.ShowSimpleText(Garsatra.Properties.Strings.Dropzone_HideTooltip1 + ((dzHotkey.Key != Key.None) ? string.Format(Garsatra.Properties.Strings.Dropzone_HideTooltip2, dzHotkey.ToString()) : string.Empty));
                }

            }
            catch (Exception ex)
            {
                Services.Managers.Logger.LogManager.WriteExceptionToLog("hideIcon_MouseLeftButtonUp", ex, "");
            }

            // Marked handled even when saving fails, so ancestor handlers that skip handled events
            // do not also treat this as a click on the window.
            e.Handled = true;
        }

        private void DropZoneWindow_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Swallows Alt+F4 so the drop zone cannot be closed from the keyboard.
            if (e.SystemKey == Key.F4 && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                e.Handled = true;
            }
        }

        private void DropZoneWindow_OnLocationChanged(object sender, EventArgs e)
        {
            AdjustLocation();
        }

        #region DROP

        public event EventHandler<DroppedDataObjectEventArgs> DroppedDataObject;

        protected virtual void OnDroppedDataObject(IDataObject droppedDataObject, Point scrBase)
        {
            DroppedDataObject?.Invoke(this, new DroppedDataObjectEventArgs(droppedDataObject, scrBase));
        }

        private void Window_DragEnter(object sender, DragEventArgs e)
        {
            IsDragOver = true;
        }

        private void Window_DragLeave(object sender, DragEventArgs e)
        {
            IsDragOver = false;
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            IsDragOver = false;
            // The position is relative to the window, so it is converted to screen coordinates
            // before subscribers receive it.
            OnDroppedDataObject(e.Data, PointToScreen(e.GetPosition(this)));
        }

        #endregion

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            // A move with the left button down counts as a drag, so the following mouse-up saves
            // the position instead of opening the menu.
            _canClick = false;
            DragMove();
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            _canClick = false;
            
            // During an upload, the percent label shows while the pointer is outside the window
            // and the cancel button shows while it is inside.
            if (!UploadManager.IsUploading) return;
           
            UploadPercent.Visibility = Visibility.Visible;
            ButtonCancelUpload.Visibility = Visibility.Hidden;
        }

        private void Window_OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (!UploadManager.IsUploading) return;

            UploadPercent.Visibility = Visibility.Hidden;
            ButtonCancelUpload.Visibility = Visibility.Visible;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _canClick = true;
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_canClick)
            {
                try
                {
                    // Invoke is synchronous but runs at idle priority, so the menu opens only
                    // after pending input and render work is processed.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        OpenContextMenu();
                    }, DispatcherPriority.ApplicationIdle);
                }
                catch(Exception ex)
                {
                    Services.Managers.Logger.LogManager.WriteExceptionToLog(ex, "");
                }
            }
            else
            {
                // Reached after a drag, so the final position persists. This also raises the
                // settings change that reapplies the same coordinates.
                Settings.Default.DropZonePosition = new Point(Left, Top);
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Open list menu
        /// </summary>
        private void OpenContextMenu()
        {
            // A banned user still gets the menu; the alert is shown first.
            if (Settings.Default.SgsState == SgsState.Banned)
            {
                AlertManager.ShowCommercialAlert();
            }

            WPFContextMenuWindow.GetInstance().ShowNearWindow(this);
        }

        #region ProgresBar

        public int? ProgressValue
        {
            get { return (int?)GetValue(ProgressValueProperty); }
            set { SetValue(ProgressValueProperty, value); }
        }

        public int? Percentage
        {
            get { return (int?)GetValue(PercentageProperty); }
            set { SetValue(PercentageProperty, value); }
        }

        private static void OnPercentageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is DropZoneWindow control)
            {
                control.RenderArc();
            }
        }
        
        /// <summary>
        /// An unknown key is added only when its first value is null or 0; later values for it
        /// replace the stored one. Any exception while updating removes the job's entry.
        /// </summary>
        public void SetProgress(Guid key, double? value, string text = null)
        {
            try
            {
                lock (_progresses)
                {
                    if (_progresses.ContainsKey(key))
                    {
                        _progresses[key] = value;
                    }
                    else
                    {
                        if (value == null || value == 0)
                        {
                            _progresses.Add(key, value);
                        }
                    }
                }

                SetProgressValue();
            }
            catch
            {
                HideProgress(key);
            }
        }

        /// <summary>
        /// The recompute in finally runs even if removal throws, so the ring reflects whatever is
        /// left.
        /// </summary>
        public void HideProgress(Guid key)
        {
            try
            {
                lock (_progresses)
                {
                    _progresses.Remove(key);
                }
            }
            finally
            {
                SetProgressValue();
            }
        }

        private void SetProgressValue()
        {
            // Runs synchronously on the window's dispatcher because callers may be on other
            // threads and Show, Hide and dependency properties need the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                lock (_progresses)
                {
                    if (_progresses.Any())
                    {
                        Show();
                        if (_progresses.Values.All(r => r != null))
                        {
                            double fullPercentage = 100;
                            // Values are fractions averaged across jobs. With 0.5 and 0.25 the sum
                            // is 0.75, giving 75, and integer division by 2 gives Percentage 37.
                            var sum = _progresses.Values.Sum();
                            var fullSum = fullPercentage * sum;
                            Percentage = (int)(fullSum ?? 0) / _progresses.Count;
                            if (Percentage > 100)
                            {
                                Percentage = 100;
                            }
                            if (Percentage < 0)
                            {
                                Percentage = 0;
                            }
                        }
                        else
                        {
                            // Any job without a value makes the whole ring show 0 rather than a
                            // partial average.
                            Percentage = 0;
                        }
                    }
                    else
                    {
                        // Once no jobs remain, the ring is cleared, and the window hides unless
                        // the user has chosen to keep the drop zone shown.
                        Percentage = null;
                        if (!Settings.Default.IsShowDropzone)
                        {
                            Hide();
                        }
                    }
                }
            }));
        }

        private void RenderArc()
        {
            // Integer math truncates, so 37 percent becomes 37 * 360 / 100 = 133 degrees.
            int angle = Percentage.GetValueOrDefault() * 360 / 100;

            // Radius of the ring, leaving room for the stroke; the start point is the top centre,
            // offset by half the stroke.
            double foo = (ProgressGrid.ActualWidth - (3 * pathRoot.StrokeThickness)) / 2;

            Point startpoint = new Point((foo + pathRoot.StrokeThickness / 2), (pathRoot.StrokeThickness / 2));

            // Compute the end point.
            Point endPoint = ComputeCartesianCoordinate(angle, foo);

            // ComputeCartesianCoordinate returns offsets from the centre, so the centre offset is
            // added to place the end point in path coordinates.
            endPoint.X = endPoint.X + foo + pathRoot.StrokeThickness / 2;
            endPoint.Y = endPoint.Y + foo + pathRoot.StrokeThickness / 2;

            pathRoot.Width = ProgressGrid.ActualWidth;
            pathRoot.Height = ProgressGrid.ActualHeight;

            pathRoot.Margin = new Thickness(pathRoot.StrokeThickness);

            // Arcs past 180 degrees must take the long way round, otherwise the shorter arc
            // between the same points would be drawn.
            bool isLargeArc = angle > 180.0;

            // Create the arc.
            Size outerArcSize = new Size(foo, foo);

            pathFigure.StartPoint = startpoint;

            // Workaround to fully render a full circle arc.
            if (Math.Abs(startpoint.X - Math.Round(endPoint.X)) < 10 && Math.Abs(startpoint.Y - Math.Round(endPoint.Y)) < 10)
                endPoint.X -= 0.01;

            arcSegment.Point = endPoint;
            arcSegment.Size = outerArcSize;
            arcSegment.IsLargeArc = isLargeArc;
        }

        private static Point ComputeCartesianCoordinate(double angle, double radius)
        {
            // Subtracting 90 degrees puts 0 at the top; with the screen's downward Y axis, angles
            // then increase clockwise, so 90 degrees gives (radius, 0).
            double angleRad = (Math.PI / 180.0) * (angle - 90);

            var x = radius * Math.Cos(angleRad);
            var y = radius * Math.Sin(angleRad);

            return new Point(x, y);
        }
        #endregion

        /// <summary>
        /// Cancel
        /// </summary>
        private void ButtonCancelUpload_Click(object sender, RoutedEventArgs e)
        {
            // The cancel button is made visible only while an upload is running and the pointer is
            // over the window.
            UploadManager.CancelUpload();
        }
    }
}
