/*
 * Adds the path of a file on disk, the name it is uploaded under and a task to the shared upload
 * arguments.
 */
using System.Threading.Tasks;

namespace Garsatra.Services.ServiceEntities
{
    public class CommonServiceSendFileArgs : CommonServiceSendObjectArgs
    {
        public Task SendFile { get; set; }

        public string FilePath { get; set; }

        public string FileName { get; set; }
    }
}
