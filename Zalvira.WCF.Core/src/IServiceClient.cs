using MivoTec.Common;
using System.Threading.Tasks;

namespace Zalvira.WCF.Core
{
    /// <summary>
    /// The session side of a service client, as the view models reach it through the client interfaces.
    /// </summary>
    public interface IServiceClient
    {
        Neatoken Neatoken { get; }

        string Username { get; }

        Task<bool> TryAuthenticateAsync();

        bool CheckPermissions(UserPermission permission);

        bool IsMarketplaceInSandbox(MarketplaceTypes marketplaceType);

        bool IsImpersonating();
    }
}
