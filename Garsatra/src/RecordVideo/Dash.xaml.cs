/*
 * Places a window at an edge of the screen area returned by ScreenHelper.GetTrueResolution and
 * slides its content panel in and out. The constructor binds a DashViewModel built from four
 * commands and subscribes to application settings and the RecordVideo instance. OnClosed removes
 * both handlers. ChangePosition works out the window's spot from the dock position, records a
 * start and an end point, and moves the window. Load, first render, DPI changes and changes to the
 * monitor or dock-position settings all rerun it. SlideWindow animates the panel's layout scale,
 * and for Left and Top docks the window edge too, between those two points.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Garsatra.Properties;
using System.Windows.Media.Animation;
using Garsatra.Entities.Settings;
using Garsatra.Helpers;
using Dock = System.Windows.Controls.Dock;
using System.ComponentModel;
using System.Windows.Threading;
using Garsatra.Entities;
using NativeHelpers;

namespace Garsatra.RecordVideo
{
    public partial class Dash : PerMonitorDPIWindow
    {
        #region Constructor

        /// <summary>
        /// Both handlers attached here tie this window to shared sources, and OnClosed detaches
        /// them, so any new subscription needs a matching removal there.
        /// </summary>
        public Dash(ICommand buttonStopCommand, ICommand buttonArrowCommand, ICommand buttonRectangleCommand, ICommand buttonPenCommand)
        {
            InitializeComponent();

            DataContext = new DashViewModel(buttonStopCommand, buttonArrowCommand, buttonRectangleCommand, buttonPenCommand);

            Settings.Default.PropertyChanged += DefaultOnPropertyChanged;
            RecordVideo.GetInstance().PropertyChanged += Recording_OnPropertyChanged;
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Window position from the last ChangePosition; sliding back out returns the window's Left
        /// or Top to this point.
        /// </summary>
        private Point _startPanelPoint;
        /// <summary>
        /// Start point offset by ContentPanel's actual size, divided by the DPI scale when
        /// isDpiScaled is false; sliding in moves the window's Left or Top here.
        /// </summary>
        private Point _endPanelPoint;
        /// <summary>
        /// Set when a slide is requested, not when its animation ends, so the mouse handlers track
        /// the last requested direction.
        /// </summary>
        private bool _panelSlideIn;
        /// <summary>
        /// Set in Dash_OnClosing so a DPI change that arrives during closing does not reposition
        /// the window.
        /// </summary>
        public bool IsClosing;
        #endregion

        #region Events
        private void Dash_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Fix for the AppSwitchers (Alt+Tab / Win+Tab)
            NativeHelper.RemoveWindowFromTaskSwitcher(this);

            // Hide window until content is loaded and DPI is updated
            Visibility = Visibility.Hidden;

            // Invoke at ApplicationIdle runs ChangePosition on the UI thread only after work
            // queued at higher priorities, such as layout and rendering, and blocks until it
            // returns.
            Dispatcher?.Invoke(ChangePosition, DispatcherPriority.ApplicationIdle);
        }

        private void Dash_OnClosing(object sender, CancelEventArgs e)
        {
            IsClosing = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            Settings.Default.PropertyChanged -= DefaultOnPropertyChanged;
            RecordVideo.GetInstance().PropertyChanged -= Recording_OnPropertyChanged;

            base.OnClosed(e);
        }

        private void Dash_KeyDown(object sender, KeyEventArgs e)
        {
            // Prevent the dash window from closing via alt-f4
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
            {
                return;
            }

            // With Alt held, F4 arrives as Key.System and the real key is in SystemKey; marking it
            // handled stops the default close.
            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
        }

        private void Dash_OnContentRendered(object sender, EventArgs e)
        {
            // Weird issue with the window not being in the right position inside the task bar screen, so this does the trick
            ChangePosition();

            // As we hide the window when it's created to fix the position issue, we then re-render
            Visibility = Visibility.Visible;
        }

        private void Dash_OnDPIChanged(object sender, EventArgs e)
        {
            if (IsClosing)
            {
                return;
            }

            Dispatcher?.Invoke(ChangePosition, DispatcherPriority.ApplicationIdle);
        }

        private void DefaultOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the monitor and dock-position settings move the window; every other settings
            // change is ignored.
            if (e.PropertyName == nameof(Settings.Default.Record_SettingsMonitor) || e.PropertyName == nameof(Settings.Default.Record_SettingsDashPos))
            {
                Dispatcher?.Invoke(ChangePosition, DispatcherPriority.ApplicationIdle);
            }
        }

        private void Recording_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When recording starts with the tool panel floated, the panel scales to 0 over 0.6
            // seconds after a one-second delay. If SlideWindow passes its guards, _panelSlideIn
            // becomes true, so SlideWindowIn will not repeat the slide.
            if (e.PropertyName == nameof(RecordVideo.IsRecording) && RecordVideo.GetInstance().IsRecording && Settings.Default.Record_SettingsToolPanelState == SideBarStates.Floated)
            {
                SlideWindow(true, 0.6, 1);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Each dock pins one axis to a screen edge and centres the other. Example: with a true
        /// resolution of 0,0,1920x1080 and a 400x60 window, Dock.Top gives Top = 1080 - 60 = 1020
        /// and Left = (1920 - 400) / 2 = 760. Dock.Right places the window on the left edge and
        /// Dock.Left on the right edge. Width and height are passed through unchanged.
        /// </summary>
        private void ChangePosition()
        {
            var trueResolution = ScreenHelper.GetTrueResolution();

            // True when the primary screen's true-resolution rectangle contains the target
            // rectangle; this decides whether ContentPanel's size is used as is or divided by the
            // DPI scale for the end point.
            var isDpiScaled = ScreenHelper.GetTrueResolution(System.Windows.Forms.Screen.PrimaryScreen.Bounds).Contains(trueResolution);

            var dockPosition = RecordVideo.GetDashPosition();
            var currentWindowWidth = Width;
            var currentWindowHeight = Height;
            var currentWindowLeft = Left;
            var currentWindowTop = Top;
            switch (dockPosition)
            {
                case Dock.Right:
                    currentWindowLeft = trueResolution.Left;
                    currentWindowTop = trueResolution.Top + (trueResolution.Height - Height) / 2;
                    break;
                case Dock.Bottom:
                    currentWindowTop = trueResolution.Top;
                    currentWindowLeft = trueResolution.Left + (trueResolution.Width - Width) / 2;
                    break;
                case Dock.Left:
                    currentWindowLeft = trueResolution.Right - Width;
                    currentWindowTop = trueResolution.Top + (trueResolution.Height - Height) / 2;
                    break;
                case Dock.Top:
                    currentWindowTop = trueResolution.Bottom - Height;
                    currentWindowLeft = trueResolution.Left + (trueResolution.Width - Width) / 2;
                    break;
            }

            // Example: at scale 1.5 with isDpiScaled false, a 60-wide panel puts the end X 40 past
            // the start X.
            _startPanelPoint = new Point(currentWindowLeft, currentWindowTop);
            _endPanelPoint = isDpiScaled
                ? new Point(currentWindowLeft + ContentPanel.ActualWidth, currentWindowTop + ContentPanel.ActualHeight)
                : new Point(currentWindowLeft + ContentPanel.ActualWidth / DpiHelper.CurrentScale.Width, currentWindowTop + ContentPanel.ActualHeight / DpiHelper.CurrentScale.Height);

            NativeHelper.MoveWindow(this, currentWindowLeft, currentWindowTop, currentWindowWidth, currentWindowHeight);
        }
        #endregion

        #region Slide
        /// <summary>
        /// Returns early while the last requested state is already slid in, so repeated mouse
        /// events do not restart the animation.
        /// </summary>
        private void SlideWindowIn(object sender, MouseEventArgs e)
        {
            if (_panelSlideIn)
            {
                return;
            }

            SlideWindow(true, 0.3, 0.3);
        }

        /// <summary>
        /// Mirrors SlideWindowIn: it runs only if a slide-in was the last request, and it uses a
        /// shorter 0.2 second delay.
        /// </summary>
        private void SlideWindowOut(object sender, MouseEventArgs e)
        {
            if (!_panelSlideIn)
            {
                return;
            }

            SlideWindow(false, 0.3, 0.2);
        }

        /// <summary>
        /// When value is true the panel's layout scale goes to 0, and when false it goes back to 1.
        /// The animation lasts duration seconds, starts after begintime seconds and decelerates
        /// fully. Nothing runs unless ContentPanel is enabled and the tool panel is floated. For
        /// Right and Bottom only the scale changes. For Left and Top the window's Left or Top also
        /// animates between _startPanelPoint and _endPanelPoint. A new storyboard is built on every
        /// call.
        /// </summary>
        private void SlideWindow(bool value, double duration, double begintime = 0)
        {
            if (!ContentPanel.IsEnabled)
            {
                return;
            }

            if (Settings.Default.Record_SettingsToolPanelState != SideBarStates.Floated)
            {
                return;
            }

            var dockPosition = RecordVideo.GetDashPosition();
            var panelStoryboard = new Storyboard();

            var panelAnimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromSeconds(duration),
                DecelerationRatio = 1,
                BeginTime = TimeSpan.FromSeconds(begintime)
            };

            var windowAnimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromSeconds(duration),
                DecelerationRatio = 1,
                BeginTime = TimeSpan.FromSeconds(begintime)
            };

            if (value)
            {
                _panelSlideIn = true;
                panelAnimation.To = 0;
                switch (dockPosition)
                {
                    case Dock.Left:
                        windowAnimation.To = _endPanelPoint.X;
                        break;
                    case Dock.Top:
                        windowAnimation.To = _endPanelPoint.Y;
                        break;
                }
            }
            else
            {
                _panelSlideIn = false;
                panelAnimation.To = 1;
                switch (dockPosition)
                {
                    case Dock.Left:
                        windowAnimation.To = _startPanelPoint.X;
                        break;
                    case Dock.Top:
                        windowAnimation.To = _startPanelPoint.Y;
                        break;
                }
            }

            Storyboard.SetTarget(panelAnimation, ContentPanel);
            Storyboard.SetTarget(windowAnimation, CurrentWindow);
            switch (dockPosition)
            {
                case Dock.Right:
                    // These property paths expect ContentPanel's LayoutTransform to expose ScaleX
                    // and ScaleY, as a ScaleTransform does.
                    Storyboard.SetTargetProperty(panelAnimation, new PropertyPath("LayoutTransform.ScaleX"));
                    panelStoryboard.Children = new TimelineCollection { panelAnimation };
                    break;
                case Dock.Left:
                    Storyboard.SetTargetProperty(panelAnimation, new PropertyPath("LayoutTransform.ScaleX"));
                    Storyboard.SetTargetProperty(windowAnimation, new PropertyPath(LeftProperty));
                    panelStoryboard.Children = new TimelineCollection { panelAnimation, windowAnimation };
                    break;
                case Dock.Bottom:
                    Storyboard.SetTargetProperty(panelAnimation, new PropertyPath("LayoutTransform.ScaleY"));
                    panelStoryboard.Children = new TimelineCollection { panelAnimation };
                    break;
                case Dock.Top:
                    Storyboard.SetTargetProperty(panelAnimation, new PropertyPath("LayoutTransform.ScaleY"));
                    Storyboard.SetTargetProperty(windowAnimation, new PropertyPath(TopProperty));
                    panelStoryboard.Children = new TimelineCollection { panelAnimation, windowAnimation };
                    break;
            }

            panelStoryboard.Begin();
        }
        #endregion
    }
}
