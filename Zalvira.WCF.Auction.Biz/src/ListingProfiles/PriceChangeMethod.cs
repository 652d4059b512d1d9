/*
 * Chooses whether a price change is a percentage or a fixed amount; Flat is an alias of Fixed.
 */
namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    public enum PriceChangeMethod
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Percentage")]
        Percentage, [System.ComponentModel.DataAnnotations.Display(Name = "Fixed")]
        Fixed,
        Flat = Fixed
    }
}
