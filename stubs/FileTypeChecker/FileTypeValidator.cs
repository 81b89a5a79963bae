// Stand-in for FileTypeChecker's FileTypeValidator: recognises a file by the magic bytes at its start.
using System.IO;
using System.Linq;
using System.Text;

namespace FileTypeChecker
{
    public static class FileTypeValidator
    {
        private sealed class FileType
        {
            public readonly bool IsImage;
            public readonly (int Offset, byte[] Bytes)[] Parts;

            public FileType(bool isImage, params (int Offset, byte[] Bytes)[] parts)
            {
                IsImage = isImage;
                Parts = parts;
            }

            public bool Matches(byte[] header) =>
                Parts.All(p => header.Length >= p.Offset + p.Bytes.Length
                               && header.Skip(p.Offset).Take(p.Bytes.Length).SequenceEqual(p.Bytes));
        }

        private static readonly FileType[] Types =
        {
            new FileType(true, (0, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A })), // PNG
            new FileType(true, (0, new byte[] { 0xFF, 0xD8, 0xFF })), // JPEG
            new FileType(true, (0, Ascii("GIF8"))), // GIF
            new FileType(true, (0, Ascii("BM"))), // BMP
            new FileType(true, (0, new byte[] { 0x49, 0x49, 0x2A, 0x00 })), // TIFF, little-endian
            new FileType(true, (0, new byte[] { 0x4D, 0x4D, 0x00, 0x2A })), // TIFF, big-endian
            new FileType(true, (0, Ascii("RIFF")), (8, Ascii("WEBP"))), // WebP
            new FileType(true, (0, new byte[] { 0x00, 0x00, 0x01, 0x00 })), // ICO
            new FileType(false, (4, Ascii("ftyp"))), // MP4, MOV
            new FileType(false, (0, Ascii("RIFF")), (8, Ascii("AVI "))), // AVI
            new FileType(false, (0, new byte[] { 0x1A, 0x45, 0xDF, 0xA3 })), // MKV, WebM
            new FileType(false, (0, new byte[] { 0x50, 0x4B, 0x03, 0x04 })) // ZIP
        };

        public static bool IsTypeRecognizable(Stream stream) => Find(stream) != null;

        internal static bool IsImage(Stream stream) => Find(stream)?.IsImage == true;

        /// <summary>
        /// Reads the first bytes and rewinds the stream to its start, so the caller can read it
        /// whole afterwards.
        /// </summary>
        private static FileType Find(Stream stream)
        {
            var header = new byte[12];
            stream.Position = 0;
            var read = stream.ReadAtLeast(header, header.Length, false);
            stream.Position = 0;
            header = header.Take(read).ToArray();
            return Types.FirstOrDefault(t => t.Matches(header));
        }

        private static byte[] Ascii(string text) => Encoding.ASCII.GetBytes(text);
    }
}
