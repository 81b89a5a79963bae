namespace Garsatra.Infrastructure.Entities
{
    /// <summary>
    /// Kind of a stored upload service; saved by name with each ServiceStorage entry.
    /// </summary>
    public enum ServicesMenu
    {
        Garsatra,
        FTP,
        FTPS,
        SFTP,
        WebDAV,
        DropBox,
        Box,
        DigitalOcean,
        Youtube,
        AmazonS3,
        S3Compatible,
        GoogleDrive,
        GoogleCloud,
        OneDrive,
        pCloud
    }
}
