/*
 * Saves images with a PNG encoder and adds .png when the path lacks it. The check ignores case, so
 * a.PNG is kept as is, while a.jpg becomes a.jpg.png.
 */
namespace Garsatra.Services.Files
{
    public class PNGfileSaver : FileSaver
    {
        protected override string CorrectFilePath(string path)
        {
            var newpath = path;

            if (!EndsWithRightExtension(path))
            {
                newpath += ".png";
            }

            return newpath;
        }

        private static bool EndsWithRightExtension(string path)
        {
            return path.ToLower().EndsWith(".png");
        }

        protected override void PrepareEncoder()
        {
            Encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
        }
    }
}
