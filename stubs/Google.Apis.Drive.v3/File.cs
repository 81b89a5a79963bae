// Stand-in for Google.Apis.Drive.v3.Data.File: the app passes upload links around in it; no Drive request is made.
namespace Google.Apis.Drive.v3.Data
{
    public class File
    {
        /// <summary>
        /// The link that opens the file in a browser.
        /// </summary>
        public string WebViewLink { get; set; }
    }
}
