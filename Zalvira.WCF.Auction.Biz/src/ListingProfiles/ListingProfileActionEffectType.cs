namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    /// <summary>
    /// The first eleven members take implicit values 0 to 10, so inserting one before
    /// SetReturnPolicy renumbers every later one. The listing group starts at 100 and the product
    /// group at 200.
    /// </summary>
    public enum ListingProfileActionEffectType
    {
        // For properties for auction only
        SetDuration, SetFloor, SetCeiling, AddPrice, SetStartTime, SetBuyItNow,
        // For properties for fixed pricing only
        SetPrice,
        // For properties for both formats
        SetRangeBasedPrice,

        SetShippingPolicy,
        SetPaymentPolicy,
        SetReturnPolicy,

        //Listing properties
        EbayDisplayBoldTitle = 100, EbayDisplayLargePhoto = 101,

        //Product properties
        SetSgwAuctionGallery = 200, SetSgwFeaturedAuction = 201, SetSgwShipping = 202, SetSgwHandling = 203
    }
}
