/*
 * Defines a listing-profile effect that sets whether a listing is shown as an auction gallery
 * item, with ToArgs and FromArgs turning the flag into a one-element string list and back. Execute
 * copies IsAuctionGallery onto the listing and returns the same instance.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetSgwAuctionGalleryEffect : ListingProfileActionEffect
    {
        public SetSgwAuctionGalleryEffect() { }
        public SetSgwAuctionGalleryEffect(bool isAuctionGallery) { this.IsAuctionGallery = isAuctionGallery; }

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get
            {
                return ListingProfileActionEffectType.SetSgwAuctionGallery;
            }
        }

        [DataMember]
        public override decimal ExecutionOrder
        {
            get
            {
                return decimal.One;
            }
        }

        [DataMember]
        public bool IsAuctionGallery { get; set; }

        public override Listing Execute(Listing listing)
        {
            listing.SgwIsAuctionGallery = this.IsAuctionGallery;
            return listing;
        }

        public override List<string> ToArgs()
        {
            return new List<string>()
            {
                this.IsAuctionGallery.ToString()
            };
        }

        public static SetSgwAuctionGalleryEffect FromArgs(IList<string> args)
        {
            // bool.Parse accepts the "True" or "False" text that ToArgs produces, ignoring case;
            // any other text, or an empty list, throws.
            return new SetSgwAuctionGalleryEffect(bool.Parse(args[0]));
        }
    }
}
