/*
 * Scans the registry subkeys under NDP for the highest "vM.N" key and returns a version string for
 * it. It uses that key's Version value when present. Otherwise it builds "M.N" and appends the
 * Version of each child subkey. Any failure leaves the result unchanged, so an empty string comes
 * back when nothing usable is found.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Garsatra.Infrastructure.Helpers.Analytics
{
    public class NETversion
    {
        public static string GetLatestNETVersion()
        {
            string netVersion = "";
            int netRevision = 0;
            int netRelease = 0;
            try
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP");
                string[] keyArray = registryKey?.GetSubKeyNames();
                if (keyArray != null)
                    foreach (var key in keyArray)
                        if (key.StartsWith("v") && key.Length > 1)
                            try
                            {
                                // Only one digit is read on each side of the dot. "v4.0.30319"
                                // gives 4 and 0, and "v3.5" gives 3 and 5. A non-digit makes
                                // Convert throw, and the inner catch skips that key.
                                int releaseMonth = Convert.ToInt32(key.Substring(1, 1));
                                int releaseNumber = 0;
                                // For a key such as "v4" with no dot, the minor number stays 0.
                                if (key.Length >= 4 && key[2] == '.') releaseNumber = Convert.ToInt32(key.Substring(3, 1));

                                // (4,0) beats (3,5) because the major digit is compared first. On
                                // a tie, the earlier key is kept.
                                if (releaseMonth > netRevision || (releaseMonth == netRevision && releaseNumber > netRelease)) {
                                    // The best numbers are updated before the subkey is read. A
                                    // key that fails to open still counts as the best one found.
                                    netRevision = releaseMonth;
                                    netRelease = releaseNumber;
                                    RegistryKey subKey = registryKey?.OpenSubKey(key);
                                    string[] valueNames = subKey?.GetValueNames();
                                    if (valueNames != null && valueNames.Contains("Version"))
                                        netVersion = subKey.GetValue("Version").ToString();

                                    else if (subKey != null)
                                    {
                                        string[] subKeyArray = subKey.GetSubKeyNames();
                                        // This produces a string such as "4.0 Name: value Name:
                                        // value", with one entry per child that has a Version
                                        // value.
                                        netVersion = string.Format("{0}.{1}", netRevision, netRelease);

                                        foreach (var subKeyName in subKeyArray)
                                            try
                                            {
                                                // Children that can't be opened are skipped. The
                                                // per-child catch keeps one failure from discarding
                                                // the others.
                                                if (subKey.OpenSubKey(subKeyName) is not { } sk) continue;

                                                var skValues = sk.GetValueNames();
                                                if (skValues.Contains("Version"))
                                                    netVersion += " " + subKeyName + ": " + sk.GetValue("Version")?.ToString();
                                            }
                                            catch
                                            {
                                                // ignored
                                            }
                                    }
                                }
                            }
                            catch
                            {
                                // ignored
                            }
            }
            catch
            {
                // ignored
            }

            return netVersion;
        }
    }
}
