using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Garsatra.Services.Files;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Conversions between images, files, bytes and colours.
    /// </summary>
    public static class MediaHelper
    {
        private const int PreviewMaxSide = 200;

        /// <summary>
        /// Writes the image as PNG to folder\name.png and returns the path, or null when it could
        /// not be written. Without a folder the application's Temp folder is used. Unless
        /// isOverride is set, an existing file is kept and " (n)" is added to the new name.
        /// </summary>
        public static string ImageToFile(BitmapSource source, string name, string folder = null, bool isOverride = false)
        {
            folder ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName, "Temp");
            Directory.CreateDirectory(folder);

            var path = Path.Combine(folder, name + ".png");
            for (var index = 1; !isOverride && File.Exists(path); index++)
            {
                path = Path.Combine(folder, $"{name} ({index}).png");
            }

            return new PNGfileSaver().Save(source, path, true) ? path : null;
        }

        /// <summary>
        /// PNG bytes of the image.
        /// </summary>
        public static byte[] ImageToByteArray(BitmapSource source)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The image file scaled down so its longer side is at most 200 pixels; smaller images keep
        /// their size. The result is frozen.
        /// </summary>
        public static BitmapSource GetPreview(string filePath)
        {
            BitmapSource image = BitmapFrame.Create(new Uri(filePath), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            var scale = Math.Min(1.0, (double)PreviewMaxSide / Math.Max(image.PixelWidth, image.PixelHeight));
            if (scale < 1.0)
                image = new TransformedBitmap(image, new ScaleTransform(scale, scale));

            image.Freeze();
            return image;
        }

        /// <summary>
        /// Rounds each edge to whole pixels.
        /// </summary>
        public static Int32Rect ToInt32Rect(Rect rect)
        {
            return new Int32Rect((int)Math.Round(rect.X), (int)Math.Round(rect.Y), (int)Math.Round(rect.Width), (int)Math.Round(rect.Height));
        }

        /// <summary>
        /// Places the source at (offsetX, offsetY) on a transparent width x height bitmap, to pad a
        /// crop that was cut at the edge of the screen.
        /// </summary>
        public static WriteableBitmap ToWriteableBitmap(BitmapSource source, int width, int height, int offsetX, int offsetY)
        {
            var bgra = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
            var stride = bgra.PixelWidth * 4;
            var pixels = new byte[stride * bgra.PixelHeight];
            bgra.CopyPixels(pixels, stride, 0);

            var result = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgra32, null);
            result.WritePixels(new Int32Rect(offsetX, offsetY, bgra.PixelWidth, bgra.PixelHeight), pixels, stride, 0);
            return result;
        }

        /// <summary>
        /// Colour of the pixel at (x, y) of the image.
        /// </summary>
        public static System.Windows.Media.Color GetPixelColor(BitmapSource source, int x, int y)
        {
            var pixel = new byte[4];
            new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0).CopyPixels(new Int32Rect(x, y, 1, 1), pixel, 4, 0);
            return System.Windows.Media.Color.FromArgb(pixel[3], pixel[2], pixel[1], pixel[0]);
        }

        public static BitmapSource ToImageSource(Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// The bitmap as a WPF image, read through PNG.
        /// </summary>
        public static BitmapSource ToImageSource(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>
        /// "#RRGGBB", for example "#1A2B3C".
        /// </summary>
        public static string ToHexString(this System.Drawing.Color color)
        {
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }
    }
}
