/*
 * Chooses the UI language at startup. It registers the Strings resource cultures with
 * WPFLocalizeExtension and keeps the Strings class culture in step with the dictionary. It then
 * applies the saved Language setting. If that setting is blank or not a valid culture name, it
 * falls back to the system UI culture, then its parent, then English, and writes the chosen name
 * back to settings.
 */
using System.Globalization;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Providers;
using Strings = Garsatra.Properties.Strings;

namespace Garsatra.Infrastructure.Helpers
{
    public static class LocalizationHelper
    {
        public static void SetupLanguages()
        {
            // Captured before any culture is applied, so the fallback paths still see the original
            // system UI culture even though SetCurrentThreadCulture lets later culture changes
            // reach the thread.
            var systemCulture = CultureInfo.CurrentUICulture;
            ResxLocalizationProvider.Instance.UpdateCultureList("Garsatra", nameof(Strings));
            LocalizeDictionary.Instance.IncludeInvariantCulture = false;
            LocalizeDictionary.Instance.OutputMissingKeys = true;
            LocalizeDictionary.Instance.SetCurrentThreadCulture = true;
            // Any property change on the dictionary re-copies its current culture into
            // Strings.Culture, so code reading Strings directly matches what the XAML bindings
            // show.
            LocalizeDictionary.Instance.PropertyChanged += (_, _) => Strings.Culture = LocalizeDictionary.CurrentCulture;

            if (string.IsNullOrWhiteSpace(Properties.Settings.Default.Language))
            {
                SetSystemsLanguage(systemCulture);
            }
            else
            {
                // An unknown culture name makes the CultureInfo constructor throw. The catch-all
                // then treats the saved value as unusable and falls back to the system language.
                try
                {
                    var currentCulture = new CultureInfo(Properties.Settings.Default.Language);
                    LocalizeDictionary.Instance.Culture = currentCulture;
                    Strings.Culture = currentCulture;
                }
                catch
                {
                    SetSystemsLanguage(systemCulture);
                }
            }
        }

        /// <summary>
        /// Tries the exact culture, then its neutral parent, then English. Each branch stores the
        /// chosen name in settings so the next start takes the saved-language path.
        /// </summary>
        private static void SetSystemsLanguage(CultureInfo currentCulture)
        {
            var availableCultures = LocalizeDictionary.Instance.MergedAvailableCultures;

            if (availableCultures.Contains(currentCulture))
            {
                Properties.Settings.Default.Language = currentCulture.Name;
                LocalizeDictionary.Instance.Culture = currentCulture;
                Strings.Culture = currentCulture;
                return;
            }

            // For example, a system culture of de-AT with only de available lands here and saves
            // "de".
            if (availableCultures.Contains(currentCulture.Parent))
            {
                Properties.Settings.Default.Language = currentCulture.Parent.Name;
                LocalizeDictionary.Instance.Culture = currentCulture.Parent;
                Strings.Culture = currentCulture.Parent;
                return;
            }

            // Reached when neither the system culture nor its parent is among the available
            // cultures.
            var engCulture = new CultureInfo("en");
            Properties.Settings.Default.Language = "en";
            LocalizeDictionary.Instance.Culture = engCulture;
            Strings.Culture = engCulture;
        }
    }
}
