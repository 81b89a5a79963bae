/*
 * Opens a multipart upload session on the RPC server using the access token, title and MIME type.
 * It returns the raw answer, from which the facade reads the upload key, upload URL and headers.
 */
namespace Garsatra.Transport.MultipartUpload
{
    using Core.Common.Server;
    using Core.Common.Transport;

    internal class CreateRequest
    {
        private readonly QueryXFormPostRequest request;

        public CreateRequest()
        {
            request = new QueryXFormPostRequest();
        }

        public ServerStandardAnswer Send(string token, string title, string mime, string folderId)
        {
            // folder_id is posted only when it is non-empty. A null or empty folder leaves the
            // pair out rather than sending an empty value.
            if (!string.IsNullOrEmpty(folderId))
            {
                return request.SendQuery(ServerConstants.GarsatraRpcDomain + "/file/multipart_upload/create",
                                         "access_token",
                                         token, "title", title, "mime_type", mime, "folder_id", folderId);
            }
            return request.SendQuery(ServerConstants.GarsatraRpcDomain + "/file/multipart_upload/create", "access_token",
                                     token, "title", title, "mime_type", mime);
        }
    }
}
