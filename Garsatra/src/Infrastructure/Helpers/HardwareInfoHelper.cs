/*
 * Collects hardware and system details through WMI queries, one independent query per method. Most
 * getters catch all exceptions and return a fixed fallback text, while the list getters return an
 * empty list and the numeric getters return 0. GetDeviceHWID joins the processor id, BIOS serial,
 * board product and system disk serial into one string and hashes it with MD5 through GetHash and
 * GetHexString. The result is cached in _fingerPrint, so the WMI queries behind it run only on the
 * first call. CalculateMD5 separately hashes a file's contents into the same lowercase hex format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Reads hardware details through WMI. Every getter returns a fixed "Unknown" text instead of
    /// throwing, so callers always get a value.
    /// </summary>
    public static class HardwareInfoHelper
    {
        /// <summary>
        /// Caches the fingerprint for the life of the process; it is empty until GetDeviceHWID
        /// runs.
        /// </summary>
        private static string _fingerPrint = string.Empty;

        /// <summary>
        /// Enumerates Win32_Processor instances and keeps the ProcessorId of the first one. If
        /// there are no instances the loop body never runs and the empty string is returned, not
        /// the fallback text. A null ProcessorId makes ToString throw, which lands in the catch.
        /// </summary>
        public static string GetProcessorId()
        {
            try
            {
                var mc = new ManagementClass("win32_processor");
                var moc = mc.GetInstances();
                var Id = string.Empty;

                foreach (ManagementObject mo in moc)
                {
                    Id = mo.Properties["processorID"].Value.ToString();
                    // Only the first processor is read, so multi-socket machines give one stable
                    // value.
                    break;
                }

                return Id;
            }
            catch
            {
                // This fallback text goes into the fingerprint, so a WMI failure gives a different
                // but constant HWID.
                return "Processor Id: Unknown";
            }
        }

        /// <summary>
        /// Queries only the Name column. The first instance wins, and an empty result set yields
        /// the empty string rather than the fallback.
        /// </summary>
        public static string GetProcessorName()
        {
            try
            {
                var cpuName = string.Empty;
                var mgmtObjSrch = new ManagementObjectSearcher("root\\CIMV2", "SELECT Name FROM Win32_Processor");
                foreach (var obj in mgmtObjSrch.Get())
                {
                    cpuName = obj["Name"].ToString();
                    break;
                }

                return cpuName;
            }
            catch
            {
                return "Processor Name: Unknown";
            }
        }

        /// <summary>
        /// Finds the system disk's index from the boot device path, then reads the serial number of
        /// the physical media tied to that disk. For a Name ending in
        /// "\Device\Harddisk0\Partition2", IndexOf finds "Harddisk", adding 8 lands on '0', and
        /// driveNumber becomes 0.
        /// </summary>
        public static string GetOsHddSerialNumber()
        {
            try
            {
                var objSearcherOs = new ManagementObjectSearcher("Select * from Win32_OperatingSystem");
                var systemDrive = "";
                var serialNumber = "";

                // Win32_OperatingSystem.Name contains the boot device path with "HarddiskN"; the
                // last instance wins.
                foreach (ManagementObject os in objSearcherOs.Get())
                    systemDrive = os["Name"].ToString();

                // Skips the 8 characters of "Harddisk". If the text is missing, IndexOf gives -1,
                // so the index becomes 7.
                var driveNumberIndex = systemDrive.IndexOf("Harddisk", StringComparison.Ordinal) + 8;
                // Reads only one digit, so disk 12 would be read as 1.
                var driveNumber = Convert.ToInt16(systemDrive.Substring(driveNumberIndex, 1));

                // The short is concatenated as text, so disk 0 gives "... WHERE Index=0".
                var q = "SELECT * FROM Win32_DiskDrive WHERE Index=" + driveNumber;
                var objSearcher = new ManagementObjectSearcher(q);

                // Walks every matching drive and each related Win32_PhysicalMedia entry. The last
                // serial seen is kept, and the empty string is returned when none is related.
                foreach (ManagementObject hd in objSearcher.Get())
                foreach (ManagementObject pm in hd.GetRelated("Win32_PhysicalMedia"))
                    serialNumber = pm["SerialNumber"].ToString();

                return serialNumber;
            }
            catch
            {
                return "HDD Serial: Unknown";
            }
        }

        /// <summary>
        /// Returns the MAC of the first IP-enabled adapter in WMI enumeration order. When no
        /// adapter has IP enabled, the result is the empty string.
        /// </summary>
        public static string GetMACAddress()
        {
            try
            {
                var mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                var moc = mc.GetInstances();
                var macAddress = string.Empty;

                foreach (ManagementObject mo in moc)
                {
                    // Takes the first adapter with IP enabled; the colons are then removed, e.g.
                    // "AA:BB:CC" becomes "AABBCC".
                    if (macAddress == string.Empty && (bool)mo["IPEnabled"])
                        macAddress = mo["MacAddress"].ToString();

                    // Each object is disposed inside the loop, including skipped ones. The chosen
                    // MAC was already copied out as a string before disposal.
                    mo.Dispose();
                }

                macAddress = macAddress.Replace(":", "");

                return macAddress;
            }
            catch
            {
                return "MacAddress: Unknown";
            }
        }

        /// <summary>
        /// Returns from inside the loop on the first instance. The empty catch and an empty result
        /// set both fall through to the fallback text below, unlike GetProcessorId, which returns
        /// an empty string when nothing is found.
        /// </summary>
        public static string GetBoardMaker()
        {
            try
            {
                var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard");
                foreach (var wmi in searcher.Get())
                    return wmi.GetPropertyValue("Manufacturer").ToString();
            }
            catch
            {
            }

            return "Board Maker: Unknown";
        }

        /// <summary>
        /// This value is one of the four inputs to GetDeviceHWID, so its text, including the
        /// fallback, affects the fingerprint.
        /// </summary>
        public static string GetBoardProductId()
        {
            try
            {
                var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard");
                foreach (var wmi in searcher.Get())
                    return wmi.GetPropertyValue("Product").ToString();
            }
            catch
            {
            }

            return "Product: Unknown";
        }

        /// <summary>
        /// On a machine without an optical drive, the query returns nothing and the fallback text
        /// is returned.
        /// </summary>
        public static string GetCdRomDrive()
        {
            try
            {
                var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_CDROMDrive");
                foreach (var wmi in searcher.Get())
                    return wmi.GetPropertyValue("Drive").ToString();
            }
            catch
            {
            }

            return "CD ROM Drive Letter: Unknown";
        }

        public static string GetBIOSMaker()
        {
            try
            {
                var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BIOS");
                foreach (var wmi in searcher.Get())
                    return wmi.GetPropertyValue("Manufacturer").ToString();
            }
            catch
            {
            }

            return "BIOS Maker: Unknown";
        }

        /// <summary>
        /// Also feeds GetDeviceHWID. The first BIOS instance is used.
        /// </summary>
        public static string GetBIOSSerNo()
        {
            try
            {
                var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BIOS");
                foreach (var wmi in searcher.Get())
                    return wmi.GetPropertyValue("SerialNumber").ToString();
            }
            catch
            {
            }

            return "BIOS Serial Number: Unknown";
        }

        public static string GetBIOSCaption()
        {
            try
            {
                var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BIOS");
                foreach (var wmi in searcher.Get())
                    return wmi.GetPropertyValue("Caption").ToString();
            }
            catch
            {
            }

            return "BIOS Caption: Unknown";
        }

        /// <summary>
        /// The query has no filter, so this is whichever account WMI lists first, which need not be
        /// the signed-in user.
        /// </summary>
        public static string GetAccountName()
        {
            try
            {
                var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_UserAccount");
                foreach (var wmi in searcher.Get())
                    return wmi.GetPropertyValue("Name").ToString();
            }
            catch
            {
            }

            return "User Account Name: Unknown";
        }

        /// <summary>
        /// With no memory modules reported, Sum gives 0 and the result is "0MB". A module whose
        /// Capacity cannot be converted throws, and the method returns the fallback.
        /// </summary>
        public static string GetPhysicalMemory()
        {
            try
            {
                var scope = new ManagementScope();
                var q = new ObjectQuery("SELECT Capacity FROM Win32_PhysicalMemory");
                var searcher = new ManagementObjectSearcher(scope, q);
                // Sums all modules in bytes and then converts to MiB, e.g. two 8589934592-byte
                // sticks give 16384MB.
                var memoryCapacity = searcher.Get().Cast<ManagementObject>().Sum(obj => Convert.ToInt64(obj["Capacity"]));
                // Integer division floors, so 1610612736 bytes gives 1536MB and any remainder
                // below 1 MiB is dropped.
                memoryCapacity = memoryCapacity / 1024 / 1024;
                return memoryCapacity + "MB";
            }
            catch
            {
                return "Memory Capacity: Unknown";
            }
        }

        /// <summary>
        /// Returns the slot count as text, or "0" when no memory array is reported.
        /// </summary>
        public static string GetNoRamSlots()
        {
            try
            {
                var memoryDevices = 0;
                var scope = new ManagementScope();
                var q = new ObjectQuery("SELECT MemoryDevices FROM Win32_PhysicalMemoryArray");
                var searcher = new ManagementObjectSearcher(scope, q);
                // Keeps the last array's slot count, not a total across arrays.
                foreach (ManagementObject WniPART in searcher.Get())
                    memoryDevices = Convert.ToInt32(WniPART["MemoryDevices"]);

                return memoryDevices.ToString();
            }
            catch
            {
                return "MemoryDevices: Unknown";
            }
        }

        /// <summary>
        /// The check keeps the first processor's manufacturer, but the loop still visits every
        /// instance.
        /// </summary>
        public static string GetCPUManufacturer()
        {
            try
            {
                var cpuMan = string.Empty;
                var mgmt = new ManagementClass("Win32_Processor");
                var objCol = mgmt.GetInstances();
                foreach (var objMgmt in objCol)
                    if (cpuMan == string.Empty)
                        cpuMan = objMgmt.Properties["Manufacturer"].Value.ToString();

                return cpuMan;
            }
            catch
            {
                return "CPU Manufacturer: Unknown";
            }
        }

        /// <summary>
        /// CurrentClockSpeed is in MHz. Returns 0 both on failure and when no processor is found,
        /// so callers cannot tell these apart. If the first processor reports 0, a later one's
        /// value is taken instead.
        /// </summary>
        public static int GetCPUCurrentClockSpeed()
        {
            try
            {
                var clockSpeed = 0;
                var mc = new ManagementClass("Win32_Processor");
                var moc = mc.GetInstances();
                foreach (var mo in moc)
                    if (clockSpeed == 0)
                        clockSpeed = Convert.ToInt32(mo.Properties["CurrentClockSpeed"].Value.ToString());

                return clockSpeed;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Uses the first IP-enabled adapter, reading the first entry of its DefaultIPGateway
        /// array. If that property is null or the array is empty, the indexing throws and the whole
        /// method returns the fallback text.
        /// </summary>
        public static string GetDefaultIPGateway()
        {
            try
            {
                var mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                var moc = mc.GetInstances();
                var defaultIPGateway = string.Empty;
                foreach (ManagementObject mo in moc)
                {
                    if (defaultIPGateway == string.Empty && (bool)mo["IPEnabled"])
                        defaultIPGateway = ((string[])mo["DefaultIPGateway"])[0];

                    mo.Dispose();
                }

                // Colons are stripped as for MAC addresses, so an IPv6 gateway such as "fe80::1"
                // becomes "fe801".
                defaultIPGateway = defaultIPGateway.Replace(":", "");

                return defaultIPGateway;
            }
            catch
            {
                return "DefaultIPGateway: Unknown";
            }
        }

        /// <summary>
        /// Reads only the first processor and converts its MHz clock speed to GHz.
        /// </summary>
        public static double? GetCpuSpeedInGHz()
        {
            try
            {
                double? GHz = null;
                using (var searcher = new ManagementClass("Win32_Processor"))
                {
                    foreach (ManagementObject mo in searcher.GetInstances())
                    {
                        // The value is in MHz, so 3400 becomes 3.4 GHz. The uint cast throws if
                        // WMI returns another type, and the method then returns 0.
                        GHz = 0.001 * (uint)mo.Properties["CurrentClockSpeed"].Value;
                        break;
                    }
                }
                return GHz;
            }
            catch
            {
                // Failure returns 0 rather than null, while null means no processor was found.
                return 0;
            }
        }

        /// <summary>
        /// Reads the BIOS CurrentLanguage property of the first Win32_BIOS instance, not the user
        /// interface language.
        /// </summary>
        public static string GetCurrentLanguage()
        {
            try
            {
                var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BIOS");
                foreach (var wmi in searcher.Get())
                    return wmi.GetPropertyValue("CurrentLanguage").ToString();
            }
            catch
            {
            }

            return "CurrentLanguage: Unknown";
        }

        /// <summary>
        /// Builds "Caption, Version, OSArchitecture" from the first operating system instance, with
        /// surrounding whitespace trimmed from the caption only.
        /// </summary>
        public static string GetOSInformation()
        {
            try
            {
                var query = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
                foreach (ManagementObject obj in query.Get())
                    return ((string)obj["Caption"]).Trim() + ", " + obj["Version"] + ", " + obj["OSArchitecture"];
            }
            catch
            {
            }

            return "OSArchitecture: Unknown";
        }

        public static string GetProcessorInformation()
        {
            try
            {
                var mc = new ManagementClass("win32_processor");
                var moc = mc.GetInstances();
                var cpuInfo = string.Empty;
                foreach (ManagementObject mo in moc)
                {
                    // The cast gives null for a missing Name, and the Replace chain then throws,
                    // so the fallback text is returned.
                    var name = (string)mo["Name"];
                    // "    " is replaced before "  " so that wide runs shrink; the result keeps
                    // the last processor found.
                    name = name.Replace("(TM)", "™").Replace("(tm)", "™").Replace("(R)", "®").Replace("(r)", "®")
                        .Replace("(C)", "©").Replace("(c)", "©").Replace("    ", " ").Replace("  ", " ");
                    // For a name such as "Foo(R) Bar(TM) CPU", this produces "Foo® Bar™ CPU, "
                    // followed by the caption and socket designation.
                    cpuInfo = name + ", " + mo["Caption"] + ", " + mo["SocketDesignation"];
                }

                return cpuInfo;
            }
            catch
            {
                return "CPU Info: Unknown";
            }
        }

        /// <summary>
        /// Keeps the Name of the last Win32_ComputerSystem instance, or the empty string if there
        /// are none.
        /// </summary>
        public static string GetComputerName()
        {
            try
            {
                var mc = new ManagementClass("Win32_ComputerSystem");
                var moc = mc.GetInstances();
                var computerName = string.Empty;
                foreach (var mo in moc)
                    computerName = (string)((ManagementObject)mo)["Name"];

                return computerName;
            }
            catch
            {
                return "ComputerName: Unknown";
            }
        }

        /// <summary>
        /// Reads one object addressed by path rather than running a query. A null Workgroup value
        /// makes ToString throw, so the fallback text is returned.
        /// </summary>
        public static string GetWorkGroupName()
        {
            try
            {
                // The WMI object path is built from the machine name.
                var mo = new ManagementObject("Win32_ComputerSystem.Name='" + Environment.MachineName + "'");
                return mo["Workgroup"].ToString();
            }
            catch
            {
                return "Workgroup: Unknown";
            }
        }

        /// <summary>
        /// Collects the Description of every display configuration. A null Description makes
        /// ToString throw, and then the whole list is discarded in favour of an empty one.
        /// </summary>
        public static List<string> GetDisplayInfo()
        {
            try
            {
                var wmi_Management_Info = new List<string>();
                var query = new ManagementObjectSearcher("SELECT * FROM Win32_DisplayConfiguration");
                foreach (ManagementObject obj in query.Get())
                    wmi_Management_Info.AddRange(obj.Properties
                        .Cast<PropertyData>()
                        .Where(property => property.Name == "Description")
                        .Select(property => property.Value.ToString()));
                return wmi_Management_Info;
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// The inner try isolates each drive, so one failing drive is skipped while the others are
        /// still listed. The outer try covers the query itself and returns an empty list.
        /// </summary>
        public static List<string> GetDisksMemoryInfo()
        {
            try
            {
                var wmiDiskInfo = new List<string>();
                var query = new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDisk");
                foreach (ManagementObject obj in query.Get())
                {
                    var diskPath = obj["Name"].ToString();
                    try
                    {
                        // Drives without a free-space value, such as empty optical drives, are
                        // skipped.
                        if (!long.TryParse(obj["FreeSpace"].ToString(), out var freespace)) continue;

                        // 1048576 is 1024 × 1024, so bytes become whole MiB. For example,
                        // 5368709120 bytes gives 5120, which shows as "5 GB". Exactly 1024 MB
                        // stays "1024 MB" because the comparison is strict.
                        var available = freespace / 1048576;
                        // Values above 1024 MB are shown in whole GB, e.g. 5000 MB shows as "4
                        // GB".
                        var space = available > 1024 ? $"{available / 1024} GB" : $"{available} MB";
                        var info = "Disk " + diskPath + ", Free space: " + space;
                        wmiDiskInfo.Add(info);
                    }
                    catch
                    {
                    }
                }

                return wmiDiskInfo;
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Streams the file through MD5 and formats the digest as lowercase hex without dashes:
        /// BitConverter gives "3C-0A" for bytes 0x3C 0x0A, which becomes "3c0a". Any open or read
        /// error also returns the empty string.
        /// </summary>
        public static string CalculateMD5(string filename)
        {
            // An empty path gives an empty hash instead of an exception.
            if (string.IsNullOrEmpty(filename)) return string.Empty;
            try
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(filename))
                    {
                        var hash = md5.ComputeHash(stream);
                        return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Hashes processor id, BIOS serial, board product and system disk serial. Any "Unknown"
        /// text becomes part of the hash input.
        /// </summary>
        public static string GetDeviceHWID()
        {
            // GetHash never returns an empty string, so this branch runs at most once per process
            // once it completes. The four parts are joined in a fixed order with no separator, and
            // changing that order changes every HWID.
            if (string.IsNullOrEmpty(_fingerPrint))
                _fingerPrint = GetHash(GetProcessorId() + GetBIOSSerNo() + GetBoardProductId() + GetOsHddSerialNumber());
            return _fingerPrint;
        }

        /// <summary>
        /// Turns the combined hardware text into a 32-character lowercase hex MD5 digest via
        /// GetHexString.
        /// </summary>
        private static string GetHash(string s)
        {
            try
            {
                var provider = new MD5CryptoServiceProvider();
                // ASCII maps non-ASCII characters to '?', so those characters are not told apart
                // in the hash.
                var bytes = Encoding.ASCII.GetBytes(s);
                return GetHexString(provider.ComputeHash(bytes));
            }
            catch
            {
                // A hashing failure gives 32 zeros, the same length as a real hex digest.
                return "00000000000000000000000000000000";
            }
        }

        /// <summary>
        /// Writes two hex characters per byte, high nibble first, so a 16-byte MD5 digest yields 32
        /// characters.
        /// </summary>
        private static string GetHexString(IEnumerable<byte> bt)
        {
            var s = string.Empty;
            foreach (var b in bt)
            {
                // Low nibble; the high nibble is written first, so 0x3C becomes "3C" and then
                // "3c".
                int n = b & 15;
                var n1 = (b >> 4) & 15;
                // 0x41 is 'A', so nibbles 10 to 15 map to 'A' to 'F'. For byte 0xAF, n1 is 10,
                // giving 'A', and n is 15, giving 'F', so the pair is "AF".
                if (n1 > 9)
                    s += ((char)(n1 - 10 + 0x41)).ToString(CultureInfo.InvariantCulture);
                else
                    s += n1.ToString(CultureInfo.InvariantCulture);

                if (n > 9)
                    s += ((char)(n - 10 + 0x41)).ToString(CultureInfo.InvariantCulture);
                else
                    s += n.ToString(CultureInfo.InvariantCulture);
            }

            // Lowercasing gives the same format as CalculateMD5, so 0xAF ends up as "af".
            return s.ToLower();
        }
    }
}
