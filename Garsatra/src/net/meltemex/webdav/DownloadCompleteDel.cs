/*
 * Callback invoked when a download finishes, passing its integer status code.
 */
namespace net.meltemex.webdav
{
    public delegate void DownloadCompleteDel(int statusCode);
}
