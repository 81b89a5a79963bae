/*
 * Shows the drop zone as a small movable window that accepts drags, stays inside the virtual
 * screen, and saves its position to settings and follows it from there. A plain click opens the
 * shared context menu. Drops are raised as DroppedDataObject together with their screen point.
 * Progress from any number of tasks is kept per Guid in _progresses and averaged on the UI thread
 * into Percentage. Each change of Percentage redraws an arc, and the window shows itself while any
 * task is tracked.
 */
using Garsatra.ContextMenu;
using Garsatra.Entities.Settings;
using Garsatra.Helpers;
using Garsatra.Interfaces;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Properties;
using Garsatra.Services.Core;
using NativeHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Garsatra.Dropzone
{
    public partial class DropZoneWindow : IProgressBar
    {
        /// <summary>
        /// Set to true on drag enter and to false on drag leave or drop, so XAML can bind a
        /// highlight to it.
        /// </summary>
        public bool IsDragOver
        {
            get { return (bool)this.GetValue(IsDragOverProperty); }
            set { this.SetValue(IsDragOverProperty, value); }
        }

        public static readonly DependencyProperty IsDragOverProperty =
            DependencyProperty.Register("IsDragOver", typeof(bool), typeof(DropZoneWindow), new PropertyMetadata(false));

        /// <summary>
        /// True from a mouse press until the window is dragged or the pointer leaves it. On release
        /// it decides between opening the context menu and saving the new position.
        /// </summary>
        private bool _canClick;
        private const double OriginXOffset = 15;
        private const double OriginYOffset = 15;

        /// <summary>
        /// One entry per task, keyed by its Guid, where null means that task's progress is unknown.
        /// It is locked because the progress methods may be called from any thread.
        /// </summary>
        private readonly Dictionary<Guid, double?> _progresses = new Dictionary<Guid, double?>();

        public static readonly DependencyProperty ProgressValueProperty = DependencyProperty.Register("ProgressValue", typeof(int?), typeof(DropZoneWindow));
        public static readonly DependencyProperty PercentageProperty = DependencyProperty.Register("Percentage", typeof(int?), typeof(DropZoneWindow), new PropertyMetadata(null, OnPercentageChanged));

        public int? ProgressValue
        {
            get { return (int?)this.GetValue(ProgressValueProperty); }
            set { this.SetValue(ProgressValueProperty, value); }
        }

        public int? Percentage
        {
            get { return (int?)this.GetValue(PercentageProperty); }
            set { this.SetValue(PercentageProperty, value); }
        }

        public DropZoneWindow()
        {
            InitializeComponent();
            // Settings.Default lives longer than the window, so the handler is removed on Closed.
            // Otherwise the closed window would stay referenced and keep taking position changes.
            Settings.Default.PropertyChanged += DefaultOnPropertyChanged;
            Closed += (sender, args) =>
            {
                Settings.Default.PropertyChanged -= DefaultOnPropertyChanged;
            };
        }

        private void DefaultOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != nameof(Settings.Default.DropZonePosition))
                return;

            var newPosition = Settings.Default.DropZonePosition;
            Left = newPosition.X;
            Top = newPosition.Y;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            NativeHelper.RemoveWindowFromTaskSwitcher(this);
        }

        /// <summary>
        /// Clamps the window into the virtual screen that spans all monitors, one axis at a time.
        /// For example, with a virtual screen from 0 and 1920 wide and a Width of 100, a Left of
        /// 1900 becomes 1820.
        /// </summary>
        private void AdjustLocation()
        {
            if (Left < SystemParameters.VirtualScreenLeft) //Left
            {
                Left = SystemParameters.VirtualScreenLeft;
            }
            else if (Left + Width > SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth) //Right
            {
                Left = SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth - Width;
            }

            if (Top < SystemParameters.VirtualScreenTop) //Top
            {
                Top = SystemParameters.VirtualScreenTop;
            }
            else if (Top + Height > SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight) //Bottom
            {
                Top = SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight - Height;
            }
        }

        public static Point GetDefaultLocation()
        {
            // WorkArea is the primary desktop area minus the taskbar. The point sits 54 plus the
            // fixed offset left of its right edge and up from its bottom edge.
            return new Point(SystemParameters.WorkArea.Right - 54 - OriginXOffset, SystemParameters.WorkArea.Bottom - 54 - OriginYOffset);
        }

        private void hideIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Turning IsShowDropzone off makes DropZone's settings listener close the window,
                // and Save keeps that choice.
                Settings.Default.IsShowDropzone = false;
                Settings.Default.Save();

                HotKeyGesture gesture = Settings.Default.Hotkey_ShowHideDropZone;
                if(gesture != null) {
                    // The hotkey hint is added only when a key is bound. A gesture with Key.None
                    // shows only the first text.
                    var text = gesture.Key != Key.None ? string.Format(LanguageManager.Instance.Dropzone_HideTooltip2, gesture) : string.Empty;
                    NotificationManager.ShowSimpleText(LanguageManager.Instance.Dropzone_HideTooltip1 + text);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(DropZoneWindow) + ".hideIcon", ex);
            }
            // The event is marked handled even after an exception, so this release does not bubble
            // on to outer MouseUp handlers.
            e.Handled = true;
        }

        private void DropZoneWindow_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt turns F4 into a system key, so F4 is read from SystemKey. Swallowing it stops
            // Alt+F4 from closing the window.
            if (e.SystemKey == Key.F4 && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                e.Handled = true;
            }
        }

        private void DropZoneWindow_OnLocationChanged(object sender, EventArgs e)
        {
            AdjustLocation();
        }

        #region Drag N Drop New Node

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
            // The highlight is cleared first. The drop point is then converted from window
            // coordinates to screen coordinates.
            IsDragOver = false;

            // Inform the parent about the dropped object.
            OnDroppedDataObject(e.Data, PointToScreen(e.GetPosition(this)));
        }
        #endregion Drag N Drop New Node

        #region Moving

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            // Moving with the left button held counts as a drag, not a click. DragMove then moves
            // the window until the button is released.
            _canClick = false;
            DragMove();
        }

        #endregion

        #region Mouse Clicks

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the window cancels a pending click. During an upload, the percentage label
            // comes back in place of the cancel button shown on hover.
            _canClick = false;

            if (!UploadManager.IsUploading)
                return;

            UploadPercent.Visibility = Visibility.Visible;
            ButtonCancelUpload.Visibility = Visibility.Hidden;
        }

        private void Window_OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (!UploadManager.IsUploading)
                return;

            UploadPercent.Visibility = Visibility.Hidden;
            ButtonCancelUpload.Visibility = Visibility.Visible;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _canClick = true;
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A press and release without a drag opens the context menu, and its errors are
            // logged. After a drag, the new position is saved, which also calls
            // DefaultOnPropertyChanged with the same coordinates.
            if (_canClick)
            {
                try
                {
                    OpenContextMenu();
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog(ex);
                }
            }
            else
            {
                Settings.Default.DropZonePosition = new Point(Left, Top);
                Settings.Default.Save();
            }
        }

        #endregion

        private void OpenContextMenu()
        {
            WPFContextMenu.GetInstance().Show();
        }

        #region Progress

        private static void OnPercentageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as DropZoneWindow)?.RenderArc();
        }

        /// <summary>
        /// A new Guid is added only when it is first reported as null or 0. A non-zero value for an
        /// unknown key is ignored, while a known key takes any value. Any failure removes the key.
        /// </summary>
        public void SetProgress(Guid key, double? value, string text = null)
        {
            try
            {
                lock (_progresses)
                {
                    if (_progresses.ContainsKey(key))
                        _progresses[key] = value;
                    else if (value == null || value == 0)
                        _progresses.Add(key, value);
                }

                SetProgressValue();
            }
            catch
            {
                HideProgress(key);
            }
        }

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
                // The display is refreshed in finally, so it is redrawn even if removal fails.
                // Removing an unknown key changes nothing.
                SetProgressValue();
            }
        }

        private void SetProgressValue()
        {
            // Invoke runs the update synchronously on the UI thread, where Show and the dependency
            // properties must be used.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                lock (_progresses)
                {
                    if (_progresses.Any())
                    {
                        Show();

                        // Values are treated as fractions of 1, scaled by 100 and averaged, and
                        // any null entry gives 0. For example, 0.5 and 0.25 sum to 0.75, r is 75,
                        // and 75 / 2 is 37 after integer division, which is then clamped to 0 to
                        // 100.
                        if (_progresses.Values.All(r => r != null))
                        {
                            const double fullPercentage = 100;
                            var totalValue = _progresses.Values.Sum();
                            var r = (fullPercentage * totalValue) ?? 0;
                            Percentage = (int)r / _progresses.Count();

                            if (Percentage > 100)
                                Percentage = 100;

                            if (Percentage < 0)
                                Percentage = 0;
                        }
                        else
                            Percentage = 0;
                    }
                    else
                    {
                        // Show above ran regardless of the setting. So with no tasks left, the
                        // window is hidden again only when the user has turned the drop zone off.
                        Percentage = null;

                        if (!Settings.Default.IsShowDropzone)
                            this.Hide();
                    }
                }
            }));
        }

        /// <summary>
        /// Draws the arc clockwise from the top. The angle uses integer math, so 50 percent gives
        /// 180 and 75 percent gives 270, which needs IsLargeArc. The radius leaves room for the
        /// stroke, and the end point is shifted by the radius plus half the stroke to centre the
        /// circle in the grid.
        /// </summary>
        private void RenderArc()
        {
            var percent = Percentage ?? 0;
            int angle = percent * 360 / 100;  // angle in degree

            double radius = (ProgressGrid.ActualWidth - (3 * pathRoot.StrokeThickness)) / 2.0;
            var pathStart = new Point(radius + (pathRoot.StrokeThickness / 2.0), pathRoot.StrokeThickness / 2.0);
            var pathEnd = ComputeCartesianCoordinate(angle, radius);
            pathEnd.X += radius + (pathRoot.StrokeThickness / 2.0);
            pathEnd.Y += radius + (pathRoot.StrokeThickness / 2.0);
            pathRoot.Width = ProgressGrid.ActualWidth;
            pathRoot.Height = ProgressGrid.ActualHeight;
            pathRoot.Margin = new Thickness(pathRoot.StrokeThickness);
            bool largeArc = angle > 180.0;
            var pathArcSize = new Size(radius, radius);
            pathFigure.StartPoint = pathStart;
            // At 0 percent, and near 100 percent, the end lands within 10 units of the start in
            // both axes.
            if (Math.Abs(pathStart.X - Math.Round(pathEnd.X)) < 10 && Math.Abs(pathStart.Y - Math.Round(pathEnd.Y)) < 10)
            {
                // cannot draw full donut
                // move the point a little bit 
                pathEnd.X -= 0.01;
            }
            arcSegment.Point = pathEnd;
            arcSegment.Size = pathArcSize;
            arcSegment.IsLargeArc = largeArc;
        }

        /// <summary>
        /// Subtracting 90 degrees puts 0 at the top. Because Y grows downward, 90 gives (radius, 0)
        /// and larger angles move clockwise.
        /// </summary>
        private static Point ComputeCartesianCoordinate(double angle, double radius)
        {
            // convert to radians
            double angleRad = (Math.PI / 180.0) * (angle - 90);

            double x = radius * Math.Cos(angleRad);
            double y = radius * Math.Sin(angleRad);
            return new Point(x, y);
        }

        private void ButtonCancelUpload_Click(object sender, RoutedEventArgs e)
        {
            UploadManager.CancelUpload();
        }

        #endregion
    }
}
