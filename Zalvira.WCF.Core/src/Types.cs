using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Core
{
    /// <summary>
    /// Type discovery for the data contract known-type lists.
    /// </summary>
    public static class Types
    {
        /// <summary>
        /// Closed, non-abstract types in assembly that derive from T (T itself excluded).
        /// </summary>
        public static IEnumerable<Type> GetDerivedTypes<T>(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }
            return types.Where(t => t != typeof(T) && typeof(T).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).ToList();
        }

        /// <summary>
        /// Derived types of T in every assembly loaded into the current domain that a data contract
        /// serializer can build: marked [DataContract] or with a public parameterless constructor.
        /// </summary>
        public static IEnumerable<Type> GetDerivedTypes<T>()
        {
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => GetDerivedTypes<T>(a))
                .Where(t => t.IsDefined(typeof(DataContractAttribute), false) || t.GetConstructor(Type.EmptyTypes) != null).ToList();
        }
    }
}
