/*
 * Reports one finished part to the RPC confirm_part endpoint. It sends the upload key together
 * with the etag that the storage PUT returned for that part.
 */
namespace Garsatra.Transport.MultipartUpload
{
    using Core.Common.Server;
    using Core.Common.Transport;

    internal class ConfirmPartRequest
    {
        private readonly QueryXFormPostRequest request;

        public ConfirmPartRequest()
        {
            request = new QueryXFormPostRequest();
        }

        public ServerStandardAnswer Send(string uploadKey, string etag)
        {
            return request.SendQuery(ServerConstants.GarsatraRpcDomain + "/file/multipart_upload/confirm_part", "upload_key", uploadKey, "etag", etag);
        }
    }
}
