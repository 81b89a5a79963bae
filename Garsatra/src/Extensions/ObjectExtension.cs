/*
 * Reflection utilities that read, write and copy public properties by name. Lookups use each
 * object's runtime type, so a subtype's properties are reachable through a reference of the base
 * type. ClonePropertyValue builds on the getter and setter helpers, and CopyInstancePropertyValues
 * repeats it over a chosen or a full set of names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Garsatra.Extensions
{
    public class ObjectExtension
    {
        public static object GetPropertyValue(object source, string propertyName)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            // A property the type lacks yields null, which callers cannot tell apart from a
            // property whose value is null.
            PropertyInfo sourcePropertyInfo = source.GetType().GetProperty(propertyName);
            if (sourcePropertyInfo != null)
            {
                return sourcePropertyInfo.GetValue(source, null);
            }

            return null;
        }

        public static void SetPropertyValue(object source, string propertyName, object value)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            PropertyInfo sourcePropertyInfo = source.GetType().GetProperty(propertyName);
            // Unlike in the getter, a missing property is an error here.
            if (sourcePropertyInfo == null)
            {
                throw new ArgumentNullException("property");
            }

            sourcePropertyInfo.SetValue(source, value);
        }

        public static void ClonePropertyValue<T>(T sender, T receiver, string propertyName) where T : class
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }

            if (receiver == null)
            {
                throw new ArgumentNullException("receiver");
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            // The property must exist on the sender's type. The receiver is checked later by
            // SetPropertyValue, which throws if the receiver lacks the name.
            PropertyInfo sourcePropertyInfo = sender.GetType().GetProperty(propertyName);
            if (sourcePropertyInfo == null)
            {
                throw new ArgumentException("property");
            }

            // Properties without a public setter are skipped silently rather than failing.
            if (!sourcePropertyInfo.CanWrite || sourcePropertyInfo.GetSetMethod() == null)
            {
                return;
            }

            // Values are assigned by reference, so properties of reference type end up shared
            // between the two objects.
            object senderValue = GetPropertyValue(sender, propertyName);
            SetPropertyValue(receiver, propertyName, senderValue);
        }

        public static void CopyInstancePropertyValues<T>(T copyFrom, T copyTo, HashSet<string> propertyList = null) where T : class
        {
            if (copyFrom == null)
            {
                throw new ArgumentNullException("copyFrom");
            }

            if (copyTo == null)
            {
                throw new ArgumentNullException("copyTo");
            }

            // With an explicit list, only those names are copied, and each must exist on copyFrom.
            // Otherwise every public instance property declared directly on copyFrom's runtime
            // type is copied, and inherited ones are excluded.
            if (propertyList != null)
            {
                foreach (string property in propertyList)
                {
                    ClonePropertyValue(copyFrom, copyTo, property);
                }
            }
            else
            {
                var properies = copyFrom.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Select(r => r.Name);
                foreach (string p in properies)
                {
                    ClonePropertyValue(copyFrom, copyTo, p);
                }
            }
        }
    }
}
