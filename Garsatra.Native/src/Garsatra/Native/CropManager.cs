// Stand-in for the native crop overlay, which is not in this tree and is not rebuilt.
// It shows no overlay (so no timer button for the countdown either): it captures the primary screen and hands it back as an area selection.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Garsatra.Native
{
    public static class CropManager
    {
        public static ShowNotification OnColorCopy { get; private set; }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr handle);

        public static void StartCrop(CropResultReceiver receiver, CropProperties properties, string hint, bool isFrozen,
                                     ShowNotification onColorCopy, int countdownMilliseconds)
        {
            OnColorCopy = onColorCopy;
            var bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            using var bitmap = new Bitmap(bounds.Width, bounds.Height);
            using (var graphics = Graphics.FromImage(bitmap))
                graphics.CopyFromScreen(bounds.Left, bounds.Top, 0, 0, bitmap.Size);

            var hBitmap = bitmap.GetHbitmap();
            BitmapSource source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            source.Freeze();
            DeleteObject(hBitmap);

            receiver?.Invoke(new CropResult
            {
                result = CropResultType.AreaSelection,
                bitmap = source,
                areaInfo = new AreaInfo
                {
                    x = bounds.Left, y = bounds.Top,
                    xMin = bounds.Left, yMin = bounds.Top,
                    xMax = bounds.Right, yMax = bounds.Bottom
                }
            });
        }
    }
}
