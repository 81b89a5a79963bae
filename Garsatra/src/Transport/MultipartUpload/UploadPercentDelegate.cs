/*
 * Callback that receives upload progress as a double value named percent.
 */
namespace Garsatra.Transport.MultipartUpload
{
    public delegate void UploadPercentDelegate(double percent);
}
