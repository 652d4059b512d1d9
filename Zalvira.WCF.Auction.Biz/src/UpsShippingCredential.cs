using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// UPS carrier account settings.
    /// </summary>
    public class UpsShippingCredential : Poco
    {
        public UpsShippingCredential() : base(true) { }
    }
}
