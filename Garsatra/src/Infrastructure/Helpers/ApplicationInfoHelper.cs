using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Garsatra.Infrastructure.Entities;
using Garsatra.Properties;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// The external editors kept in Settings.ExternalEditorCollection and the one chosen by
    /// Settings.ExternalEditor. Paint is always offered, so the choice is never empty.
    /// </summary>
    public static class ApplicationInfoHelper
    {
        private static readonly string PaintPath = Path.Combine(Environment.SystemDirectory, "mspaint.exe");

        /// <summary>
        /// The chosen editor, or the first one in the collection when the choice is not found.
        /// </summary>
        public static ApplicationInfo GetDefaultApplicationInfo()
        {
            var editors = GetExternalEditorCollection();
            return editors.FirstOrDefault(editor => editor.Id == Settings.Default.ExternalEditor) ?? editors.First();
        }

        /// <summary>
        /// The stored collection, created with Paint in it when there is none yet.
        /// </summary>
        public static ObservableCollection<ApplicationInfo> GetExternalEditorCollection()
        {
            if (Settings.Default.ExternalEditorCollection == null || Settings.Default.ExternalEditorCollection.Count == 0)
            {
                Settings.Default.ExternalEditorCollection = new ObservableCollection<ApplicationInfo>
                {
                    new ApplicationInfo("Paint", $"\"{PaintPath}\" \"{{0}}\"", PaintPath)
                };
            }

            return Settings.Default.ExternalEditorCollection;
        }

        /// <summary>
        /// Drops editors whose executable no longer exists and moves the choice to the first
        /// remaining editor when the chosen one is gone.
        /// </summary>
        public static void RefreshExternalEditorCollection()
        {
            var editors = GetExternalEditorCollection();
            foreach (var editor in editors.Where(editor => !File.Exists(editor.ComponentPath)).ToList())
            {
                editors.Remove(editor);
            }

            editors = GetExternalEditorCollection();
            if (editors.All(editor => editor.Id != Settings.Default.ExternalEditor))
            {
                Settings.Default.ExternalEditor = editors.First().Id;
            }
        }
    }
}
