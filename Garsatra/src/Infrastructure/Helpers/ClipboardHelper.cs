using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Clipboard access for links and images. The setters report failure, for example when another
    /// program holds the clipboard, as false after logging it.
    /// </summary>
    public static class ClipboardHelper
    {
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff" };

        public static bool SetText(string text)
        {
            try
            {
                Clipboard.SetText(text);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(ClipboardHelper), nameof(SetText), ex);
                return false;
            }
        }

        public static bool SetImage(BitmapSource image)
        {
            try
            {
                Clipboard.SetImage(image);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(ClipboardHelper), nameof(SetImage), ex);
                return false;
            }
        }

        /// <summary>
        /// Loads the image file and puts the picture, not the file, on the clipboard.
        /// </summary>
        public static bool SetImage(string filePath)
        {
            try
            {
                return SetImage(BitmapFrame.Create(new Uri(filePath), BitmapCreateOptions.None, BitmapCacheOption.OnLoad));
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(ClipboardHelper), nameof(SetImage), ex);
                return false;
            }
        }

        /// <summary>
        /// The clipboard picture, or else the first copied image file; null when there is neither.
        /// title is the image file's name without extension, or empty for a plain picture.
        /// </summary>
        public static BitmapSource GetImage(out string title)
        {
            title = string.Empty;

            if (Clipboard.ContainsImage())
                return Clipboard.GetImage();

            if (!Clipboard.ContainsFileDropList())
                return null;

            var file = Clipboard.GetFileDropList().Cast<string>()
                .FirstOrDefault(path => ImageExtensions.Contains(Path.GetExtension(path).ToLowerInvariant()));
            if (file == null)
                return null;

            title = Path.GetFileNameWithoutExtension(file);
            return BitmapFrame.Create(new Uri(file), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }
    }
}
