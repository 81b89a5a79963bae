/*
 * Reflection helpers over ApplicationSettingsBase classes. They take every type that
 * AssemblyHelper reports as derived from ApplicationSettingsBase, run its type initializer and
 * read its static Default instance. That list is then used to upgrade, save or flatten all
 * settings into a dictionary. Per-instance helpers copy values between two instances of one
 * settings type and reset declared properties to their declared defaults, converting each stored
 * default according to its serialization mode. InitApplicationSettings prepares the static
 * instances and upgraded values that the other helpers read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Reflection;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra;
using Garsatra.Properties;

namespace Garsatra.Extensions
{
    public static class ApplicationSettingsBaseExtension
    {
        public delegate ApplicationSettingsBase GetInstanceDelegate();
        public static GetInstanceDelegate GetInstance;
        /// <summary>
        /// Raised only by OnResetInstanceToDefault; ResetToDefault does not raise it itself.
        /// </summary>
        public static event Action ResetInstanceToDefault;

        public static void CopyInstancePropertyValues(this ApplicationSettingsBase instance, ApplicationSettingsBase copiedInstance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            if (copiedInstance == null)
            {
                throw new ArgumentNullException("copiedInstance");
            }

            // The exact runtime types must match, not just a shared base, so that both
            // PropertyValues collections hold the same setting names.
            if (instance.GetType() != copiedInstance.GetType())
            {
                throw new ArgumentException("Different type of application's settings", "copiedInstance");
            }

            // Only the entries present in the source's PropertyValues collection are copied, each
            // into the same-named entry of the target.
            foreach (SettingsPropertyValue settingsPropertyValue in instance.PropertyValues)
            {
                SettingsPropertyValue copiedSettingsPropertyValue = copiedInstance.PropertyValues[settingsPropertyValue.Name];
                ObjectExtension.GetPropertyValue(instance, settingsPropertyValue.Name);
                copiedSettingsPropertyValue.PropertyValue = settingsPropertyValue.PropertyValue;
            }
        }

        /// <summary>
        /// Assigns the setting's DefaultValue object as it is, without the conversion that the
        /// generic overload and ResetToDefault perform.
        /// </summary>
        public static void ResetPropertyToDefaultValue(this ApplicationSettingsBase instance, PropertyInfo propertyInfo)
        {
            SettingsPropertyValue settingsPropertyValue = instance.PropertyValues[propertyInfo.Name];
            object defaultValue = settingsPropertyValue.Property.DefaultValue;
            settingsPropertyValue.PropertyValue = defaultValue;
        }

        public static void ResetPropertyToDefaultValue<T>(this ApplicationSettingsBase instance, string propertyName)
        {
            SettingsPropertyValue settingsPropertyValue = instance.PropertyValues[propertyName];
            // The default is treated as XML text and deserialized into T, so it must be non-null
            // and valid XML for T.
            var obj = SerializationHelper.XmlToObject<T>(settingsPropertyValue.Property.DefaultValue.ToString());
            settingsPropertyValue.PropertyValue = obj;
        }

        public static void ResetToDefault(this ApplicationSettingsBase instance, Action initAction = null, HashSet<string> exclusion = null)
        {
            // Only properties declared on the concrete settings class are candidates. Names in
            // exclusion are skipped, and a null exclusion resets all of them.
            var customProperties = instance.GetCustomProperties().ToList();
            if (exclusion != null)
            {
                customProperties = customProperties.Where(r => !exclusion.Contains(r.Name)).ToList();
            }

            foreach (PropertyInfo propertyInfo in customProperties)
            {
                // A property without a public setter would make SetPropertyValue fail, so it is
                // skipped.
                if (!propertyInfo.CanWrite || propertyInfo.GetSetMethod() == null)
                {
                    continue;
                }

                var settingsProperty = instance.Properties[propertyInfo.Name];
                var defaultValue = settingsProperty.DefaultValue;
                // A missing default sets the property to null rather than keeping its current
                // value.
                if (defaultValue == null)
                {
                    ObjectExtension.SetPropertyValue(instance, propertyInfo.Name, null);
                    continue;
                }

                var propertyType = settingsProperty.PropertyType;
                // Enum defaults are parsed from their text, so a default of "Center" becomes that
                // member of propertyType.
                if (propertyType.IsEnum)
                {
                    object enumValue = Enum.Parse(propertyType, defaultValue.ToString());
                    ObjectExtension.SetPropertyValue(instance, propertyInfo.Name, enumValue);
                    continue;
                }

                // The serialization mode resolved for this setting (attribute, type converter
                // support or XML fallback) selects the branch.
                var serializeAs = settingsProperty.SerializeAs;

                // Each conversion failure is logged, including the NotSupportedException for
                // Binary and ProviderSpecific. The loop then moves to the next property and leaves
                // this one unchanged.
                try
                {
                    switch (serializeAs)
                    {
                        case SettingsSerializeAs.Xml:
                            {
                                // XmlToObject<T> is closed over the runtime property type, so one
                                // code path handles any XML-serialized class, such as
                                // CropProperties.
                                var resultDefault =
                                    typeof(SerializationHelper)
                                        .GetMethod("XmlToObject", new[] { typeof(string) })
                                        .MakeGenericMethod(propertyType)
                                        .Invoke(instance, new object[] { defaultValue.ToString() });
                                ObjectExtension.SetPropertyValue(instance, propertyInfo.Name, resultDefault);
                            }
                            break;
                        case SettingsSerializeAs.Binary:
                        case SettingsSerializeAs.ProviderSpecific:
                            throw new NotSupportedException();
                        default:
                            {
                                // Remaining modes, such as String, convert the default through the
                                // type's TypeConverter; for example, the text "10" becomes 10 for
                                // an int property.
                                object result = TypeDescriptor.GetConverter(propertyType).ConvertFrom(defaultValue);
                                ObjectExtension.SetPropertyValue(instance, propertyInfo.Name, result);
                                break;
                            }
                    }
                }
                catch (Exception e)
                {
                    LogManager.WriteExceptionToLog("ResetInstanceToDefault", e, "");
                }
            }

            // initAction runs after every property has been reset, so it sees the restored
            // defaults.
            if (initAction != null)
            {
                initAction();
            }
        }

        public static void SaveAllSettingsInstances()
        {
            // Saves in enumeration order; GetAllSettingsInstances decides which classes are
            // included.
            foreach (ApplicationSettingsBase instance in GetAllSettingsInstances())
            {
                instance.Save();
            }
        }

        public static IEnumerable<ApplicationSettingsBase> GetAllSettingsInstances()
        {
            IEnumerable<Type> settingsTypes = Garsatra.Helpers.AssemblyHelper.GetAllDerivedTypes<ApplicationSettingsBase>();
            // Enumeration is lazy: types are resolved and Default getters invoked only as the
            // caller iterates.
            foreach (Type settingClassName in settingsTypes)
            {
                // Filter non-internal settings
                if (settingClassName.Assembly.DefinedTypes.Where(t => t.Name == "Settings" && typeof(ApplicationSettingsBase).IsAssignableFrom(t)).FirstOrDefault() != null)
                {
                    // Get a static, singleton instance of the settings class 
                    ApplicationSettingsBase settings = (ApplicationSettingsBase)settingClassName.GetProperty("Default", BindingFlags.Static | BindingFlags.Public)?.GetGetMethod().Invoke(null, null);
                    // A type is kept when its own assembly defines a class named Settings that
                    // derives from ApplicationSettingsBase. A kept type without a public static
                    // Default property yields null.
                    yield return settings;
                }
            }
        }

        public static PropertyInfo[] GetCustomProperties(this ApplicationSettingsBase instance)
        {
            // DeclaredOnly limits the result to properties written on the concrete class and
            // excludes those inherited from ApplicationSettingsBase.
            return instance.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
        }

        public static void OnResetInstanceToDefault()
        {
            // Copying the event to a local avoids a race in which the last subscriber detaches
            // between the null check and the call.
            var handler = ResetInstanceToDefault;
            if (handler != null) handler();
        }

        public static void InitApplicationSettings()
        {
            // Type initializers run first, so the static Default instances exist before
            // UpgradeSettings reads them.
            ManualInitStaticTypes();
            UpgradeSettings();
        }

        private static void ManualInitStaticTypes()
        {
            IEnumerable<Type> settingsTypes = Garsatra.Helpers.AssemblyHelper.GetAllDerivedTypes<ApplicationSettingsBase>();
            foreach (Type type in settingsTypes)
            {
                // RunClassConstructor runs each type initializer at most once, so repeating this
                // call has no further effect.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
        }

        private static void UpgradeSettings()
        {
            // The flag comes from the main Settings class, but it gates the upgrade of every
            // settings class.
            if (Garsatra.Properties.Settings.Default.IsUpgradeRequired)
            {
                foreach (ApplicationSettingsBase instance in GetAllSettingsInstances())
                {
                    // Upgrade pulls values saved by a previous application version into the
                    // current instance, and Save then persists them.
                    instance.Upgrade();
                    instance.Save();
                }

                // Cleared only after every instance has been upgraded and saved.
                Garsatra.Properties.Settings.Default.IsUpgradeRequired = false;
            }
        }

        public static Dictionary<string, object> GetSettingsDictionary()
        {
            var result = new Dictionary<string, object>();
            IEnumerable<ApplicationSettingsBase> instances = GetAllSettingsInstances();

            // Settings listed here, keyed by settings class name and property name, are stored as
            // their ToString() text rather than as the object.
            var stringKeyList = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("Settings", "Hotkey_MFG"),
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
                    new KeyValuePair<string, string>("Settings", "Hotkey_CropLastArea")
                };

            // Settings listed here are left out of the result entirely.
            var hashedKeyList = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("Settings", "LastUploadItems"),
                    new KeyValuePair<string, string>("AmazonS3", "AccessKeyId"),
                    new KeyValuePair<string, string>("AmazonS3", "SecretAccessKey"),
                    new KeyValuePair<string, string>("Garsatra", "Token"),
                    new KeyValuePair<string, string>("S3Compatible", "AccessKeyId"),
                    new KeyValuePair<string, string>("S3Compatible", "SecretAccessKey"),
                    new KeyValuePair<string, string>("FTP", "UserName"),
                    new KeyValuePair<string, string>("FTP", "Password"),
                    new KeyValuePair<string, string>("FTPS", "UserName"),
                    new KeyValuePair<string, string>("FTPS", "Password"),
                    new KeyValuePair<string, string>("SFTP", "UserName"),
                    new KeyValuePair<string, string>("SFTP", "Password"),
                    new KeyValuePair<string, string>("SFTP", "RSAKeyPath"),
                    new KeyValuePair<string, string>("WebDAV", "UserName"),
                    new KeyValuePair<string, string>("WebDAV", "Password")
                };

            foreach (ApplicationSettingsBase instance in instances)
            {
                var section = new Dictionary<string, object>();
                PropertyInfo[] properties = instance.GetCustomProperties();

                // Classes that declare no properties of their own produce no section.
                if (properties.Length == 0)
                {
                    continue;
                }

                foreach (PropertyInfo property in properties)
                {
                    // Any exception while reading or adding a property, such as a null value for
                    // an entry in the ToString() list, silently drops that property only.
                    try
                    {
                        object value = ObjectExtension.GetPropertyValue(instance, property.Name);
                        // Matching uses the runtime class name, so "Settings" entries apply to any
                        // settings class named Settings, whatever its namespace.
                        if (hashedKeyList.Any(kvp => kvp.Key == instance.GetType().Name && kvp.Value == property.Name))
                        {
                            continue;
                        }

                        if (stringKeyList.Any(kvp => kvp.Key == instance.GetType().Name && kvp.Value == property.Name))
                        {
                            section.Add(property.Name, value.ToString());
                            continue;
                        }

                        section.Add(property.Name, value);
                    }
                    catch
                    {
                    }
                }

                // The outer key is the instance's ToString() text, and the value is the inner
                // name-to-value section.
                result.Add(instance.ToString(), section);
            }

            return result;
        }
    }
}
