using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


using System.ServiceModel;

using Zalvira.WCF.Core;
using Zalvira.WCF.Warehouse;

using MivoTec.Common.Enumerators;

namespace Zalvira.WCF.Contracts
{
    /// <summary>
    /// Standard workflow process to handle  Auctioning
    /// </summary>
    static class AuctionProcess
    {
        /// <summary>
        /// Returns all .NET types in this assembly derived from ResponseMessage for serialization purposes
        /// </summary>
        /// <param name="provider">Extended reflection information about the type</param>
        /// <returns>List of .NET type instances</returns>
        public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider)
        {
            // Assembly.GetExecutingAssembly() is the assembly holding this class, so a
            // ResponseMessage subtype declared in any other assembly is not returned. The provider
            // argument is ignored, so every contract gets the same list.
            return Types.GetDerivedTypes<ResponseMessage> (Assembly.GetExecutingAssembly());
        }

    }
}
