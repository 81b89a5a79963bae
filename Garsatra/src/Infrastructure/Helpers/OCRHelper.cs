/*
 * Turns an image into English text with the Windows OCR engine and returns the recognized lines
 * joined by line breaks, or null when OCR cannot run. The three overloads take an in-memory WPF
 * bitmap, a file path or an open file stream. Each first checks the OS version and English
 * support; on failure it switches off the AskAI setting and shows a notification. The WPF bitmap
 * is converted to BGRA, re-encoded as PNG into a memory stream and decoded as a SoftwareBitmap,
 * while the path and stream overloads decode the file directly.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Windows.Globalization;
using Windows.Graphics.Imaging;
using Windows.Media.Ocr;
using Windows.Storage.Streams;
using BitmapEncoder = Windows.Graphics.Imaging.BitmapEncoder;
using BitmapDecoder = Windows.Graphics.Imaging.BitmapDecoder;

namespace Garsatra.Infrastructure.Helpers
{
    public static class OCRHelper
    {
        private const string SupportedVersion = "10.0.18362.0";

        /// <summary>
        /// Version comparison goes component by component, so any OS version at or above
        /// SupportedVersion passes.
        /// </summary>
        public static bool IsWindowsSupported => Environment.OSVersion.Version >= new Version(SupportedVersion);
        /// <summary>
        /// Reports whether an English recognizer is installed; each extraction checks this first.
        /// </summary>
        public static bool IsLanguageSupported => OcrEngine.IsLanguageSupported(new Language("en"));

        public static async Task<string> ExtractText(BitmapSource image)
        {
            // disable AskAI and show notification if not supported
            if (!IsWindowsSupported || !IsLanguageSupported)
            {
                // The AskAI setting stays off after this call until something else sets it back,
                // and the caller gets null rather than an empty string.
                Settings.Default.AskAI = false;
                NotificationManager.ShowSimpleText(Strings.OCR_NotSupported);
                return null;
            }

            var lines = new StringBuilder();

            // convert to BGRA32 so SoftwareBitmap can read it
            var converted = new FormatConvertedBitmap();
            converted.BeginInit();
            converted.Source = image;
            converted.DestinationFormat = System.Windows.Media.PixelFormats.Bgra32;
            converted.EndInit();

            int width = converted.PixelWidth;
            int height = converted.PixelHeight;
            // Four bytes per BGRA pixel with no row padding, so a 200×100 image gives a stride of
            // 800 and an 80,000-byte buffer.
            int stride = width * 4;
            var pixels = new byte[height * stride];
            converted.CopyPixels(pixels, stride, 0);

            using (var stream = new InMemoryRandomAccessStream())
            {
                // The bytes are written in the same BGRA order the WPF conversion produced, and
                // the PNG round trip lets BitmapDecoder return a SoftwareBitmap.
                var encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.PngEncoderId, stream);
                encoder.SetPixelData(
                    BitmapPixelFormat.Bgra8,
                    BitmapAlphaMode.Premultiplied,
                    (uint)width,
                    (uint)height,
                    96, 96,
                    pixels);
                await encoder.FlushAsync();
                // Rewinds the stream so the decoder reads from the first byte.
                stream.Seek(0);

                var decoder = await BitmapDecoder.CreateAsync(stream);
                var swBitmap = await decoder.GetSoftwareBitmapAsync();
                var engine = OcrEngine.TryCreateFromLanguage(new Language("en"));
                var result = await engine?.RecognizeAsync(swBitmap);
                // Each recognized line becomes one output line ending in a newline, so an image
                // with no recognized lines gives an empty string.
                foreach (var line in result.Lines)
                    lines.AppendLine(line.Text);
            }

            return lines.ToString();
        }

        public static async Task<string> ExtractText(string image)
        {
            // disable AskAI and show notification if not supported
            if (!IsWindowsSupported || !IsLanguageSupported)
            {
                Settings.Default.AskAI = false;
                NotificationManager.ShowSimpleText(Strings.OCR_NotSupported);
                return null;
            }

            var lines = new StringBuilder();
            try
            {
                using (var fileStream = File.OpenRead(image))
                {
                    // The decoder detects the file's format itself, and the catch below turns
                    // formats it cannot read into a null result.
                    var decoder = await BitmapDecoder.CreateAsync(fileStream.AsRandomAccessStream());
                    var swBitmap = await decoder.GetSoftwareBitmapAsync();
                    var engine = OcrEngine.TryCreateFromLanguage(new Language("en"));
                    var result = await engine?.RecognizeAsync(swBitmap);
                    foreach (var line in result.Lines)
                        lines.AppendLine(line.Text);
                }
            }
            catch (Exception)
            {
                // some decoders cannot read certain encodings
                return null;
            }
            return lines.ToString();
        }

        public static async Task<string> ExtractText(FileStream fileStream)
        {
            if (!IsWindowsSupported || !IsLanguageSupported)
            {
                Settings.Default.AskAI = false;
                NotificationManager.ShowSimpleText(Strings.OCR_NotSupported);
                return null;
            }
            var sb = new StringBuilder();
            try
            {
                // The caller keeps ownership of the stream, because it is not disposed here.
                var decoder = await BitmapDecoder.CreateAsync(fileStream.AsRandomAccessStream());
                var swBitmap = await decoder.GetSoftwareBitmapAsync();
                var engine = OcrEngine.TryCreateFromLanguage(new Language("en"));
                var result = await engine?.RecognizeAsync(swBitmap);
                foreach (var line in result.Lines)
                    sb.AppendLine(line.Text);
            }
            catch (Exception) { return null; }
            return sb.ToString();
        }
    }
}
