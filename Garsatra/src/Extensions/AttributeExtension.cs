/*
 * Reads a value from the first attribute of the given type on a class, inherited ones included.
 * When there is none it returns default(TValue), such as null or 0.
 */
using System;
using System.Linq;

namespace Garsatra.Extensions
{
    public static class AttributeExtension
    {
        public static TValue GetAttributeValue<TAttribute, TValue>(this Type type, Func<TAttribute, TValue> valueSelector) where TAttribute : Attribute
        {
            var att = type.GetCustomAttributes(
                typeof(TAttribute), true
            ).FirstOrDefault() as TAttribute;
            if (att != null)
            {
                return valueSelector(att);
            }

            return default(TValue);
        }
    }
}
