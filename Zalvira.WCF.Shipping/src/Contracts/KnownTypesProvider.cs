/*
 * Supplies WCF's known types in the shape its ServiceKnownType method convention expects, by
 * handing this assembly and Core.Poco to Core.Types.GetDerivedTypes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;

namespace Zalvira.WCF.Contracts
{
    internal static class KnownTypesProvider
    {
        public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider)
        {
            // The provider argument is unused, so the result depends only on the executing
            // assembly.
            return Core.Types.GetDerivedTypes<Core.Poco>(Assembly.GetExecutingAssembly());
        }
    }
}
