using System.Xml.Serialization;

namespace Garsatra.Infrastructure.Storages
{
    /// <summary>
    /// Settings.Default.ServicesCollection is saved as XML through the base type, so the serializer
    /// has to know every concrete storage.
    /// </summary>
    [XmlInclude(typeof(GarsatraStorage))]
    [XmlInclude(typeof(S3Storage))]
    [XmlInclude(typeof(S3Compatible))]
    [XmlInclude(typeof(DOStorage))]
    [XmlInclude(typeof(BoxStorage))]
    [XmlInclude(typeof(DropBoxStorage))]
    [XmlInclude(typeof(FtpStorage))]
    [XmlInclude(typeof(FtpsStorage))]
    [XmlInclude(typeof(SFtpStorage))]
    [XmlInclude(typeof(WebDavStorage))]
    [XmlInclude(typeof(GoogleDriveStorage))]
    [XmlInclude(typeof(GoogleCloudStorage))]
    [XmlInclude(typeof(OneDriveStorage))]
    [XmlInclude(typeof(pCloudStorage))]
    [XmlInclude(typeof(YouTubeStorage))]
    public abstract partial class ServiceStorage
    {
    }
}
