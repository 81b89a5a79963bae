/*
 * JPEG writer for FileSaver. It keeps a .jpg or .jpeg ending, compared case-insensitively, or
 * otherwise appends .jpg, and builds a new encoder for each save at the configured quality.
 */
using Garsatra.Properties;
using System.Windows.Media.Imaging;

namespace Garsatra.Services.Files
{
    public class JPGfileSaver : FileSaver
    {
        protected override string CorrectFilePath(string path)
        {
            var returnValue = path;
            if (!EndsWithRightExtension(path))
            {
                returnValue += ".jpg";
            }

            return returnValue;
        }

        private static bool EndsWithRightExtension(string path)
        {
            return path.ToLower().EndsWith(".jpg") || path.ToLower().EndsWith(".jpeg");
        }

        protected override void PrepareEncoder()
        {
            // A fresh encoder on each call keeps frames from earlier saves out of this file.
            Encoder = new JpegBitmapEncoder();
            ((JpegBitmapEncoder)Encoder).QualityLevel = Settings.Default.JpegQuality;
        }
    }
}
