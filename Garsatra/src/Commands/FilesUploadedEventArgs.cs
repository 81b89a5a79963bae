/*
 * Event data for a finished upload command, holding its success flag and the resulting URL, both
 * fixed at construction.
 */
using Garsatra.Infrastructure.Commands.Base;

namespace Garsatra.Commands
{
    public class FilesUploadedEventArgs : CommandFinishedEventArgs
    {
        public bool Succeeded { get; } = true;
        public string Url { get; } = string.Empty;

        public FilesUploadedEventArgs(bool result, string theUrl)
        {
            Succeeded = result;
            Url = theUrl;
        }
    }
}
