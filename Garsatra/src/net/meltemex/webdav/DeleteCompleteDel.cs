/*
 * Callback invoked when deletion finishes, passing its integer status code.
 */
namespace net.meltemex.webdav
{
    public delegate void DeleteCompleteDel(int statusCode);
}
