/*
 * Creates a folder with the given title and returns the parsed FolderItemResponse. Unlike the
 * upload requests, any exception from the post or the parsing is logged and turned into a null
 * result, so callers must check for null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.API.Folder
{
    public static class FolderCreateRequest
    {
        public static async Task<FolderItemResponse> Send(string folderName)
        {
            var dictionary = new Dictionary<string, object>
            {
                {"access_token", CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(Send)) },
                {"title", folderName }
            };

            try
            {
                return JsonConvert.DeserializeObject<FolderItemResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/folder/create", dictionary));
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return null;
            }
        }
    }

    public class FolderItemResponse : Core.Transport.Response
    {
        /// <summary>
        /// There is no JsonProperty attribute, so Json.NET binds this by its property name,
        /// ignoring case.
        /// </summary>
        public FolderItem Folder { get; set; }
    }
}
