/*
 * Closes a multipart upload by sending its upload key to the confirm endpoint. The facade calls
 * this after the last part and repeats the call once if the first attempt fails.
 */
namespace Garsatra.Transport.MultipartUpload
{
    using Core.Common.Server;
    using Core.Common.Transport;

    internal class ConfirmRequest
    {
        private readonly QueryXFormPostRequest request;

        public ConfirmRequest()
        {
            request = new QueryXFormPostRequest();
        }

        public ServerStandardAnswer Send(string uploadKey)
        {
            return request.SendQuery(ServerConstants.GarsatraRpcDomain + "/file/multipart_upload/confirm", "upload_key",
                                     uploadKey);
        }
    }
}
