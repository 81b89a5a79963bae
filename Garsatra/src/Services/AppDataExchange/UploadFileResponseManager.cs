/*
 * Response manager for file uploads: files end in .uploadfile and post CommandReceiveUploadFile.
 */
namespace Garsatra.Services.AppDataExchange
{
    public sealed class UploadFileResponseManager : ResponseManagerBase<UploadFileResponseManager>
    {
        protected override string ProcessName => "uploadfile";

        protected override AppDataExchangeCommand Command => AppDataExchangeCommand.CommandReceiveUploadFile;
    }
}
