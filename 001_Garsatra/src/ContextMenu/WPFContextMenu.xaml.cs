using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Garsatra.Helpers;

namespace Garsatra.ContextMenu
{
    /// <summary>
    /// Interaction logic for WPFContextMenu.xaml
    /// </summary>
    public partial class WPFContextMenu
    {
        private static WPFContextMenu _instance;
        private bool _closing;

        /// <summary>
        /// On repeat calls the existing window is moved to the cursor and focused before it is
        /// returned; the first call only constructs it.
        /// </summary>
        public static WPFContextMenu GetInstance()
        {
            _instance?.MoveBottomRightEdgeOfWindowToMousePosition();
            _instance?.Activate();
            _instance?.Focus();
            return _instance ?? (_instance = new WPFContextMenu());
        }

        private WPFContextMenu()
        {
            InitializeComponent();
            DataContext = new ContextMenuViewModel();
        }

        public void HideMenu()
        {
            Hide();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            MoveBottomRightEdgeOfWindowToMousePosition();
        }

        private void MoveBottomRightEdgeOfWindowToMousePosition()
        {
            var mousePos = System.Windows.Forms.Control.MousePosition;
            // Cursor position comes in device pixels, while Left and Top are in WPF units, so it
            // is divided by the current DPI scale.
            var point = new Point(mousePos.X / DpiHelper.CurrentScale.Width, mousePos.Y / DpiHelper.CurrentScale.Height);

            var wndArea = ScreenHelper.GetCurrentScreenByMouse();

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

        private void WPFContextMenu_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_closing == false)
            {
                Hide();
            }
        }
    }
}
