// Stand-in for OSVersionExtension's OSVersion: names the Windows release from Environment.OSVersion.
using System;
using Microsoft.Win32;

namespace OSVersionExtension
{
    public static class OSVersion
    {
        /// <summary>
        /// True on Windows Server editions, whose registry InstallationType reads "Server" or
        /// "Server Core" ("Client" elsewhere).
        /// </summary>
        public static bool IsServer
        {
            get
            {
                // No registry off Windows: such a system is no Windows Server.
                if (!System.OperatingSystem.IsWindows())
                    return false;
                var type = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "InstallationType", null) as string;
                return type != null && type.StartsWith("Server", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// From the version and build number of the releases .NET 10 runs on: 10.0.22000 and later
        /// is Windows 11, and on a server 10.0.17763 is Server 2019.
        /// </summary>
        public static OperatingSystem GetOperatingSystem()
        {
            var version = Environment.OSVersion.Version;
            if (!IsServer)
                return version.Build >= 22000 ? OperatingSystem.Windows11 : OperatingSystem.Windows10;
            if (version.Major == 6)
                return version.Minor == 2 ? OperatingSystem.WindowsServer2012 : OperatingSystem.WindowsServer2012R2;
            if (version.Build >= 26100)
                return OperatingSystem.WindowsServer2025;
            if (version.Build >= 20348)
                return OperatingSystem.WindowsServer2022;
            return version.Build >= 17763 ? OperatingSystem.WindowsServer2019 : OperatingSystem.WindowsServer2016;
        }
    }

    public enum OperatingSystem
    {
        Windows10,
        Windows11,
        WindowsServer2012,
        WindowsServer2012R2,
        WindowsServer2016,
        WindowsServer2019,
        WindowsServer2022,
        WindowsServer2025
    }
}
