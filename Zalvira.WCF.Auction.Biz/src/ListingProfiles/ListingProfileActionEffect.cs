/*
 * Abstract base for the effects a listing profile action applies to a listing: each subclass
 * reports its effect type and an execution order, and changes a listing in Execute. The KnownType
 * and XmlInclude lists name the same sixteen subclasses, so DataContractSerializer and
 * XmlSerializer can write and read them through this base type. A subclass missing from a list is
 * not recognised by that serializer when it appears as this base type.
 */
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;
using Zalvira.WCF.Core;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    [DataContract]
    [KnownType(typeof(AddPriceEffect))]
    [KnownType(typeof(SetRangeBasedPriceEffect))]
    [KnownType(typeof(SetCeilingEffect))]
    [KnownType(typeof(SetDurationEffect))]
    [KnownType(typeof(SetFloorEffect))]
    [KnownType(typeof(SetBuyItNowEffect))]
    [KnownType(typeof(SetSGWShippingEffect))]
    [KnownType(typeof(SetSGWHandlingEffect))]
    [KnownType(typeof(SetPriceEffect))]
    [KnownType(typeof(SetEbayDisplayBoldTitleEffect2))]
    [KnownType(typeof(SetEbayDisplayLargePhotoEffect))]
    [KnownType(typeof(SetSgwAuctionGalleryEffect))]
    [KnownType(typeof(SetSgwFeaturedAuctionEffect))]
    [KnownType(typeof(SetShippingPolicyEffect))]
    [KnownType(typeof(SetPaymentPolicyEffect))]
    [KnownType(typeof(SetReturnPolicyEffect))]
    [XmlInclude(typeof(AddPriceEffect))]
    [XmlInclude(typeof(SetRangeBasedPriceEffect))]
    [XmlInclude(typeof(SetCeilingEffect))]
    [XmlInclude(typeof(SetDurationEffect))]
    [XmlInclude(typeof(SetFloorEffect))]
    [XmlInclude(typeof(SetBuyItNowEffect))]
    [XmlInclude(typeof(SetSGWShippingEffect))]
    [XmlInclude(typeof(SetSGWHandlingEffect))]
    [XmlInclude(typeof(SetPriceEffect))]
    [XmlInclude(typeof(SetEbayDisplayBoldTitleEffect2))]
    [XmlInclude(typeof(SetEbayDisplayLargePhotoEffect))]
    [XmlInclude(typeof(SetSgwAuctionGalleryEffect))]
    [XmlInclude(typeof(SetSgwFeaturedAuctionEffect))]
    [XmlInclude(typeof(SetShippingPolicyEffect))]
    [XmlInclude(typeof(SetPaymentPolicyEffect))]
    [XmlInclude(typeof(SetReturnPolicyEffect))]
    public abstract class ListingProfileActionEffect : Poco
    {
        #region DI Properties

        public abstract ListingProfileActionEffectType Type { get; }
        // ByExecutionOrder sorts on this value in ascending order. Because it is a decimal, a
        // value such as 1.5 falls between 1 and 2.
        public abstract decimal ExecutionOrder { get; }

        public abstract List<string> ToArgs();

        // Returns the listing to hand to the next effect; ListingProfileAction.Execute keeps the
        // returned object, not the one it passed in.
        public abstract Biz.Listing Execute(Biz.Listing listing);

        #endregion

        #region Properties

        [DataMember]
        public int ListingProfileActionEffectID { get; set; }

        #endregion

        public ListingProfileActionEffect()
            : base(true)
        { }

        public virtual string ToData()
        {
            return null;
        }
    }
}
