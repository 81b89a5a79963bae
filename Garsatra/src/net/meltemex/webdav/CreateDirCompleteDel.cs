/*
 * Callback invoked when directory creation finishes, passing its integer status code.
 */
namespace net.meltemex.webdav
{
    public delegate void CreateDirCompleteDel(int statusCode);
}
