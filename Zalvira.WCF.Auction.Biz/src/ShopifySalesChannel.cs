using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A sales channel of the account's Shopify store.
    /// </summary>
    public class ShopifySalesChannel : Poco
    {
        public ShopifySalesChannel() : base(true) { }
    }
}
