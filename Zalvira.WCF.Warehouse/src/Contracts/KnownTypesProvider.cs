/*
 * Returns to the serializer, as known types, the Poco-derived types that Types.GetDerivedTypes
 * finds in the executing assembly, and ignores provider.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Zalvira.WCF.Warehouse.Biz;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Contracts
{
    internal static class KnownTypesProvider
    {
        public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider)
        {
            return Types.GetDerivedTypes<Poco>(Assembly.GetExecutingAssembly());
        }
    }
}
