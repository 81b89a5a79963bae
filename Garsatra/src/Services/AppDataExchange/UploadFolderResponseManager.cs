/*
 * Response manager for folder uploads: files end in .uploadfolder and post
 * CommandReceiveUploadFolder.
 */
namespace Garsatra.Services.AppDataExchange
{
    public sealed class UploadFolderResponseManager : ResponseManagerBase<UploadFolderResponseManager>
    {
        protected override string ProcessName => "uploadfolder";

        protected override AppDataExchangeCommand Command => AppDataExchangeCommand.CommandReceiveUploadFolder;
    }
}
