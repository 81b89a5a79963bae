/*
 * Writes a byte buffer to a new .png file in the temp folder when constructed and deletes that
 * file on Dispose, swallowing any error from the delete.
 */
using System;
using System.IO;

namespace Garsatra.Server
{
    public class TempImageFile : IDisposable
    {
        public TempImageFile(byte[] buffer)
        {
            PreparePath();
            WriteBuffer(buffer);
        }

        public string FilePath { get; private set; }

        public void Dispose()
        {
            try
            {
                DeleteFile();
            }
            catch
            {
                // ignored
            }
        }

        private void PreparePath()
        {
            // GetTempFileName creates an empty placeholder file just to reserve a unique name, and
            // the placeholder is deleted again so that only the .png file is left on disk.
            var placeholder = Path.GetTempFileName();
            File.Delete(placeholder);
            // The placeholder is already an absolute path, so Path.Combine returns it unchanged;
            // "tmp1A2B.tmp" therefore becomes "tmp1A2B.tmp.png" in the same folder.
            FilePath = Path.Combine(Path.GetTempPath(), placeholder + ".png");
        }

        private void WriteBuffer(byte[] buffer)
        {
            File.WriteAllBytes(FilePath, buffer);
        }

        private void DeleteFile()
        {
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }
    }
}
