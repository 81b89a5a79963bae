/*
 * Answers template specifiers for one screenshot. W returns the window name given at construction,
 * with null stored as empty, and every other specifier returns an empty string.
 */
using System;

namespace Garsatra.Services.Files.Templates
{
    /// <summary>
    /// Класс скриншота
    /// </summary>
    public class ScreenshotInfo : IScreenshotInfo
    {
        #region Fields

        private readonly string _windowName;

        #endregion

        #region Ctor

        public ScreenshotInfo(string theWindowName)
        {
            _windowName = theWindowName ?? String.Empty;
        }

        #endregion

        #region Implementation of IScreenshotInfo

        public string ResolveSpecifier(string specifier)
        {
            switch (specifier)
            {
                case "W":
                    return _windowName;
                default:
                    return String.Empty;
            }
        }

        #endregion
    }
}
