// Stand-in for Box.V2's configuration: the app's credentials and the Box addresses requests go to, each settable.
using System;

namespace Box.V2.Config
{
    public class BoxConfig
    {
        public BoxConfig(string clientId, string clientSecret, Uri redirectUri)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            RedirectUri = redirectUri;
        }

        public string ClientId { get; }

        public string ClientSecret { get; }

        public Uri RedirectUri { get; }

        /// <summary>
        /// Base of the API calls; ends with "/".
        /// </summary>
        public Uri BoxApiUri { get; set; } = new Uri("https://api.box.com/2.0/");

        /// <summary>
        /// Base of the file uploads; ends with "/".
        /// </summary>
        public Uri BoxUploadUri { get; set; } = new Uri("https://upload.box.com/api/2.0/");

        public Uri BoxAuthTokenUri { get; set; } = new Uri("https://api.box.com/oauth2/token");
    }
}
