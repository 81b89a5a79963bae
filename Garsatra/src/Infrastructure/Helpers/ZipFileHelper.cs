using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Archives dropped folders and files into temporary zip files for upload.
    /// </summary>
    public static class ZipFileHelper
    {
        /// <summary>
        /// A new, unused path for an archive in the temp folder; the file is not created here.
        /// </summary>
        public static string GetZipPath()
        {
            return Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}.zip");
        }

        /// <summary>
        /// Zips a folder, keeping the folder itself as the top entry.
        /// </summary>
        public static Task CreateZipArchiveAsync(string folderPath, string zipPath)
        {
            return ZipFile.CreateFromDirectoryAsync(folderPath, zipPath, CompressionLevel.Optimal, true);
        }

        /// <summary>
        /// Zips files and folders into one archive. Files go in at the top; a folder goes in with
        /// its name and all files below it.
        /// </summary>
        public static async Task CreateZipArchiveAsync(IEnumerable<string> paths, string zipPath)
        {
            await using (var archive = await ZipFile.OpenAsync(zipPath, ZipArchiveMode.Create))
            {
                foreach (var path in paths)
                {
                    if (Directory.Exists(path))
                    {
                        var parent = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(path));
                        foreach (var file in Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories))
                        {
                            await archive.CreateEntryFromFileAsync(file, Path.GetRelativePath(parent, file), CompressionLevel.Optimal);
                        }
                    }
                    else
                    {
                        await archive.CreateEntryFromFileAsync(path, Path.GetFileName(path), CompressionLevel.Optimal);
                    }
                }
            }
        }
    }
}
