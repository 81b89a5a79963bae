/*
 * Callback invoked when an upload finishes, passing its status code and the caller's state.
 */
namespace net.meltemex.webdav
{
    public delegate void UploadCompleteDel(int statusCode, object state);
}
