/*
 * Forwards progress updates and hide requests, keyed by a Guid, to one progress display chosen
 * once from the operating system name.
 */
using System;
using Garsatra.Helpers;
using Garsatra.Interfaces;
using Garsatra.Providers;

namespace Garsatra.Managers
{
	public static class ProgressBarManager
	{
		private static readonly IProgressBar CurrentProgressBar;
		static ProgressBarManager()
		{
			// Other systems reuse the notification front provider that notifications use.
			if (SystemInfoHelper.GetOSFriendlyName().Contains("Windows 10"))
			{
				CurrentProgressBar = DropZoneProgressProvider.Instance;
			}
			else
			{
				CurrentProgressBar = NotificationFrontProvider.Instance;
			}
		}

		/// <summary>
		/// The same key must later be passed to HideProgress to remove this entry.
		/// </summary>
		public static void SetProgress(Guid key, double? value, string text = null)
		{
			CurrentProgressBar.SetProgress(key, value, text);
		}

		public static void HideProgress(Guid key)
		{
			CurrentProgressBar.HideProgress(key);
		}
	}
}
