namespace Garsatra.Native
{
    /// <summary>The upload the user asked for in the editor.</summary>
    public class UploadInfo
    {
        public UploadTarget target;
        public string folderId;
    }
}
