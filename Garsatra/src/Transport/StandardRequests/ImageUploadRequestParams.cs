/*
 * Carries the inputs for an image upload request, along with the form field names that request
 * uses when it builds its query list.
 */
namespace Garsatra.Transport.StandardRequests
{
    internal class ImageUploadRequestParams
    {
        public const string ACCESS_TOKEN_PARAMETER_NAME = "access_token";
        public const string TITLE_PARAMETER_NAME = "title";
        public const string FOLDER_ID_PARAMETER_NAME = "folder_id";
        public const string WIDTH_PARAMETER_NAME = "width";
        public const string HEIGHT_PARAMETER_NAME = "height";

        #region Properties

        public string Title { get; set; }
        public string FolderID { get; set; }
        public string Mime { get; set; }
        public string ExtensionWithoutDot { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// Main image bytes, sent with Mime as the content type; PreviewBuffer, when non-null, adds
        /// a PNG preview part.
        /// </summary>
        public byte[] Buffer { get; set; }
        public byte[] PreviewBuffer { get; set; }
        public bool IsPublicUpload { get; set; }

        #endregion
    }
}
