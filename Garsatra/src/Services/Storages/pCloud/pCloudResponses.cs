using System.Collections.Generic;

namespace Garsatra.Services.Storages.pCloud
{
    /// <summary>
    /// Answer of userinfo.
    /// </summary>
    public class pCloudUserRequestResponse
    {
        public string email { get; set; }
    }

    /// <summary>
    /// Answer of uploadfile: one metadata entry for each file sent.
    /// </summary>
    public class pCloudUploadFileResponse
    {
        public List<pCloudFile> metadata { get; set; }
    }

    public class pCloudFile
    {
        public long fileid { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Answer of getfilepublink.
    /// </summary>
    public class pCloudShareFileResponse
    {
        public string link { get; set; }
    }

    /// <summary>
    /// Answer of listfolder: the folder with its contents.
    /// </summary>
    public class pCloudListFolderResponse
    {
        public pCloudFolder metadata { get; set; }
    }

    public class pCloudFolder
    {
        public long folderid { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Absent for the root folder, whose id is 0.
        /// </summary>
        public long? parentfolderid { get; set; }
        public List<pCloudFolder> contents { get; set; }
    }
}
