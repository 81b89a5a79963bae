/*
 * Reads one value from the first TAttribute on a type, inherited attributes included, and returns
 * default(TValue), e.g. null or 0, when none is found.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Garsatra.Infrastructure.Extensions
{
    public static class AttributeExtension
    {
        public static TValue GetAttributeValue<TAttribute, TValue>(this Type type, Func<TAttribute, TValue> valueSelector) where TAttribute : Attribute
        {
            var att = type.GetCustomAttributes(typeof(TAttribute), true).FirstOrDefault() as TAttribute;
            if (att != null)
            {
                return valueSelector(att);
            }
            return default(TValue);
        }
    }
}
