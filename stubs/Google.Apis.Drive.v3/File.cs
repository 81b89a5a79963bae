// Stand-in for Google.Apis.Drive.v3.Data.File: the Drive API's file resource, with the fields the app reads.
namespace Google.Apis.Drive.v3.Data
{
    public class File
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The link that opens the file in a browser.
        /// </summary>
        public string WebViewLink { get; set; }
    }
}
