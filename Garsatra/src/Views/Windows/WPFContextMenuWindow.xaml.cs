using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Garsatra.Infrastructure.Helpers;
using Garsatra.ViewModels;
using WpfScreenHelper;

namespace Garsatra.Views.Windows
{
    /// <summary>
    /// Interaction logic for WPFContextMenuWindow.xaml
    /// </summary>
    public partial class WPFContextMenuWindow
    {
        private static WPFContextMenuWindow _instance;
        private bool _closing;
        private Action _place;

        /// <summary>
        /// The first call only constructs the window; the Show methods place and focus it.
        /// </summary>
        public static WPFContextMenuWindow GetInstance()
        {
            return _instance ?? (_instance = new WPFContextMenuWindow());
        }

        private WPFContextMenuWindow()
        {
            InitializeComponent();
            DataContext = new ContextMenuViewModel();
            // While the menu is open the program is not idle: commands put off by CheckDelayedImplementation wait for it.
            IsVisibleChanged += (sender, e) => TriggersHelper.IsContextMenuActive = IsVisible;
        }

        /// <summary>
        /// Opens the menu in the bottom-right corner of the work area, beside the tray.
        /// </summary>
        public void ShowMenu()
        {
            ShowAt(() =>
            {
                var workArea = SystemParameters.WorkArea;
                Left = workArea.Right - ActualWidth;
                Top = workArea.Bottom - ActualHeight;
            });
        }

        public void ShowNearMouse()
        {
            ShowAt(MoveBottomRightEdgeOfWindowToMousePosition);
        }

        /// <summary>
        /// Opens the menu right of the window, or left of it where the screen ends, with its top at the window's top.
        /// </summary>
        public void ShowNearWindow(Window window)
        {
            ShowAt(() =>
            {
                var wndArea = Screen.FromWindow(window).WpfBounds;
                Left = (window.Left + window.ActualWidth + ActualWidth > wndArea.Right) ? (window.Left - ActualWidth) : (window.Left + window.ActualWidth);
                Top = Math.Min(window.Top, wndArea.Bottom - ActualHeight);
            });
        }

        public void HideMenu()
        {
            Hide();
        }

        private void ShowAt(Action place)
        {
            _place = place;
            Show();
            place();
            Activate();
            Focus();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            _place?.Invoke();
        }

        private void MoveBottomRightEdgeOfWindowToMousePosition()
        {
            var mousePos = System.Windows.Forms.Control.MousePosition;
            var screen = Screen.FromPoint(new Point(mousePos.X, mousePos.Y));
            // Cursor position comes in device pixels, while Left and Top are in WPF units, so it
            // is divided by the current DPI scale.
            var point = new Point(mousePos.X / screen.ScaleFactor, mousePos.Y / screen.ScaleFactor);

            var wndArea = screen.WpfBounds;

            // The bottom-right corner sits at the cursor unless that would push the window past
            // the left or top edge of the screen under the mouse; then the top-left corner goes
            // there.
            Left = (wndArea.Left > point.X - ActualWidth) ? point.X : (point.X - ActualWidth);
            Top = (wndArea.Top > point.Y - ActualHeight) ? point.Y : (point.Y - ActualHeight);
        }

        /// <summary>
        /// Losing focus hides the menu rather than closing it, so the single instance stays usable.
        /// </summary>
        private void WPFContextMenu_OnDeactivated(object sender, EventArgs e)
        {
            if (_closing == false)
            {
                Hide();
            }
        }

        private void WPFContextMenu_OnClosing(object sender, CancelEventArgs e)
        {
            // Once closing has begun, Hide must not be called from the deactivate or click
            // handlers.
            _closing = true;
        }

        private void WPFContextMenu_OnLoaded(object sender, RoutedEventArgs e)
        {
            Activate();
        }

        /// <summary>
        /// A click on an item hides the menu; the item's command runs after.
        /// </summary>
        private void WPFContextMenu_OnMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (_closing == false)
            {
                Hide();
            }
        }
    }
}
