/*
 * Finds DotMemoryUnitAttribute settings for a test method by checking the method, then its
 * reflected type, then that type's assembly. It returns the first value that a caller's predicate
 * accepts. Attribute lookups are stored per assembly, type and method in one static dictionary, so
 * each member is inspected once. An invalid attribute throws DotMemoryUnitException instead of
 * being cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.dotMemoryUnit.Client;
using JetBrains.dotMemoryUnit.Properties;

namespace JetBrains.dotMemoryUnit.Util
{
    internal static class AttributeHelper
    {
        public static IEnumerable<T> GetCustomAttributes<T>(this ICustomAttributeProvider attributeProvider)
        {
            // Matches attributes by full type name rather than by type identity, so an attribute
            // with the same name from another loaded assembly is also found. Each match is
            // converted with ClientSerializer.Cast.
            return attributeProvider.GetCustomAttributes(true).Where(attribute => attribute.GetType().FullName == typeof(T).FullName).Select(ClientSerializer.Cast<T>);
        }


        /// <summary>
        /// Keys are Assembly, Type and MethodBase objects. A null value records that the member has
        /// no attribute, so it is not looked up again.
        /// </summary>
        private static readonly Dictionary<object, DotMemoryUnitAttribute> DotMemoryUnitAttributesCache = new Dictionary<object, DotMemoryUnitAttribute>();

        /// <summary>
        /// Returns value of the <paramref name="getValue"/> lambda on the first <see cref="DotMemoryUnitAttribute"/> that return value not equal to NULL (generic default) 
        /// </summary>
        /// <param name="method">Ancestor that might have <see cref="DotMemoryUnitAttribute" /> set</param>
        /// <param name="getValue">Lambda that returns value of the attribute. NULL parameter means that there is no attribute.</param>
        /// <param name="predicate">Lambda predicate to test that value is correct for our needs</param>
        public static TR GetValue<TR>(MethodBase method, Func<DotMemoryUnitAttribute, TR> getValue, Predicate<TR> predicate)
        {
            return GetValue(GetAttributesChain(method), getValue, predicate);
        }

        public static TR GetValue<TR>(IEnumerable<DotMemoryUnitAttribute> attributes, Func<DotMemoryUnitAttribute, TR> getValue, Predicate<TR> predicate)
        {
            foreach (var frameWorkAttribute in attributes)
            {
                // Null entries mean that level has no attribute and are skipped.
                if (frameWorkAttribute == null)
                    continue;

                TR value = getValue(frameWorkAttribute);
                if (predicate(value))
                    return value;
            }
            
            // When no level gives a value the predicate accepts, the result is default(TR), for
            // example null or 0.
            return default(TR);
        }
        
        private static DotMemoryUnitAttribute[] GetAttributesChain(MethodBase method)
        {
            // ReflectedType can be null for a method that is not declared on a type; in that case
            // only the method's own attribute is checked.
            Type type = method.ReflectedType;
            DotMemoryUnitAttribute assemblyAttribute = null;
            DotMemoryUnitAttribute typeAttribute = null;
            DotMemoryUnitAttribute methodAttribute;
            
            if (type != null)
            {
                Assembly assembly = type.Assembly;
                if (!DotMemoryUnitAttributesCache.TryGetValue(assembly, out assemblyAttribute))
                {
                    assemblyAttribute = assembly.GetCustomAttributes<DotMemoryUnitAttribute>().FirstOrDefault();
                    // The throw happens before Add, so an invalid attribute is never cached and
                    // every later call for that member throws again.
                    if ((assemblyAttribute != null) && (!assemblyAttribute.Valid))
                        throw new DotMemoryUnitException(String.Format(Resources.DotMemoryUnitAttribute_Invalid_Template, assembly));
                    DotMemoryUnitAttributesCache.Add(assembly, assemblyAttribute);
                }

                if (!DotMemoryUnitAttributesCache.TryGetValue(type, out typeAttribute))
                {
                    typeAttribute = type.GetCustomAttributes<DotMemoryUnitAttribute>().FirstOrDefault();
                    if ((typeAttribute != null) && (!typeAttribute.Valid))
                        throw new DotMemoryUnitException(String.Format(Resources.DotMemoryUnitAttribute_Invalid_Template, type));
                    DotMemoryUnitAttributesCache.Add(type, typeAttribute);
                }
            }
            
            if (!DotMemoryUnitAttributesCache.TryGetValue(method, out methodAttribute))
            {
                methodAttribute = method.GetCustomAttributes<DotMemoryUnitAttribute>().FirstOrDefault();
                if ((methodAttribute != null) && (!methodAttribute.Valid))
                    throw new DotMemoryUnitException(String.Format(Resources.DotMemoryUnitAttribute_Invalid_Template, method));
                DotMemoryUnitAttributesCache.Add(method, methodAttribute);
            }

            // The order method, type, assembly lets GetValue return the most specific setting
            // first.
            return new[] { methodAttribute, typeAttribute, assemblyAttribute };
        }
    }
}
