using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Name, version and paths of the application assembly.
    /// </summary>
    public static class AssemblyHelper
    {
        private static readonly Assembly AppAssembly = typeof(AssemblyHelper).Assembly;

        public static string GetAppName => AppAssembly.GetName().Name;

        public static string GetLibraryName => AppAssembly.GetName().Name;

        public static Version GetLibraryVersion => AppAssembly.GetName().Version;

        /// <summary>
        /// The informational version (the file's product version), or the assembly version when it is absent. Read
        /// from the file, since the assembly's attributes include WPF ones that load PresentationCore.
        /// </summary>
        public static string InformationalVersion =>
            FileVersionInfo.GetVersionInfo(AppAssembly.Location).ProductVersion ?? GetLibraryVersion.ToString();

        /// <summary>
        /// The running executable, which is the one registered for autostart and URL schemes.
        /// </summary>
        public static string GetPathToExe => Environment.ProcessPath;

        public static string GetPathToDll => AppAssembly.Location;

        /// <summary>
        /// Non-abstract classes of the application assembly that derive from T.
        /// </summary>
        public static IEnumerable<Type> GetAllDerivedTypes<T>()
        {
            return AppAssembly.GetTypes().Where(type => type.IsClass && !type.IsAbstract && type.IsSubclassOf(typeof(T)));
        }
    }
}
