using System;
using Microsoft.Win32;
using OSVersionExtension;

namespace Garsatra.Infrastructure.Helpers
{
  public static class SystemInfoHelper
  {
    public static string GetOSFriendlyName()
    {
      return OSVersion.GetOperatingSystem().ToString();
    }

    public static bool IsWindowsServer()
    {
      return OSVersion.IsServer;
    }

    public static Version GetNetFrameworkVersion()
    {
      // Opens the registry key for the .NET Framework entry.
      using (var ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).
        OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
      {
        // A missing key or value converts to 0, which falls through every threshold and throws.
        return CheckFor45DotVersion(Convert.ToInt32(ndpKey?.GetValue("Release")));
      }
    }

    // Checking the version using >= will enable forward compatibility.
    private static Version CheckFor45DotVersion(int releaseKey)
    {
      if (releaseKey >= 528040)
        return new Version("4.8.0");
      if (releaseKey >= 461808)
        return new Version("4.7.2");
      if (releaseKey >= 461308)
        return new Version("4.7.1");
      if (releaseKey >= 460798)
        return new Version("4.7.0");
      if (releaseKey >= 394802)
        return new Version("4.6.2");
      if (releaseKey >= 394254)
        return new Version("4.6.1");
      if (releaseKey >= 393273)
        return new Version("4.6.0");
      if (releaseKey >= 379893)
        return new Version("4.5.2");
      if (releaseKey >= 378675)
        return new Version("4.5.1");
      if (releaseKey >= 378389)
        return new Version("4.5.0");
      // This code should never execute. A non-null release key should mean
      // that 4.5 or later is installed.
      throw new ArgumentOutOfRangeException(nameof(releaseKey));
    }
  }
}
