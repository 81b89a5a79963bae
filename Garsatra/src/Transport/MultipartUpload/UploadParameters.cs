/*
 * Input for one multipart upload. AreValid requires a non-null token, title, MIME type and stream,
 * and a byte count above zero. folderId may be null.
 */
namespace Garsatra.Transport.MultipartUpload
{
    using System.IO;

    internal class UploadParameters
    {
        public long bytesCount;
        public Stream dataStream;
        public string folderId;
        public string mime;
        public string title;
        public string token;

        public bool AreValid()
        {
            return token != null && title != null && mime != null && dataStream != null && bytesCount > 0;
        }
    }
}
