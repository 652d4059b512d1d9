using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A brand an authentication provider can authenticate.
    /// </summary>
    public class AuthenticateBrand : Poco
    {
        public AuthenticateBrand() : base(true) { }
    }
}
