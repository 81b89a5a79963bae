// Stand-in for Google.Apis.CloudResourceManager.v1: the Cloud Resource Manager API's project listing, built on Google.Apis; requests go to the initializer's BaseUri when it is set.
using System.Collections.Generic;
using Google.Apis.CloudResourceManager.v1.Data;
using Google.Apis.Requests;
using Google.Apis.Services;
using Google.Apis.Util;

namespace Google.Apis.CloudResourceManager.v1
{
    public class CloudResourceManagerService : BaseClientService
    {
        public CloudResourceManagerService(Initializer initializer) : base(initializer)
        {
            BaseUri = GetEffectiveUri(BaseUriOverride, "https://cloudresourcemanager.googleapis.com/");
        }

        public override string Name => "cloudresourcemanager";

        public override string BaseUri { get; }

        public override string BasePath => "";

        public override string BatchUri => BaseUri + "batch";

        public override string BatchPath => "batch";

        public override IList<string> Features => new string[0];

        public static class Scope
        {
            public const string CloudPlatformReadOnly = "https://www.googleapis.com/auth/cloud-platform.read-only";
        }
    }

    public class ProjectsResource
    {
        /// <summary>
        /// GET v1/projects: one page of the projects the user can see.
        /// </summary>
        public class ListRequest : ClientServiceRequest<ListProjectsResponse>
        {
            public ListRequest(IClientService service) : base(service)
            {
                InitParameters();
            }

            [RequestParameter("pageToken", RequestParameterType.Query)]
            public string PageToken { get; set; }

            public override string MethodName => "list";

            public override string HttpMethod => "GET";

            public override string RestPath => "v1/projects";

            protected override void InitParameters()
            {
                base.InitParameters();
                RequestParameters.Add("pageToken", new Google.Apis.Discovery.Parameter
                {
                    Name = "pageToken",
                    IsRequired = false,
                    ParameterType = "query"
                });
            }
        }
    }
}

namespace Google.Apis.CloudResourceManager.v1.Data
{
    public class ListProjectsResponse
    {
        [Newtonsoft.Json.JsonProperty("projects")]
        public IList<Project> Projects { get; set; }

        [Newtonsoft.Json.JsonProperty("nextPageToken")]
        public string NextPageToken { get; set; }
    }

    public class Project
    {
        [Newtonsoft.Json.JsonProperty("projectId")]
        public string ProjectId { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }
    }
}
