using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Builds the host names, paths and links the uploaders use, and the names files get on the
    /// remote side.
    /// </summary>
    public static class UploaderHelper
    {
        private static readonly Regex UnsafeFileNameChars = new Regex(@"[^\w\.\-]");

        /// <summary>
        /// Puts the scheme in front of the host, replacing one typed by the user: ("ftp",
        /// "example.com/") gives "ftp://example.com". A blank host gives null.
        /// </summary>
        public static string FormatHostWithScheme(string scheme, string host)
        {
            if (string.IsNullOrWhiteSpace(host))
                return null;

            host = host.Trim();
            var index = host.IndexOf("://", StringComparison.Ordinal);
            if (index >= 0)
                host = host.Substring(index + 3);

            return $"{scheme}://{host.TrimEnd('/')}";
        }

        /// <summary>
        /// ("s3.example.com", 9000) gives "https://s3.example.com:9000"; a scheme typed by the user
        /// is kept.
        /// </summary>
        public static string FormatHostPort(string host, int port)
        {
            var hostname = host.Contains("://") ? host.Trim().TrimEnd('/') : FormatHostWithScheme("https", host);

            return $"{hostname}:{port}";
        }

        /// <summary>
        /// Joins host and folder with one slash: ("ftp://example.com/", "/images/") gives
        /// "ftp://example.com/images". A blank or "/" folder gives the host alone.
        /// </summary>
        public static string FormatHost(string host, string path)
        {
            var folder = path?.Trim().Trim('/');
            if (string.IsNullOrEmpty(folder))
                return host?.TrimEnd('/');

            return $"{host?.TrimEnd('/')}/{folder}";
        }

        /// <summary>
        /// The part of a link after the base URL: ("images/", "a.png") gives "/images/a.png", and a
        /// blank folder gives "/a.png".
        /// </summary>
        public static string FormatPath(string path, string fileName)
        {
            var folder = path?.Trim().Trim('/');
            if (string.IsNullOrEmpty(folder))
                return $"/{fileName}";

            return $"/{folder}/{fileName}";
        }

        /// <summary>
        /// ("https://example.com/shots/", "a.png") gives "https://example.com/shots/a.png".
        /// </summary>
        public static string FormatBaseUrl(string baseUrl, string fileName)
        {
            return $"{baseUrl?.TrimEnd('/')}/{fileName}";
        }

        /// <summary>
        /// The name ends up in links, so everything but letters, digits, '.', '-' and '_' becomes
        /// '_': "my shot #1.png" gives "my_shot__1.png".
        /// </summary>
        public static string PrepareFileName(string fileName)
        {
            return UnsafeFileNameChars.Replace(fileName, "_");
        }

        /// <summary>
        /// Returns the name unchanged when it is free, otherwise the first free "name_1.png",
        /// "name_2.png"... Names are compared case-sensitively.
        /// </summary>
        public static string GetNewFileName(string fileName, IEnumerable<string> existingNames)
        {
            var names = new HashSet<string>(existingNames);
            if (!names.Contains(fileName))
                return fileName;

            var name = Path.GetFileNameWithoutExtension(fileName);
            var extension = Path.GetExtension(fileName);
            var index = 1;
            while (names.Contains($"{name}_{index}{extension}"))
                index++;

            return $"{name}_{index}{extension}";
        }

        /// <summary>
        /// For listings keyed by file name, e.g. name to file id.
        /// </summary>
        public static string GetNewFileName(string fileName, IReadOnlyDictionary<string, string> existingNames)
        {
            return GetNewFileName(fileName, existingNames.Keys);
        }
    }
}
