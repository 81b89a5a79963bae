/*
 * Exposes the drop zone's progress display as a process-wide singleton, built once in the static
 * constructor.
 */
using System;
using Garsatra.Services.Interfaces;
using Garsatra.Services.Managers;

namespace Garsatra.Services.Providers
{
    public class DropZoneProgressProvider : IProgressBar
    {
        #region Singleton

        private DropZoneProgressProvider()
        {
        }

        public static DropZoneProgressProvider Instance { get; }

        #endregion

        static DropZoneProgressProvider()
        {
            Instance = new DropZoneProgressProvider();
        }

        public void Init()
        {
        }

        public void SetProgress(Guid key, double? value, string text = null)
        {
            // The null-conditional call drops the update without error when the application has no
            // drop zone, so callers need not check for one.
            ApplicationManager.Instance.AppDropZone?.SetProgress(key, value, text);
        }

        public void HideProgress(Guid key)
        {
            ApplicationManager.Instance.AppDropZone?.HideProgress(key);
        }
    }
}
