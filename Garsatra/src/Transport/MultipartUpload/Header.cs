/*
 * One name/value pair from the server's answer, passed along with each part PUT.
 */
namespace Garsatra.Transport.MultipartUpload
{
    internal class Header
    {
        public string name;
        public string value;
    }
}
