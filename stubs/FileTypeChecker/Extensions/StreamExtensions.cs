// Stand-in for FileTypeChecker.Extensions' Stream extensions: IsImage by the file's magic bytes.
using System.IO;

namespace FileTypeChecker.Extensions
{
    public static class StreamExtensions
    {
        /// <summary>
        /// PNG, JPEG, GIF, BMP, TIFF, WebP and ICO count as images. The stream is left at its start.
        /// </summary>
        public static bool IsImage(this Stream stream) => FileTypeValidator.IsImage(stream);
    }
}
