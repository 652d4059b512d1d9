/*
 * Describes a listing-profile effect that assigns a shipping policy ID to a listing and
 * round-trips through a one-element string list. The int constructor sets the ID that Execute
 * copies onto the listing; ToArgs writes that ID as text and FromArgs parses element 0 back
 * through the same constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetShippingPolicyEffect : ListingProfileActionEffect
    {

        private ListingBusinessPolicy _ShippingPolicy;
        private int _ShippingPolicyID;

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get
            {
                return ListingProfileActionEffectType.SetShippingPolicy;
            }
        }

        [DataMember]
        public override decimal ExecutionOrder
        {
            get
            {
                // Matches the return-policy effect's order and sits below the 2.0 of the SGW
                // charge effects.
                return 1.0m;
            }
        }

        [DataMember]
        public ListingBusinessPolicy ShippingPolicy
        {
            get
            {
                return _ShippingPolicy;
            }
            set
            {
                SetProperty(ref _ShippingPolicy, value);
            }
        }

        [DataMember]
        public int ShippingPolicyID
        {
            get
            {
                return _ShippingPolicyID;
            }
            set
            {
                // SetProperty is the base class's change-notifying setter.
                SetProperty(ref _ShippingPolicyID, value);
            }
        }

        public SetShippingPolicyEffect() { }

        public SetShippingPolicyEffect(ListingBusinessPolicy shippingPolicy)
        {
            this.ShippingPolicy = shippingPolicy;
        }

        public SetShippingPolicyEffect(int shippingPolicyID)
        {
            this.ShippingPolicyID = shippingPolicyID;
        }

        public override Listing Execute(Listing listing)
        {
            // Only the ID is copied; the listing passed in is modified and returned.
            listing.ShippingPolicyID = ShippingPolicyID;
            return listing;
        }

        public static SetShippingPolicyEffect FromArgs(IList<string> args)
        {
            // Throws if args is empty or element 0 is not an integer; later elements are ignored.
            return new SetShippingPolicyEffect(int.Parse(args[0]));
        }

        public override List<string> ToArgs()
        {
            return new List<string>()
            {
                this.ShippingPolicyID.ToString()
            };
        }
    }
}
