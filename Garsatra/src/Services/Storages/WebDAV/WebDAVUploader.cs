using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;

namespace Garsatra.Services.Storages.WebDAV
{
    public sealed class WebDAVUploader : Uploader
    {
        public static readonly WebDAVUploader Instance = new WebDAVUploader();

        private WebDAVUploader()
        {
        }

        public override bool IsRestricted => !LicenseManager.StorageWebdav;

        /// <summary>
        /// PUTs the file into the storage's folder on the server; the link is the file's address there.
        /// </summary>
        public override async Task<UploadResult> UploadFile(UploadParameters parameters)
        {
            var service = parameters.ServiceStorage;
            var fileName = UploaderHelper.PrepareFileName(parameters.FileName);
            try
            {
                using (var client = CreateClient(service))
                {
                    if (!service.IsOverwriteFiles)
                    {
                        using (var response = await Propfind(client, service, "1", parameters.CToken))
                        {
                            response.EnsureSuccessStatusCode();
                            var xml = XDocument.Parse(await response.Content.ReadAsStringAsync(parameters.CToken));
                            var names = xml.Descendants(XName.Get("href", "DAV:"))
                                .Select(href => Path.GetFileName(Uri.UnescapeDataString(href.Value).TrimEnd('/')));
                            fileName = UploaderHelper.GetNewFileName(fileName, names);
                        }
                    }

                    var url = service.BaseUrl + UploaderHelper.FormatPath(service.Path, fileName);
                    using (var fileStream = File.OpenRead(parameters.FilePath))
                    using (var response = await client.PutAsync(url, new StreamContent(fileStream), parameters.CToken))
                    {
                        if (!response.IsSuccessStatusCode)
                            return new UploadFailResult((int)response.StatusCode);
                    }

                    return new UploadSuccessResult(url);
                }
            }
            catch (OperationCanceledException)
            {
                return new UploadCanceledResult();
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return new UploadFailResult();
            }
        }

        public override void CancelUploadFile(UploadParameters parameters)
        {
            parameters.CancelTokenSource.Cancel();
        }

        /// <summary>
        /// The folder answers PROPFIND with these credentials; every failure gives false.
        /// </summary>
        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            try
            {
                using (var client = CreateClient(service))
                using (var response = await Propfind(client, service, "0", CancellationToken.None))
                    return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }

        /// <summary>
        /// The server address with the port: ("dav.example/remote", 8443) gives
        /// "https://dav.example:8443/remote"; a scheme typed by the user is kept and a default port
        /// is left out. A blank host gives null.
        /// </summary>
        public static string FormatWebDAVServer(string host, int port)
        {
            if (string.IsNullOrWhiteSpace(host))
                return null;

            var server = new UriBuilder(host.Contains("://") ? host.Trim() : "https://" + host.Trim()) { Port = port };
            return server.Uri.AbsoluteUri.TrimEnd('/');
        }

        private static HttpClient CreateClient(ServiceStorage service)
        {
            return new HttpClient(new HttpClientHandler
            {
                Credentials = new NetworkCredential(service.Login, CryptoHelper.Decrypt(service.Password, nameof(CreateClient))),
                PreAuthenticate = true
            });
        }

        private static Task<HttpResponseMessage> Propfind(HttpClient client, ServiceStorage service, string depth, CancellationToken token)
        {
            var request = new HttpRequestMessage(new HttpMethod("PROPFIND"), service.BaseUrl + UploaderHelper.FormatPath(service.Path, ""));
            request.Headers.Add("Depth", depth);
            return client.SendAsync(request, token);
        }
    }
}
