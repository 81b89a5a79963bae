using Garsatra.Infrastructure.Commands.Base;

namespace Garsatra.Infrastructure.Commands
{
    public class SaveCommandEventArgs : CommandFinishedEventArgs
    {
        /// <summary>
        ///     Was an image saved to file or not
        /// </summary>
        public readonly bool IsSaved;

        public SaveCommandEventArgs(bool succeeded) => IsSaved = succeeded;
    }
}
