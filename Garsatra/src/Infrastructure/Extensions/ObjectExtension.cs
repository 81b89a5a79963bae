/*
 * Reflection helpers that read, write and copy public properties by name, looking each one up on
 * the object's runtime type. ClonePropertyValue builds on GetPropertyValue and SetPropertyValue,
 * and CopyInstancePropertyValues repeats it over a list of names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;

namespace Garsatra.Infrastructure.Extensions
{
    public class ObjectExtension
    {
        /// <summary>
        /// Returns null both for a missing property and for a property whose value is null.
        /// </summary>
        public static object GetPropertyValue(object source, string propertyName) {
            if (source == null) throw new ArgumentNullException("source");
            if (String.IsNullOrEmpty(propertyName)) throw new ArgumentNullException("propertyName");
            var property = source.GetType().GetProperty(propertyName);
            return property == null ? null : property.GetValue(source, null);
        }

        /// <summary>
        /// Unlike the getter, a missing property throws here, as ArgumentNullException with the
        /// name "property".
        /// </summary>
        public static void SetPropertyValue(object source, string propertyName, object value) {
            if (source == null) throw new ArgumentNullException("source");
            if (String.IsNullOrEmpty(propertyName)) throw new ArgumentNullException("propertyName");
            var property = source.GetType().GetProperty(propertyName);
            if (property == null) throw new ArgumentNullException("property");
            property.SetValue(source, value);
        }

        /// <summary>
        /// Copy property
        /// </summary>
        /// <param name="sender">объект имеющий свойство</param>
        /// <param name="receiver">объект к которому копируем</param>
        /// <param name="propertyName">имя копируемого свойства</param>
        public static void ClonePropertyValue<T>(T sender, T receiver, string propertyName) where T : class {
            // The property is found on sender's runtime type. Read-only properties and properties
            // with a non-public setter are skipped silently, while a property missing on receiver
            // throws in SetPropertyValue.
            if (sender == null) throw new ArgumentNullException("sender");
            if (receiver == null) throw new ArgumentNullException("receiver");
            if (string.IsNullOrEmpty(propertyName)) throw new ArgumentNullException("propertyName");

            var property = sender.GetType().GetProperty(propertyName);
            if (property == null) throw new ArgumentException("property");
            if (!property.CanWrite || property.GetSetMethod() == null) {
                return;
            }
            var value = GetPropertyValue(sender, propertyName);
            SetPropertyValue(receiver, propertyName, value);
        }

        /// <summary>
        /// Without a list, copies every public instance property declared on copyFrom's runtime
        /// class itself, excluding inherited ones; with a list, an unknown name throws
        /// ArgumentException.
        /// </summary>
        public static void CopyInstancePropertyValues<T>(T copyFrom, T copyTo, HashSet<string> propertyList = null)
            where T : class {
            if (copyFrom == null) throw new ArgumentNullException("copyFrom");
            if (copyTo == null) throw new ArgumentNullException("copyTo");

            if (propertyList == null) {
               var propertyNames = copyFrom.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance| BindingFlags.DeclaredOnly).Select(r => r.Name);
                foreach (var propertyName in propertyNames) {
                    ClonePropertyValue(copyFrom, copyTo, propertyName);
                }
            } else {
                foreach (var propertyName in propertyList) {
                    ClonePropertyValue(copyFrom, copyTo, propertyName);
                }
            }
        }
    }
}
