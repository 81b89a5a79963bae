/*
 * Arguments shared by uploads: the target folder, a progress callback, the callback that receives
 * the resulting Drive File, and whether the upload is public.
 */
using System;
using Google.Apis.Drive.v3.Data;

namespace Garsatra.Services.ServiceEntities
{
    public class CommonServiceSendObjectArgs
    {
        public string FolderId { get; set; }

        public Action<double> UploadProgressHandler { get; set; }

        public Action<Google.Apis.Drive.v3.Data.File> ResponseReceivedHandler { get; set; }
        public bool IsPublicUpload { get; set; }
    }
}
