// Stand-in for WPFLocalizeExtension's ResxLocalizationProvider: finds the cultures a resx dictionary is translated into.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace WPFLocalizeExtension.Providers
{
    public class ResxLocalizationProvider
    {
        public static ResxLocalizationProvider Instance { get; } = new ResxLocalizationProvider();

        internal List<CultureInfo> AvailableCultures { get; } = new List<CultureInfo> { CultureInfo.InvariantCulture };

        /// <summary>
        /// Adds every culture with its own resources for the dictionary (e.g. "Strings" in the
        /// loaded assembly named resourceAssembly), from its satellite assemblies. An assembly
        /// that is not loaded, or has no such dictionary, adds nothing.
        /// </summary>
        public void UpdateCultureList(string resourceAssembly, string resourceDictionary)
        {
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == resourceAssembly);
            var baseName = assembly?.GetManifestResourceNames()
                .Where(n => n.EndsWith(".resources"))
                .Select(n => n.Substring(0, n.Length - ".resources".Length))
                .FirstOrDefault(n => n == resourceDictionary || n.EndsWith("." + resourceDictionary));
            if (baseName == null)
                return;

            var manager = new ResourceManager(baseName, assembly);
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                if (!AvailableCultures.Contains(culture) && manager.GetResourceSet(culture, true, false) != null)
                    AvailableCultures.Add(culture);
            }
        }
    }
}
