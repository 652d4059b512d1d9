/*
 * Returns what Types.GetDerivedTypes finds for Poco in this assembly; the provider argument is not
 * used.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction
{
    internal static class KnownTypesProvider
    {
        public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider)
        {
            return Types.GetDerivedTypes<Poco>(Assembly.GetExecutingAssembly());
        }
    }
}
