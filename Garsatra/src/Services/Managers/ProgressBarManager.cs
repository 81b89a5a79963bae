/*
 * Passes progress updates to a single progress display chosen once in the static constructor;
 * callers use the same Guid to update and later hide one entry.
 */
using System;
using Garsatra.Services.Interfaces;
using Garsatra.Services.Providers;

namespace Garsatra.Services.Managers
{
    public static class ProgressBarManager
    {
        private static readonly IProgressBar CurrentProgressBar;

        static ProgressBarManager()
        {
            CurrentProgressBar = DropZoneProgressProvider.Instance;
        }

        public static void SetProgress(Guid key, double? value = null, string text = null)
        {
            CurrentProgressBar.SetProgress(key, value, text);
        }

        public static void HideProgress(Guid key)
        {
            CurrentProgressBar.HideProgress(key);
        }
    }
}
