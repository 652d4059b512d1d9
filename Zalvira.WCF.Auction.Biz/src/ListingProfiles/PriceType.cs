/*
 * Identifies which price a listing-profile effect works on. Each member carries a PropertyName
 * attribute naming a price property and a Display name for screens. Values are explicit, 0 to 4,
 * so reordering the members does not change their numbers.
 */
namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    public enum PriceType
    {
        [PropertyName("StartPrice")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Start Bid")]
        StartPrice = 0,
        
        [PropertyName("BuyItNowPrice")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Buy it Now")]
        BuyItNow = 1,
        
        [PropertyName("ReservePrice")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Reserve")]
        Reserve = 2,

        [PropertyName("CurrentPrice")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Current")]
        Current = 3,

        [PropertyName("StockDiscount")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Stock Discount (SGW)")]
        StockDiscount = 4
    }
}
