using System;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Percent-encoding of URL parts: Encode("a b&c") gives "a%20b%26c" and Decode reverses it.
    /// </summary>
    public static class UrlHelper
    {
        public static string Encode(string value)
        {
            return Uri.EscapeDataString(value);
        }

        public static string Decode(string value)
        {
            return Uri.UnescapeDataString(value);
        }
    }
}
