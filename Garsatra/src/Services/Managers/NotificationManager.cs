/*
 * Single entry point for pop-up notifications, forwarding to the provider's instance unless the
 * text is empty or a full-screen app is detected.
 */
using System;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Interfaces;
using Garsatra.Services.Providers;

namespace Garsatra.Services.Managers
{
    public static class NotificationManager
    {
        /// <summary>
        /// Taken from the provider when the class is first used; Init fills it again if it was null
        /// at that time.
        /// </summary>
        private static INotificator CurrentNotificator = NotificationFrontProvider.Instance;

        public static void Init()
        {
            if (CurrentNotificator == null)
                CurrentNotificator = NotificationFrontProvider.Instance;
        }

        public static void ShowSimpleText(string text, string title = null, int timeout = 3000, Action clickAction = null, string imageUri = null)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // Notifications are dropped, not queued, while a full-screen app is found.
            if (NativeHelper.DetectFullScreenApp())
                return;

            CurrentNotificator?.ShowSimpleText(text, title, timeout, clickAction, imageUri);
        }

        public static void ShowUploadResult(string text, string title = null, int timeout = 3000, string url = null)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // Empty text is checked first, so a call with no text and no url returns quietly
            // instead of throwing.
            if (string.IsNullOrEmpty(url))
                throw new ArgumentNullException(nameof(url));

            if (NativeHelper.DetectFullScreenApp())
                return;

            CurrentNotificator?.ShowUploadResult(text, title, timeout, url);
        }
    }
}
