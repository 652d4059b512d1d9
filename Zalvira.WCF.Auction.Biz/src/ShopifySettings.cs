using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// The account's Shopify integration settings.
    /// </summary>
    public class ShopifySettings : Poco
    {
        public ShopifySettings() : base(true) { }
    }
}
