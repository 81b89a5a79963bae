/*
 * Fetches an image by file id: the token and id become a query string on the download endpoint,
 * and HttpRequests.GetImageRequest turns the reply into a BitmapSource.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Storages.Core.Transport;

namespace Garsatra.Services.Storages.Garsatra.API.File
{
    public static class FileDownloadRequest
    {
        public static async Task<BitmapSource> Send(string fileId)
        {
            var link = GarsatraConstants.ApiDomain;
            var query = HttpRequests.ObjectToQuery(new Dictionary<string, string>
            {
                {"access_token", CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(Send)) },
                {"id", fileId }
            });

            return await HttpRequests.GetImageRequest(link + "/file/download" + query);
        }
    }
}
