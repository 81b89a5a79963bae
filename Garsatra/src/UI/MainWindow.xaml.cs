/*
 * Builds the main window's tooltip text from an application name supplied by AssemblyHelper and
 * the informational version of the executing assembly.
 */
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Garsatra.Entities;
using Garsatra.Entities.Settings;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Update;
using Garsatra.ViewModels.Base;
using Clipboard = System.Windows.Forms.Clipboard;
using ListView = System.Windows.Controls.ListView;
using Point = System.Windows.Point;
using Settings = Garsatra.Properties.Settings;
using TextBox = System.Windows.Controls.TextBox;

namespace Garsatra.UI
{
    internal class MainWindowModel : DefaultPropertyChanged
    {
        /// <summary>
        /// Recomputed on every read with no backing field, and nothing here raises a change
        /// notification for it.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                // Needs AssemblyInformationalVersionAttribute on this assembly; without it the
                // next line throws.
                var versionAttribute = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                var version = versionAttribute.InformationalVersion;
                // For example, name "App" with version "1.2.0" gives "App 1.2.0".
                var name = AssemblyHelper.GetAppName;
                // App name and version joined by one space.
                return $"{name} {version}";
            }
        }
    }
}
