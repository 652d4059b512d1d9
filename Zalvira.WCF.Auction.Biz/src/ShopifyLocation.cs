using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A location of the account's Shopify store.
    /// </summary>
    public class ShopifyLocation : Poco
    {
        public ShopifyLocation() : base(true) { }
    }
}
