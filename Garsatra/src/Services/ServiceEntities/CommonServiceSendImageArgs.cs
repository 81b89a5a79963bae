/*
 * Adds an in-memory image to the shared upload arguments: its bytes, title, extension and the
 * format used to build the MIME type.
 */
using Core.Common.Files;

namespace Garsatra.Services.ServiceEntities
{
    public class CommonServiceSendImageArgs : CommonServiceSendObjectArgs
    {
        public byte[] Buffer { get; set; }

        public FileTitle Title { get; set; }

        public string Extension { get; set; }

        public string FormatToSend { get; set; }
    }
}
