/*
 * Describes an application entry stored in settings as XML: a display name, paths and a unique id,
 * with an icon read on demand from the component file.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Garsatra.Infrastructure.Helpers;
using Newtonsoft.Json;

namespace Garsatra.Infrastructure.Entities
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class ApplicationInfo
    {
        public ApplicationInfo()
        {
        }

        public ApplicationInfo(string friendlyName, string pathToExec, string componentPath)
        {
            FriendlyName = friendlyName;
            PathToExecute = pathToExec;
            ComponentPath = componentPath;
        }

        public ApplicationInfo(string path)
        {
            // The friendly name prefers the file's version description. When that is empty, a path
            // ending in tool.exe gives "tool". PathToExecute stays null in this constructor.
            FriendlyName = string.IsNullOrEmpty(System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FileDescription) ? Path.GetFileNameWithoutExtension(path) : System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FileDescription;
            ComponentPath = path;
        }

        /// <summary>
        /// Identifies the entry chosen as the external editor (Settings.ExternalEditor).
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        public string FriendlyName { get; set; }

        public string PathToExecute { get; set; }

        public string ComponentPath { get; set; }

        /// <summary>
        /// Recomputed from ComponentPath on every read and excluded from XML and JSON, so only the
        /// path is persisted.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public BitmapSource Icon => MediaHelper.ToImageSource(System.Drawing.Icon.ExtractAssociatedIcon(ComponentPath));
    }
}
