/*
 * Sends notifications through one provider, chosen once from the operating system name when the
 * class is first used. Callers only pass text, title, timeout and an optional click action or url.
 * They cannot pick or swap the provider.
 */
using System;

using Garsatra.Helpers;
using Garsatra.Interfaces;
using Garsatra.Providers;

namespace Garsatra.Managers
{
	public static class NotificationManager
	{
		private static readonly INotificator CurrentNotificator;
		static NotificationManager()
		{
			// A name containing "Windows 10" selects balloon tips; every other name falls through
			// to the notification front provider.
			if (SystemInfoHelper.GetOSFriendlyName().Contains("Windows 10"))
			{
				CurrentNotificator = BalloonTipProvider.Instance;
				return;
			}

			CurrentNotificator = NotificationFrontProvider.Instance;
		}
		public static void ShowSimpleText(string text, string title = null, int timeout = 3000, Action clickAction = null)
		{
			// A null or empty title is replaced by the application name before the provider is
			// called.
			if (string.IsNullOrEmpty(title))
			{
				title = AssemblyHelper.GetAppName;
			}
			CurrentNotificator?.ShowSimpleText(text, title, timeout, clickAction);
		}

		public static void ShowUploadResult(string text, string title = null, int timeout = 3000, string url = null)
		{
			// Unlike ShowSimpleText, an upload result requires a url and passes its title through
			// unchanged, even when null.
			if (string.IsNullOrEmpty(url))
			{
				throw new ArgumentNullException(nameof(url));
			}
			CurrentNotificator?.ShowUploadResult(text, title, timeout, url);
		}
	}
}
