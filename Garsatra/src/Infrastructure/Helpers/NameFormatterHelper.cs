using System;
using System.IO;
using System.Linq;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Titles and file names for captures.
    /// </summary>
    public static class NameFormatterHelper
    {
        private const int DefaultMaxLength = 100;

        /// <summary>
        /// The title, or defaultTitle when it is blank, followed by the local date and time, for
        /// example "Notepad 2024-05-01 14-03-59". With no title at all only the date and time
        /// remain, so the result is never empty. It is safe to use as a file name.
        /// </summary>
        public static string FormatFileName(string title, string defaultTitle = "")
        {
            var name = string.IsNullOrWhiteSpace(title) ? defaultTitle : title;
            var stamp = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");

            return CorrectInvalidCharactersAndLength(string.IsNullOrWhiteSpace(name) ? stamp : $"{name.Trim()} {stamp}");
        }

        /// <summary>
        /// Replaces characters not allowed in file names with '_' and cuts the result to maxLength.
        /// On Windows "a/b:c" gives "a_b_c"; null gives an empty string.
        /// </summary>
        public static string CorrectInvalidCharactersAndLength(string name, int maxLength = DefaultMaxLength)
        {
            var invalid = Path.GetInvalidFileNameChars();
            var result = new string((name ?? string.Empty).Select(c => invalid.Contains(c) ? '_' : c).ToArray()).Trim();

            return result.Length > maxLength ? result.Substring(0, maxLength).TrimEnd() : result;
        }
    }
}
