/*
 * Keeps one notifications window at the right edge of the primary work area and forwards
 * plain-text and upload-result notifications to it. The static constructor builds the single
 * instance through the current thread's dispatcher, so the window belongs to whichever thread
 * first touches the class. Construction shows the window at once, and both forwarding methods rely
 * on it already existing.
 */
using System;
using Garsatra.Services.Interfaces;
using Garsatra.Views.Windows.Notifications;

namespace Garsatra.Services.Providers
{
    public class NotificationFrontProvider : INotificator
    {
        private const double XOffset = 15;
        private const double WindowFields = 3;

        private const double NotifyWindowWidth = 500;

        private NotificationsWindow _window;

        private static NotificationFrontProvider _instance;

        public static NotificationFrontProvider Instance => _instance;
        
        static NotificationFrontProvider()
        {
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, () => { _instance = new NotificationFrontProvider(); });
        }

        private NotificationFrontProvider()
        {
            Init();
        }

        private void Init()
        {
            var width = NotifyWindowWidth;
            var screenBottomRight = System.Windows.SystemParameters.WorkArea.BottomRight;

            // The window runs from the top of the work area to its bottom and sits 15 px in from
            // the right. For example, with a work area bottom-right of (1920, 1040), the window is
            // 500×1040 at Left 1920 − 500 − 15 = 1405.
            _window = new NotificationsWindow
            {
                Width = width,
                Height = screenBottomRight.Y,
                Top = 0,
                Left = screenBottomRight.X - width - XOffset
            };

            _window.Show();
        }

        public void ShowSimpleText(string text, string title = null, int timeout = 3000, Action clickAction = null, string imageUri = null)
        {
            _window.ShowSimpleText(text, title, timeout, clickAction, imageUri);
        }

        public void ShowUploadResult(string text, string title = null, int timeout = 3000, string url = null)
        {
            _window.ShowUploadResult(title, text, url, timeout);
        }
    }
}
