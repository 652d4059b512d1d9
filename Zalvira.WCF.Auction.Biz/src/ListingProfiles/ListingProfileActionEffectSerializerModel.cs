/*
 * Pairs a Type string with one property for each effect class, so that an effect can be carried as
 * a single serializable object. The class has no logic that ties the Type value to the property
 * that is filled in.
 */
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;
using System;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    [Serializable()]
    public class ListingProfileActionEffectSerializerModel
    {
        public String Type { get; set; }
        public AddPriceEffect AddPriceEffect { get; set; }
        public SetRangeBasedPriceEffect SetRangeBasedPriceEffect { get; set; }
        public SetCeilingEffect SetCeilingEffect { get; set; }
        public SetDurationEffect SetDurationEffect { get; set; }
        public SetFloorEffect SetFloorEffect { get; set; }
        public SetBuyItNowEffect SetBuyItNowEffect { get; set; }
        public SetSGWShippingEffect SetSGWShippingEffect { get; set; }
        public SetSGWHandlingEffect SetSGWHandlingEffect { get; set; }
        public SetPriceEffect SetPriceEffect { get; set; }
        public SetEbayDisplayBoldTitleEffect2 SetEbayDisplayBoldTitleEffect2 { get; set; }
        public SetEbayDisplayLargePhotoEffect SetEbayDisplayLargePhotoEffect { get; set; }
        /// <summary>
        /// The property name uses SGW while the class name uses Sgw; a serializer that goes by
        /// member names sees the property name.
        /// </summary>
        public SetSgwAuctionGalleryEffect SetSGWAuctionGalleryEffect { get; set; }
        public SetSgwFeaturedAuctionEffect SetSGWFeaturedAuctionEffect { get; set; }
        public SetShippingPolicyEffect SetShippingPolicyEffect { get; set; }
        public SetPaymentPolicyEffect SetPaymentPolicyEffect { get; set; }
        public SetReturnPolicyEffect SetReturnPolicyEffect { get; set; }
    }
}
