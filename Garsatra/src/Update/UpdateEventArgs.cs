/*
 * Carries three flags from an update check: whether updates could be checked, and whether the
 * executable and the library are each ready to update.
 */
using System;

namespace Garsatra.Update
{
    public class UpdateEventArgs : EventArgs
    {
        public bool IsAbleToCheckUpdates { get; }

        public bool IsExeReadyToUpdate { get; }

        public bool IsLibraryReadyToUpdate { get; }

        public UpdateEventArgs(bool isAbleCheckUpdates, bool isExeReadyToUpdate, bool isLibraryReadyToUpdate)
        {
            IsAbleToCheckUpdates = isAbleCheckUpdates;
            IsExeReadyToUpdate = isExeReadyToUpdate;
            IsLibraryReadyToUpdate = isLibraryReadyToUpdate;
        }
    }
}
