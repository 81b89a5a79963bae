// Stand-in for Box.V2's folder, file and user managers: each call is one Box REST API request.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Box.V2.Config;
using Box.V2.Models;

namespace Box.V2.Managers
{
    public class BoxFoldersManager
    {
        private readonly BoxConfig _config;
        private readonly BoxService _service;

        internal BoxFoldersManager(BoxConfig config, BoxService service)
        {
            _config = config;
            _service = service;
        }

        /// <summary>
        /// GET folders/{id}; Box gives the root folder the id "0".
        /// </summary>
        public Task<BoxFolder> GetInformationAsync(string id)
        {
            return _service.SendAsync<BoxFolder>(() =>
                new HttpRequestMessage(HttpMethod.Get, new Uri(_config.BoxApiUri, "folders/" + Uri.EscapeDataString(id))));
        }

        /// <summary>
        /// GET folders/{id}/items, the first limit files and folders.
        /// </summary>
        public Task<BoxCollection<BoxItem>> GetFolderItemsAsync(string id, int limit)
        {
            return _service.SendAsync<BoxCollection<BoxItem>>(() =>
                new HttpRequestMessage(HttpMethod.Get,
                    new Uri(_config.BoxApiUri, "folders/" + Uri.EscapeDataString(id) + "/items?limit=" + limit)));
        }
    }

    public class BoxFilesManager
    {
        private readonly BoxConfig _config;
        private readonly BoxService _service;

        internal BoxFilesManager(BoxConfig config, BoxService service)
        {
            _config = config;
            _service = service;
        }

        /// <summary>
        /// POST files/content at the upload address: the attributes (name, parent) and the bytes.
        /// </summary>
        public Task<BoxFile> UploadAsync(BoxFileRequest fileRequest, Stream stream)
        {
            return Upload(new Uri(_config.BoxUploadUri, "files/content"), fileRequest, fileRequest.Name, stream);
        }

        /// <summary>
        /// POST files/{id}/content at the upload address: a new version of the file, under fileName.
        /// </summary>
        public Task<BoxFile> UploadNewVersionAsync(string fileName, string fileId, Stream stream)
        {
            return Upload(new Uri(_config.BoxUploadUri, "files/" + Uri.EscapeDataString(fileId) + "/content"),
                new BoxFileRequest { Name = fileName }, fileName, stream);
        }

        /// <summary>
        /// PUT files/{id} with the shared link's settings; the answer carries the link.
        /// </summary>
        public Task<BoxFile> CreateSharedLinkAsync(string id, BoxSharedLinkRequest sharedLinkRequest)
        {
            return _service.SendAsync<BoxFile>(() =>
                new HttpRequestMessage(HttpMethod.Put,
                    new Uri(_config.BoxApiUri, "files/" + Uri.EscapeDataString(id) + "?fields=shared_link"))
                {
                    Content = BoxService.Json(new { shared_link = sharedLinkRequest })
                });
        }

        private async Task<BoxFile> Upload(Uri address, BoxFileRequest attributes, string fileName, Stream stream)
        {
            // The stream is read again from the same place if the request is repeated after a
            // token refresh.
            var start = stream.Position;
            var files = await _service.SendAsync<BoxCollection<BoxFile>>(() =>
            {
                stream.Position = start;
                return new HttpRequestMessage(HttpMethod.Post, address)
                {
                    Content = new MultipartFormDataContent
                    {
                        { BoxService.Json(attributes), "attributes" },
                        { new StreamContent(stream), "file", fileName }
                    }
                };
            });
            return files.Entries.First();
        }
    }

    public class BoxUsersManager
    {
        private readonly BoxConfig _config;
        private readonly BoxService _service;

        internal BoxUsersManager(BoxConfig config, BoxService service)
        {
            _config = config;
            _service = service;
        }

        /// <summary>
        /// GET users/me, the signed-in user.
        /// </summary>
        public Task<BoxUser> GetCurrentUserInformationAsync()
        {
            return _service.SendAsync<BoxUser>(() =>
                new HttpRequestMessage(HttpMethod.Get, new Uri(_config.BoxApiUri, "users/me")));
        }
    }
}
