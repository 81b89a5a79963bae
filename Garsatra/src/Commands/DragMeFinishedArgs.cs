/*
 * Event data reporting whether the command finished successfully, given as the constructor's only
 * argument.
 */
using Garsatra.Infrastructure.Commands.Base;

namespace Garsatra.Commands
{
    public class DragMeFinishedArgs : CommandFinishedEventArgs
    {
        public DragMeFinishedArgs(bool result)
        {
            IsSuccessful = result;
        }

        public bool IsSuccessful;
    }
}
