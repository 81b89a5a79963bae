/*
 * Callback invoked when listing finishes, passing file names and a status code.
 */
using System.Collections.Generic;

namespace net.meltemex.webdav
{
    public delegate void ListCompleteDel(List<string> files, int statusCode);
}
