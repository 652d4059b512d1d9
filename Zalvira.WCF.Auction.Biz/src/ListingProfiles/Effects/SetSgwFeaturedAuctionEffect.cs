/*
 * Defines a listing-profile effect carrying an is-featured-auction flag that is held in a backing
 * field and updated through SetProperty. ToArgs stores the flag as a single string, and FromArgs
 * rebuilds the effect by parsing that string through the bool constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetSgwFeaturedAuctionEffect : ListingProfileActionEffect
    {

        private bool _IsFeaturedAuction;

        public SetSgwFeaturedAuctionEffect() { }
        /// <summary>
        /// Assigns through the property rather than the field, so the SetProperty path runs during
        /// construction as well.
        /// </summary>
        public SetSgwFeaturedAuctionEffect(bool isFeaturedAuction) { this.IsFeaturedAuction = isFeaturedAuction; }


        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get
            {
                return ListingProfileActionEffectType.SetSgwFeaturedAuction;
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
        public bool IsFeaturedAuction
        {
            get
            {
                return _IsFeaturedAuction;
            }
            set
            {
                SetProperty(ref _IsFeaturedAuction, value);
            }
        }

        public override Listing Execute(Listing listing)
        {
            return listing;
        }

        public override List<string> ToArgs()
        {
            // A single element, "True" or "False", which is the form FromArgs expects back.
            return new List<string>()
            {
                this.IsFeaturedAuction.ToString()
            };
        }

        public static SetSgwFeaturedAuctionEffect FromArgs(IList<string> args)
        {
            // Throws when args is empty or element 0 is not a Boolean string.
            return new SetSgwFeaturedAuctionEffect(bool.Parse(args[0]));
        }
    }
}
