/*
 * Declares the WCF service contract for clock offset, token authentication and update calls;
 * ServiceKnownType points the serializer at KnownTypesProvider.GetKnownTypes for extra types.
 */
using Zalvira.WCF.ClientInfo;
using Zalvira.WCF.Core;
using System;
using System.ServiceModel;

namespace Zalvira.WCF.Contracts
{
    [ServiceContract(Name = "IClientContract")]
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypesProvider))]
    public interface IClientContract
    {
        [OperationContract(Name = "GetServerOffset")]
        TimeSpan GetServerOffset(DateTime clientTime);

        /// <summary>
        /// Exposed on the wire as AuthenticateToken, not Authenticate, so clients bind by that
        /// name.
        /// </summary>
        [OperationContract(Name = "AuthenticateToken")]
        Neatoken Authenticate(Neatoken token, params NeatokenOptions[] options);

        [OperationContract(Name = "Update")]
        CoreResult Update(Neatoken token);
    }
}
