/*
 * Loads button images from the library's Editor/View resources and converts them to 32-bit BGRA at
 * 96 DPI. Each image's size in device-independent units then equals its pixel size, whatever DPI
 * the file declares.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Garsatra.Editor.View
{
    public class MSImageFixer
    {
        public static BitmapSource fix(BitmapImage wrong)
        {
            var dpi = 96d;

            // Format BGRA

            int width = wrong.PixelWidth;
            int height = wrong.PixelHeight;
            // BGRA uses four bytes per pixel, so a 10 by 25 image needs a 40-byte stride and 1000
            // bytes.
            int stride = width*4;
            var pixelData = new byte[stride*height];

            new FormatConvertedBitmap(wrong, PixelFormats.Bgra32, null, 0).CopyPixels(pixelData, stride, 0);

            return BitmapSource.Create(
                width, height, dpi, dpi, PixelFormats.Bgra32, null, pixelData, stride);
        }

        public static ImageSource scaleWithoutInterpolation(ImageSource wrong, Size size)
        {
            var drawingVisual = new DrawingVisual();
            RenderOptions.SetBitmapScalingMode(drawingVisual, BitmapScalingMode.HighQuality);
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawImage(wrong, new Rect(0, 0, size.Width, size.Height));
            }
            // Sizes are truncated to whole pixels, so 10.7 becomes 10.
            var bitmap = new RenderTargetBitmap((int) size.Width, (int) size.Height, 96, 96, PixelFormats.Default);
            bitmap.Render(drawingVisual);

            return bitmap;
        }

        public static BitmapSource imageNamed(string name)
        {
            // Each call decodes the file again; nothing is cached here.
            BitmapImage img = new BitmapImage(new Uri("pack://application:,,,/Garsatra.Library;component/Editor/View/" + name, UriKind.Absolute));
            return fix(img);
        }
    }
}
