// Stand-in for Google.Apis.YouTube.v3: the YouTube Data API's video upload, built on Google.Apis; requests go to the initializer's BaseUri when it is set.
using System.Collections.Generic;
using System.IO;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.Util;
using Google.Apis.YouTube.v3.Data;

namespace Google.Apis.YouTube.v3
{
    public class YouTubeService : BaseClientService
    {
        public YouTubeService(Initializer initializer) : base(initializer)
        {
            BaseUri = GetEffectiveUri(BaseUriOverride, "https://youtube.googleapis.com/");
            Videos = new VideosResource(this);
        }

        public override string Name => "youtube";

        public override string BaseUri { get; }

        public override string BasePath => "";

        public override string BatchUri => BaseUri + "batch";

        public override string BatchPath => "batch";

        public override IList<string> Features => new string[0];

        public VideosResource Videos { get; }

        public static class Scope
        {
            public const string YoutubeUpload = "https://www.googleapis.com/auth/youtube.upload";
        }
    }

    public class VideosResource
    {
        private readonly IClientService _service;

        public VideosResource(IClientService service)
        {
            _service = service;
        }

        /// <summary>
        /// Uploads the stream as a new video with the given metadata; part names the parts of the
        /// body that are sent ("snippet,status").
        /// </summary>
        public InsertMediaUpload Insert(Video body, string part, Stream stream, string contentType)
        {
            return new InsertMediaUpload(_service, body, part, stream, contentType);
        }

        public class InsertMediaUpload : ResumableUpload<Video, Video>
        {
            public InsertMediaUpload(IClientService service, Video body, string part, Stream stream, string contentType)
                : base(service, "upload/youtube/v3/videos", "POST", stream, contentType)
            {
                Part = part;
                Body = body;
            }

            [RequestParameter("part", RequestParameterType.Query)]
            public string Part { get; set; }
        }
    }
}
