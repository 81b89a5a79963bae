/*
 * Extension helpers over ApplicationSettingsBase that find every settings class in the loaded
 * assemblies and then save, upgrade, reset or dump them. GetAllSettingsInstances is the shared
 * entry point: SaveAllSettingsInstances, UpgradeSettings and GetSettingsDictionary each enumerate
 * it, and it reaches each class's static Default instance by reflection. ResetToDefault rebuilds
 * property values from each setting's declared default. It picks enum parsing, XML deserialization
 * or a type converter, then re-registers keys through KeyManager. Reads and writes of properties
 * by name go through ObjectExtension.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Reflection;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using SerializationHelper = Garsatra.Infrastructure.Helpers.SerializationHelper;

namespace Garsatra.Infrastructure.Extensions
{
    public static class ApplicationSettingsBaseExtension {
        public delegate ApplicationSettingsBase GetInstanceDelegate();

        /// <summary>
        /// Static factory hook that callers assign to supply a settings instance; it is a plain
        /// field, so the last assignment wins.
        /// </summary>
        public static GetInstanceDelegate GetInstance;

        /// <summary>
        /// Raised only through OnResetInstanceToDefault; because the event is static, handlers stay
        /// attached for the life of the process unless removed.
        /// </summary>
        public static event Action ResetInstanceToDefault;

        /// <summary>
        /// Writes every value in instance.PropertyValues into the entry of the same name in
        /// copiedInstance. The runtime-type check ensures that both collections carry the same
        /// setting names.
        /// </summary>
        public static void CopyInstancePropertyValues(this ApplicationSettingsBase instance, ApplicationSettingsBase copiedInstance) {
            if (instance == null) {
                throw new ArgumentNullException("instance");
            }

            if (copiedInstance == null) {
                throw new ArgumentNullException("copiedInstance");
            }

            if (instance.GetType() != copiedInstance.GetType()) {
                throw new ArgumentException("Different type of application's settings", "copiedInstance");
            }

            foreach (SettingsPropertyValue item in instance.PropertyValues) {
                copiedInstance.PropertyValues[item.Name].PropertyValue = item.PropertyValue;
            }
        }

        /// <summary>
        /// Assigns the setting's declared DefaultValue object as it is, with no conversion, whereas
        /// the generic overload below deserializes it as XML; propertyInfo supplies only its Name.
        /// </summary>
        public static void ResetPropertyToDefaultValue(this ApplicationSettingsBase instance, PropertyInfo propertyInfo) {
            var setting = instance.PropertyValues[propertyInfo.Name];
            var val = setting.Property.DefaultValue;
            setting.PropertyValue = val;
        }

        public static void ResetPropertyToDefaultValue<T>(this ApplicationSettingsBase instance, string propertyName) {
            var setting = instance.PropertyValues[propertyName];
            // The default is read through ToString and deserialized as T, so it must hold XML for
            // T; a null DefaultValue throws here.
            var val = SerializationHelper.XmlToObject<T>(setting.Property.DefaultValue.ToString());
            setting.PropertyValue = val;
        }

        /// <summary>
        /// Resets the public properties declared on the runtime settings class to their setting
        /// defaults, skipping names in exclusion and properties without a public setter. A
        /// conversion failure inside the try is logged and the loop goes on, so a reset can be
        /// partial. initAction runs only after every property has been handled.
        /// </summary>
        public static void ResetToDefault(this ApplicationSettingsBase instance, Action initAction = null, HashSet<string> exclusion = null) {
            var propertyInfos = instance.GetCustomProperties().ToList();
            if (exclusion != null) {
                // Example: with exclusion {"Language"}, Language keeps its current value while
                // every other property is reset.
                propertyInfos = propertyInfos.Where(r => !exclusion.Contains(r.Name)).ToList();
            }

            foreach (var propertyInfo in propertyInfos) {
                if (propertyInfo.CanWrite && propertyInfo.GetSetMethod() != null) {
                    // Looks up the SettingsProperty by the CLR property name, so the setting name
                    // must equal the property name.
                    var setting = instance.Properties[propertyInfo.Name];
                    var val = setting.DefaultValue;
                    if (val == null) {
                        ObjectExtension.SetPropertyValue(instance, propertyInfo.Name, null);
                    } else {
                        var type = setting.PropertyType;
                        // Enum defaults are parsed from their member-name text. Enum.Parse sits
                        // outside the try, so an unknown name propagates and ends the reset,
                        // including initAction and ReRegisterKeys.
                        if (type.IsEnum) {
                            var typeObject = Enum.Parse(type, val.ToString());
                            ObjectExtension.SetPropertyValue(instance, propertyInfo.Name, typeObject);
                        } else {
                            // The serialization mode resolved for this setting (attribute, type
                            // converter support or XML fallback) selects the branch.
                            var serializeAs = setting.SerializeAs;
                            try {
                                switch (serializeAs) {
                                    case SettingsSerializeAs.Xml:
                                        // Resolves the two-string overload of XmlToObject and
                                        // closes it over the setting type, which is known only at
                                        // run time.
                                        var method1 = typeof(SerializationHelper).GetMethod("XmlToObject", new[] {typeof(string), typeof(string)});
                                        var generic1 = method1.MakeGenericMethod(type);
                                        // Type.Missing makes reflection use the declared default
                                        // of the optional second parameter; the target object is
                                        // ignored because the method is static.
                                        var res = generic1.Invoke(instance, new object[] {val.ToString(), Type.Missing});
                                        ObjectExtension.SetPropertyValue(instance, propertyInfo.Name, res);
                                        break;
                                    case SettingsSerializeAs.Binary:
                                    case SettingsSerializeAs.ProviderSpecific:
                                        // These modes reach the catch below, so the property keeps
                                        // its current value.
                                        throw new NotSupportedException();
                                    default:
                                        // String-serialized settings: the type's TypeConverter
                                        // parses the default, e.g. "12" becomes 12 for an int
                                        // setting.
                                        var convert = TypeDescriptor.GetConverter(type).ConvertFrom(val);
                                        ObjectExtension.SetPropertyValue(instance, propertyInfo.Name, convert);
                                        break;
                                }
                            } catch (Exception ex) {
                                LogManager.WriteExceptionToLog("ResetInstanceToDefault", ex);
                            }
                        }
                    }
                }
            }

            if (initAction != null) {
                initAction();
            }

            // Runs last, after every property and initAction.
            KeyManager.ReRegisterKeys();
        }

        /// <summary>
        /// Saves each instance GetAllSettingsInstances yields; the lazy enumeration runs afresh on
        /// every call.
        /// </summary>
        public static void SaveAllSettingsInstances() {
            foreach (var item in GetAllSettingsInstances()) {
                item.Save();
            }
        }

        /// <summary>
        /// Lazily yields the static Default instance of each ApplicationSettingsBase subclass that
        /// AssemblyHelper finds. It yields one only when the type's assembly defines some
        /// ApplicationSettingsBase type named Settings, a check made on the assembly and not on the
        /// type itself. A type without a public static Default property yields null.
        /// </summary>
        public static IEnumerable<ApplicationSettingsBase> GetAllSettingsInstances() {
            var types = AssemblyHelper.GetAllDerivedTypes<ApplicationSettingsBase>();
            foreach (var type in types) {
                if (type.Assembly.DefinedTypes.Where(t => t.Name == ("Settings") && typeof(ApplicationSettingsBase).IsAssignableFrom(t))
                        .FirstOrDefault() != null) {
                    var instance = (ApplicationSettingsBase) type.GetProperty("Default", BindingFlags.Public | BindingFlags.Static)?.GetGetMethod().Invoke(null, null);
                    yield return instance;
                }
            }
        }

        /// <summary>
        /// Takes only the public instance properties declared on the runtime settings class itself,
        /// so members inherited from ApplicationSettingsBase are excluded.
        /// </summary>
        private static PropertyInfo[] GetCustomProperties(this ApplicationSettingsBase instance) {
            return instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public static void OnResetInstanceToDefault() {
            ResetInstanceToDefault?.Invoke();
        }

        /// <summary>
        /// Runs only while the flag on the main Settings.Default is set: each discovered instance
        /// pulls its stored values from the previous version through Upgrade and is saved, then the
        /// flag is cleared in memory.
        /// </summary>
        public static void UpgradeSettings() {
            if (!Properties.Settings.Default.IsUpgradeRequired)
                return;
            foreach (var settingsInstance in GetAllSettingsInstances()) {
                settingsInstance.Upgrade();
                settingsInstance.Save();
            }

            Properties.Settings.Default.IsUpgradeRequired = false;
        }

        /// <summary>
        /// Builds a snapshot of all settings keyed by each instance's ToString text. Each value is
        /// a name-sorted dictionary of that class's declared properties, and the user's domain name
        /// and the workgroup name are added at the end. Names in removeProperty are left out, names
        /// in hidePropertyNames are stored as their ToString text, ServicesCollection is stored as
        /// cloned accounts, and everything else is stored as its live value.
        /// </summary>
        public static Dictionary<string, object> GetSettingsDictionary() {
            var sharestateDictionary = new Dictionary<string, object>();
            var settingsInstances = GetAllSettingsInstances();
            // Each pair is (settings class short name, property name); matching values are stored
            // as strings instead of objects.
            var hidePropertyNames = new List<KeyValuePair<string, string>> {
                new KeyValuePair<string, string>("Settings", "Record_SettingsToolPanelState"),
                new KeyValuePair<string, string>("Settings", "ActionOnScreenshot"),
                new KeyValuePair<string, string>("Settings", "ActionOnSecondLaunch"),
                new KeyValuePair<string, string>("Settings", "FileFormatExtension"),
                new KeyValuePair<string, string>("Settings", "ActionAfterUpload"),
                new KeyValuePair<string, string>("Settings", "Language"),
                new KeyValuePair<string, string>("Settings", "ActionOnDropzone"),
                new KeyValuePair<string, string>("Settings", "Editor_LineStyle"),
                new KeyValuePair<string, string>("Settings", "Hotkey_ShowHideDropZone"),
                new KeyValuePair<string, string>("Settings", "Hotkey_OpenFromClipboard"),
                new KeyValuePair<string, string>("Settings", "Hotkey_CropFullscreen"),
                new KeyValuePair<string, string>("Settings", "Hotkey_CropFullscreen10sec"),
                new KeyValuePair<string, string>("Settings", "Hotkey_CropArea"),
                new KeyValuePair<string, string>("Settings", "Hotkey_CropFrozenArea"),
                new KeyValuePair<string, string>("Settings", "Hotkey_CropAreaAndUpload"),
                new KeyValuePair<string, string>("Settings", "Hotkey_OpenEditor"),
                new KeyValuePair<string, string>("Settings", "SnippingToolMode"),
                new KeyValuePair<string, string>("Settings", "Hotkey_CropLastArea"),
                new KeyValuePair<string, string>("Settings", "Record_SettingsQuality"),
                new KeyValuePair<string, string>("Settings", "Record_SettingsDashPos"), 
                new KeyValuePair<string, string>("Settings", "Record_SettingsFPS"), 
            };

            // Pairs in this list are dropped from the snapshot entirely.
            var removeProperty = new List<KeyValuePair<string, string>>() {
                new KeyValuePair<string, string>("Settings", "LastUploadItemsCollection"),
                new KeyValuePair<string, string>("Settings", "LastUploadItems"),
                new KeyValuePair<string, string>("Settings", "Okta_AccessToken"),
                new KeyValuePair<string, string>("Settings", "Okta_RefreshToken"),
                new KeyValuePair<string, string>("Garsatra", "Token"),
            };


            foreach (var instance in settingsInstances) {
                var instanceDictionary = new SortedDictionary<string, object>();
                var properties = GetCustomProperties(instance);
                // Classes that declare no properties of their own get no entry.
                if (properties.Length == 0) {
                    continue;
                }

                foreach (var property in properties) {
                    try {
                        // The value is read before the removal check, so the getter runs even for
                        // dropped properties; a getter that throws is caught below and the
                        // property is skipped.
                        var value = ObjectExtension.GetPropertyValue(instance, property.Name);

                        if (removeProperty.Any(kvp => kvp.Key == instance.GetType().Name && kvp.Value == property.Name)) {
                            continue;
                        }

                        if (hidePropertyNames.Any(kvp => kvp.Key == instance.GetType().Name && kvp.Value == property.Name)) {
                            // A null value throws on ToString, and the catch then leaves the
                            // property out.
                            instanceDictionary.Add(property.Name, value.ToString());
                        } else {
                            if (property.Name == "ServicesCollection") {
                                // Private data is cleared on copies of the accounts, so the live
                                // collection keeps its logins and passwords.
                                var summaryValue = ((ObservableCollection<Infrastructure.Storages.ServiceStorage>) value).Select(service => (Infrastructure.Storages.ServiceStorage) service.Clone()).ToList();
                                foreach (var item in summaryValue) {
                                    item.ClearPrivateData();
                                }
                                instanceDictionary.Add(property.Name, summaryValue);
                            } else {
                                instanceDictionary.Add(property.Name, value);
                            }
                        }
                    } catch {
                    }
                }

                // Add throws if two instances share the same ToString text.
                sharestateDictionary.Add(instance.ToString(), instanceDictionary);
            }
            sharestateDictionary.Add("User_domain_plaza", Environment.UserDomainName);
            var workgroup = HardwareInfoHelper.GetWorkGroupName();
            sharestateDictionary.Add("Work_group_identity", workgroup);

            return sharestateDictionary;
        }
    }
}
