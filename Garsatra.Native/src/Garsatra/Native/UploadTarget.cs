/*
 * Lists upload destinations; Default is zero, so an unset UploadTarget field holds Default.
 */
namespace Garsatra.Native
{
    public enum UploadTarget
    {
        Default,
        GarsatraDefault,
        GarsatraFolder,
        Sftp,
        Ftps,
        Ftp,
        Webdav,
        S3,
        S3Compatible,
        Dropbox,
        AlternateService
    }
}
