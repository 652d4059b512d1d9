/*
 * Two provider values, 0 and 1; an unset field defaults to the first.
 */
using System.ServiceModel;

namespace Zalvira.WCF.Auction.Biz
{
    public enum AuthenticateProviderType
    {
        AuthenticateFirst = 0,
        Entrupy = 1
    }
}
