/*
 * Base for writers that put a bitmap or an existing file at a target path without overwriting
 * files already there. Both Save overloads fix the path the same way: the subclass corrects the
 * extension through CorrectFilePath, then, unless isOverride is set, NextAvailableFilename swaps
 * in a free numbered name. The bitmap overload then has the subclass build Encoder through
 * PrepareEncoder and writes a single frame. The string overload only copies the file. Errors are
 * logged and reported as false.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Services.Files
{
    public abstract class FileSaver
    {
        protected BitmapEncoder Encoder;

        private const string NumberPattern = " ({0})";

        protected abstract string CorrectFilePath(string path);
        protected abstract void PrepareEncoder();

        public bool Save(BitmapSource picture, string filePath, bool isOverride = false)
        {
            try
            {
                if (picture == null) throw new ArgumentNullException(nameof(picture));
                if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException(nameof(filePath));

                filePath = CorrectFilePath(filePath);

                if (!isOverride)
                {
                    filePath = NextAvailableFilename(filePath);
                }

                // This must run before the frame is added, because Encoder stays unassigned until
                // a subclass sets it here.
                PrepareEncoder();

                Encoder.Frames.Add(BitmapFrame.Create(picture));

                // FileMode.Create replaces a file at filePath. With isOverride false, the name has
                // already been chosen to be free.
                using (var stream = new FileStream(filePath, FileMode.Create))
                {
                    Encoder.Save(stream);
                }

                LogManager.WriteMessageToLog(nameof(FileSaver), $"{nameof(Save)}", "The image is saved: " + filePath);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(FileSaver), nameof(Save), ex);
                return false;
            }
        }

        public bool Save(string source, string filePath, bool isOverride = false)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(source)) throw new ArgumentNullException(nameof(source));
                if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException(nameof(filePath));

                filePath = CorrectFilePath(filePath);

                if (!isOverride)
                {
                    filePath = NextAvailableFilename(filePath);
                }

                // Overwrite is true, so with isOverride set an existing target is replaced.
                File.Copy(source, filePath, true);

                LogManager.WriteMessageToLog(nameof(FileSaver), $"{nameof(Save)}", "The image is saved: " + filePath);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(FileSaver), nameof(Save), ex);
                return false;
            }
        }

        /// <summary>
        /// When "shots\a.png" exists, this builds the pattern "shots\a ({0}).png", inserting the
        /// suffix before the last occurrence of the extension. A path with no extension gets the
        /// suffix at its end.
        /// </summary>
        private static string NextAvailableFilename(string path)
        {
            if (!File.Exists(path))
                return path;

            if (!Path.HasExtension(path))
                return GetNextFilename(path + NumberPattern);

            return GetNextFilename(path.Insert(path.LastIndexOf(Path.GetExtension(path), StringComparison.Ordinal), NumberPattern));
        }

        /// <summary>
        /// Finds a free index by doubling and then bisecting, keeping the rule that index min
        /// exists and index max does not. With (1), (2) and (3) taken, max goes from 2 to 4; pivot
        /// 3 exists so min becomes 3; the loop stops because 4 = 3 + 1, and "(4)" is returned.
        /// </summary>
        private static string GetNextFilename(string pattern)
        {
            var tmp = string.Format(pattern, 1);
            if (tmp == pattern)
                throw new ArgumentException(@"The pattern must include an index place-holder", nameof(pattern));

            if (!File.Exists(tmp))
                return tmp; // short-circuit if no matches

            var min = 1;
            var max = 2; // min is inclusive, max is exclusive/untested

            while (File.Exists(string.Format(pattern, max)))
            {
                min = max;
                max *= 2;
            }

            while (max != min + 1)
            {
                var pivot = (max + min) / 2;
                if (File.Exists(string.Format(pattern, pivot)))
                    min = pivot;
                else
                    max = pivot;
            }

            return string.Format(pattern, max);
        }
    }
}
