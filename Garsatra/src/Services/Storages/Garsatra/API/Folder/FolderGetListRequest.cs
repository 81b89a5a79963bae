/*
 * Fetches the user's folders, sending only the access token. Any failure is logged and returns
 * null instead of throwing, so callers must check for null.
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
    public static class FolderListRequest
    {
        public static async Task<FolderListResponse> Send()
        {
            var dictionary = new Dictionary<string, object>
            {
                {"access_token", CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(Send)) }
            };

            try
            {
                return JsonConvert.DeserializeObject<FolderListResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/folder/list", dictionary));
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return null;
            }
        }
    }

    public class FolderListResponse : Core.Transport.Response
    {
        /// <summary>
        /// There is no attribute, so Json.NET binds this to a folders key by name, ignoring case.
        /// </summary>
        public List<FolderItem> Folders { get; set; }
    }
}
