/*
 * Converts objects to and from XML and JSON text, reads and removes named entries in a
 * userSettings XML tree, keeps the persisted list of storage services and the default service
 * consistent, and migrates user settings from older installed versions. XmlToObject and
 * ObjectToXml log exceptions and return a fallback value rather than throw, while JsonToObject and
 * the userSettings readers let exceptions propagate. The service helpers read and write
 * Garsatra.Properties.Settings.Default directly, so a call that looks like a read can create the
 * collection or change DefaultService. The migration stages the newest older user.config next to
 * the current version folder, runs the settings Upgrade calls, and then deletes the old folders.
 */
using Garsatra.Services.Managers.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Garsatra.Infrastructure.Helpers
{
    public static class SerializationHelper
    {
        /// <summary>
        /// Returns default(T) when the text cannot be read, since any exception is only logged. An
        /// empty root keeps the root name that XmlSerializer derives from T, and a non-empty root
        /// overrides it.
        /// </summary>
        public static T XmlToObject<T>(string xml, string root = "")
        {
            StringReader stringReader = null;
            XmlTextReader xmlReader = null;
            T result = default;

            try
            {
                stringReader = new StringReader(xml);
                var serializer = string.IsNullOrEmpty(root) ? new XmlSerializer(typeof(T)) : new XmlSerializer(typeof(T), new XmlRootAttribute(root));

                xmlReader = new XmlTextReader(stringReader);
                // With no resolver, external entities and DTDs referenced by the document are not
                // fetched while it is being read.
                xmlReader.XmlResolver = null;
                result = (T)serializer.Deserialize(xmlReader);
            }
            catch (Exception exception)
            {
                LogManager.WriteExceptionToLog("XmlToObject", exception, "");
            }
            finally
            {
                // Both readers are closed in finally, so they are released on success and on
                // failure, and a reader that was never created is skipped.
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }

                if (stringReader != null)
                {
                    stringReader.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Works on an already parsed node, such as the first child of a setting's value element.
        /// The result stays default(T) when element is null, when the type check fails, or when
        /// deserialization throws.
        /// </summary>
        public static T XmlToObject<T>(XNode element)
        {
            T res = default;

            try
            {
                if (typeof(T) is ISerializable && element != null)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    object result = serializer.Deserialize(element.CreateReader());
                    res = (T)result;
                }
            }
            catch (Exception exception)
            {
                LogManager.WriteExceptionToLog("XmlToObject", exception, "");
            }

            return res;
        }

        /// <summary>
        /// Serializes using the runtime type of o rather than the declared type, so a derived
        /// instance keeps its own members. On failure the exception is logged and the text written
        /// before the error is returned.
        /// </summary>
        public static string ObjectToXml(object o)
        {
            StringWriter builder = new StringWriter();
            XmlTextWriter xmlWriter = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(o.GetType());
                xmlWriter = new XmlTextWriter(builder);
                serializer.Serialize(xmlWriter, o);
                // The return value is taken before the finally block runs, so the closing there
                // does not affect it.
                return builder.ToString();
            }
            catch (Exception exception)
            {
                LogManager.WriteExceptionToLog("SerializationHelper.ObjectToXml", exception, "");
            }
            finally
            {
                builder.Close();
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Reads one top-level property out of a JSON object and casts it to T. The value is the
        /// boxed object that Json.NET produced, so T must match that exact type: a JSON number 5
        /// arrives as long, so asking for int throws. Nested objects arrive as JObject. A missing
        /// key gives default(T).
        /// </summary>
        public static T JsonToObject<T>(string jsonString, string value)
        {
            Dictionary<string, object> response = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonString);
            if (response.TryGetValue(value, out object result))
            {
                return (T)result;
            }

            return default;
        }

        /// <summary>
        /// Returns true only when the trimmed text starts and ends with matching braces or brackets
        /// and Json.NET can also parse it. For example, " [1,2] " is true, "42" is false without
        /// any parsing, and "{a:" is false.
        /// </summary>
        public static bool IsValidJson(string strInput)
        {
            if (string.IsNullOrEmpty(strInput))
            {
                return false;
            }

            strInput = strInput.Trim();
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    JToken.Parse(strInput);
                    return true;
                }
                catch (JsonReaderException exception)
                {
                    LogManager.WriteExceptionToLog("SerializationHelper.ObjectToXml", exception, "");
                    return false;
                }
                catch (Exception exception)
                {
                    LogManager.WriteExceptionToLog("SerializationHelper.ObjectToXml", exception, "");
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Expects the layout userSettings / settingsName / setting name="..." / value. Returns
        /// null when there are no setting elements at all. Otherwise every requested name becomes a
        /// key, and its value is the text of the first matching setting, or null when no setting
        /// has that name.
        /// </summary>
        public static Dictionary<string, string> GetValuesFromXml(XElement element, string settingsName,
            IEnumerable<string> values)
        {
            if (element.Element("userSettings")?.Elements(settingsName).Elements("setting").Any() != true)
                return null;

            var settings = element.Element("userSettings")?.Elements(settingsName)
                .Elements("setting");

            // ToDictionary throws if values holds the same name twice.
            return settings == null ? null : values.ToDictionary(value => value,
                value => settings.FirstOrDefault(x => x.Attribute("name")?.Value == value)
                    ?.Element("value")?.Value);
        }

        /// <summary>
        /// Finds the first setting named property and passes the first child node of its value
        /// element to the XNode overload of XmlToObject. When the setting, the value element or the
        /// child is missing, that overload receives null and returns default(T).
        /// </summary>
        public static T GetValuesFromXml<T>(XElement element, string settingsName, string property)
        {
            if (element.Element("userSettings")?.Elements(settingsName).Elements("setting").Any() != true)
                return default;

            var settings = element.Element("userSettings")?.Elements(settingsName)
                .Elements("setting");

            return settings == null ? default : XmlToObject<T>(settings.FirstOrDefault(x => x.Attribute("name")?.Value == property)
                ?.Element("value")?.FirstNode);
        }

        /// <summary>
        /// Removes only the first setting whose name matches and leaves its siblings in place.
        /// Nothing changes when no setting matches.
        /// </summary>
        public static void RemoveElementFromXml(XElement element, string settingsName, string property)
        {
            if (element.Element("userSettings")?.Elements(settingsName).Elements("setting").Any() != true) return;

            var settings = element.Element("userSettings")?.Elements(settingsName).Elements("setting");
            if (settings == null) return;

            settings.FirstOrDefault(x => x.Attribute("name")?.Value == property)?.Remove();
        }

        /// <summary>
        /// Returns the first child of the matching setting's value element, or null when no setting
        /// matches. The cast throws InvalidCastException if that first child is text rather than an
        /// element.
        /// </summary>
        public static XElement GetNodeFromXml(XElement element, string settingsName, string property)
        {
            if (element.Element("userSettings")?.Elements(settingsName).Elements("setting").Any() != true)
                return null;

            var settings = element.Element("userSettings")?.Elements(settingsName)
                .Elements("setting");

            return (XElement)settings?.FirstOrDefault(x => x.Attribute("name")?.Value == property)?.Element("value")
                ?.FirstNode;
        }
    }

    public static class ServiceStorageHelper
    {
        /// <summary>
        /// Builds a fresh collection that holds a single new GarsatraStorage entry and does not
        /// touch the stored settings.
        /// </summary>
        public static ObservableCollection<Infrastructure.Storages.ServiceStorage> GetServiceCollection()
        {
            return new ObservableCollection<Infrastructure.Storages.ServiceStorage>
            {
                new Infrastructure.Storages.GarsatraStorage()
            };
        }

        /// <summary>
        /// Switches the default back to the Garsatra service when it is not among the services able
        /// to upload, or when it cannot be default.
        /// </summary>
        public static void RefreshServiceCollection()
        {
            // Works on a copy of the stored list, so the upload filter below leaves the persisted
            // collection unchanged.
            var serviceStorage = Garsatra.Properties.Settings.Default.ServicesCollection?.ToList() ?? new List<Infrastructure.Storages.ServiceStorage>();

            if (serviceStorage.Count > 0)
            {
                serviceStorage = serviceStorage.Where(service => service.IsAbleToUpload).ToList();
            }

            // Because of short-circuiting, GetDefaultService runs only when the stored default is
            // among the upload-capable services. That call can itself reset DefaultService or
            // create the collection.
            if (!serviceStorage.Select(r => r.Id).Contains(Garsatra.Properties.Settings.Default.DefaultService) || !GetDefaultService().IsCanBeDefault)
            {
                Garsatra.Properties.Settings.Default.DefaultService = GetGarsatraService().Id;
            }
        }

        /// <summary>
        /// Returns the stored Garsatra entry, adding one if it is absent. With no collection, it
        /// creates a new collection and also makes that entry the default.
        /// </summary>
        public static Garsatra.Infrastructure.Storages.GarsatraStorage GetGarsatraService()
        {
            if (Garsatra.Properties.Settings.Default.ServicesCollection != null)
            {
                // Finds the entry by its Service value, not by its Id, and returns the first one
                // when several match.
                var garsatraServices = Garsatra.Properties.Settings.Default.ServicesCollection.FirstOrDefault(r => r.Service == Garsatra.Infrastructure.Entities.ServicesMenu.Garsatra);
                // The cast assumes any entry whose Service is Garsatra is a GarsatraStorage.
                if (garsatraServices != null) return (Garsatra.Infrastructure.Storages.GarsatraStorage)garsatraServices;

                garsatraServices = new Garsatra.Infrastructure.Storages.GarsatraStorage();
                // Adds the new entry to the persisted collection in place but leaves
                // DefaultService unchanged on this path.
                Garsatra.Properties.Settings.Default.ServicesCollection.Add(garsatraServices);

                return (Garsatra.Infrastructure.Storages.GarsatraStorage)garsatraServices;
            }

            Garsatra.Properties.Settings.Default.ServicesCollection = new System.Collections.ObjectModel.ObservableCollection<Garsatra.Infrastructure.Storages.ServiceStorage>
            {
                new Garsatra.Infrastructure.Storages.GarsatraStorage()
            };
            var garsatraService = Garsatra.Properties.Settings.Default.ServicesCollection.First();
            Garsatra.Properties.Settings.Default.DefaultService = garsatraService.Id;

            return (Garsatra.Infrastructure.Storages.GarsatraStorage)garsatraService;
        }

        /// <summary>
        /// Falls back to the Garsatra service and stores its Id when the saved default is missing
        /// or cannot be default.
        /// </summary>
        public static Garsatra.Infrastructure.Storages.ServiceStorage GetDefaultService()
        {
            if (Garsatra.Properties.Settings.Default.ServicesCollection != null)
            {
                // The default is matched by Id and must also allow being default. For example, an
                // entry with the matching Id but IsCanBeDefault false falls through to the
                // Garsatra entry.
                var defaultService = Garsatra.Properties.Settings.Default.ServicesCollection.FirstOrDefault(r => r.Id == Garsatra.Properties.Settings.Default.DefaultService);

                if (defaultService != null && defaultService.IsCanBeDefault)
                {
                    return defaultService;
                }

                // This may append a Garsatra entry to the stored collection before its Id is saved
                // as the default.
                defaultService = GetGarsatraService();
                Garsatra.Properties.Settings.Default.DefaultService = defaultService.Id;

                return defaultService;
            }

            Garsatra.Properties.Settings.Default.ServicesCollection = new System.Collections.ObjectModel.ObservableCollection<Garsatra.Infrastructure.Storages.ServiceStorage>
            {
                new Garsatra.Infrastructure.Storages.GarsatraStorage()
            };
            var garsatraService = Garsatra.Properties.Settings.Default.ServicesCollection.First();
            Garsatra.Properties.Settings.Default.DefaultService = garsatraService.Id;

            return garsatraService;
        }

        /// <summary>
        /// Lists the Service value of every stored entry as text, with duplicates kept and no
        /// further filtering. Returns an empty list when no collection is stored.
        /// </summary>
        public static IEnumerable<string> GetAuthorizedServices()
        {
            var services = new List<string>();
            if (Garsatra.Properties.Settings.Default.ServicesCollection == null) return services;

            services.AddRange(Garsatra.Properties.Settings.Default.ServicesCollection.Select(service => service.Service.ToString()));

            return services;
        }
    }

    public static class SettingsMigrationHelper
    {
        /// <summary>
        /// Runs the migration, logs any exception it throws, and then clears IsUpgradeRequired in
        /// every case, so a failed migration is not attempted again on the next start.
        /// </summary>
        public static void UpgradeFromOldSettings()
        {
#pragma warning disable CA1031 // Do not catch general exception types
            try
            {
                UpgradeFromPreviousVersion();
            }
            catch (Exception exc)
            {
                LogManager.WriteExceptionToLog(exc, "");
            }
#pragma warning restore CA1031 // Do not catch general exception types

            Garsatra.Properties.Settings.Default.IsUpgradeRequired = false;
            Garsatra.Properties.Garsatra.Default.Save();
        }

        private static void UpgradeFromPreviousVersion()
        {
            // The version may be null when there is no entry assembly. In that case the scan still
            // runs, but the method returns before anything is copied or deleted.
            Version currentVersion = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version;
            string currentDir = string.Empty;

            // GetDirectories throws if the LocalApplicationData\Garsatra folder is missing, and
            // that throw is caught by UpgradeFromOldSettings.
            var directories = Directory.GetDirectories(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Garsatra"),
                 "Garsatra.exe_*");


            // Keyed by the full folder path. Each value is the version parsed from that folder's
            // name.
            var allowedVersions = new SortedDictionary<string, Version>();
            foreach (var directory in directories)
            {
                string[] versions = Directory.GetDirectories(directory);
                foreach (var version in versions)
                {
                    string versionDir = new DirectoryInfo(version).Name;

                    // The folder for the running version only marks which Garsatra.exe_* directory
                    // is current. It is never a migration source.
                    if (currentVersion != null && (versionDir.Contains(currentVersion.ToString())))
                    {
                        currentDir = directory;
                        continue;
                    }

                    if (!Version.TryParse(versionDir, out var versionNumber)) continue;

                    if (versionNumber <= new Version(5, 1, 0)) continue;
                    if (!File.Exists(Path.Combine(version, "user.config"))) continue;

                    allowedVersions.Add(version, versionNumber);
                }
            }

            if (allowedVersions.Count == 0)
            {
                return;
            }

            if (currentVersion == null) return;

            //Get latest version from allowed versions
            var previousVersion = allowedVersions.OrderBy(v => v.Value).LastOrDefault();
            // The source is the candidate with the highest parsed version, not the last path in
            // key order.
            var previousVersionPath = Path.Combine(previousVersion.Key, "user.config");

            //Create new version folder if it doesn't exist.
            //This version folder is needed to make Settings migration.
            //Version should be less than current one.
            var newVersion = currentVersion.Revision > 0
                ? new Version(currentVersion.Major, currentVersion.Minor, currentVersion.Build, currentVersion.Revision - 1)
                : currentVersion.Build > 0
                    ? new Version(currentVersion.Major, currentVersion.Minor, currentVersion.Build - 1, int.MaxValue)
                    : currentVersion.Minor > 0
                        ? new Version(currentVersion.Major, currentVersion.Minor - 1, int.MaxValue, int.MaxValue)
                        : new Version(currentVersion.Major - 1, int.MaxValue, int.MaxValue, int.MaxValue);
            var currentVersionPath = Path.Combine(currentDir, newVersion.ToString());

            try
            {
                if (!Directory.Exists(currentVersionPath))
                {
                    Directory.CreateDirectory(currentVersionPath);
                }

                //Copy setting file to a "new" version
                if (!File.Exists(Path.Combine(currentVersionPath, "user.config")) &&
                    File.Exists(previousVersionPath))
                {
                    File.Copy(previousVersionPath, Path.Combine(currentVersionPath, "user.config"));
                }
            }
            catch (Exception exc)
            {
                LogManager.WriteExceptionToLog("UpgradeFromPreviousVersion", exc, "");
            }


            //Make settings migration from previous version
            Garsatra.Properties.Settings.Default.Save();
            // Upgrade on each settings class imports values from the previous version's
            // user.config, which is the staged copy next to the current version folder.
            Garsatra.Properties.Settings.Default.Upgrade();
            Garsatra.Properties.Garsatra.Default.Upgrade();

            //Remove version folder and setting file with a "new" version
            try
            {
                // The staging folder is only needed during Upgrade, so it is removed afterwards.
                // Its removal errors are logged separately and do not stop the cleanup below.
                if (File.Exists(Path.Combine(currentVersionPath, "user.config")))
                {
                    File.Delete(Path.Combine(currentVersionPath, "user.config"));
                }

                if (Directory.Exists(currentVersionPath))
                {
                    Directory.Delete(currentVersionPath, true);
                }
            }
            catch (Exception exc)
            {
                LogManager.WriteExceptionToLog("UpgradeFromPreviousVersion", exc, "");
            }

            // Deleting the migrated version folders means that later starts find no candidates and
            // do not import the same settings again.
            try
            {
                //Remove allowed versions folders!
                foreach (var dir in allowedVersions.Where(dir => Directory.Exists(dir.Key)))
                {
                    Directory.Delete(dir.Key, true);
                }

                //Remove empty directories
                foreach (var directory in directories)
                {
                    // An outer Garsatra.exe_* directory is removed only when it has no version
                    // folders left, which leaves the current one in place.
                    if (Directory.Exists(directory) && Directory.GetDirectories(directory).Length == 0)
                    {
                        Directory.Delete(directory);
                    }
                }
            }
            catch (Exception exc)
            {
                LogManager.WriteExceptionToLog("UpgradeFromPreviousVersion", exc, "");
            }


        }
    }
}
