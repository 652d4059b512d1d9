/*
 * Describes a listing-profile effect that assigns a return policy ID to a listing and converts
 * itself to and from a list of string arguments. ToArgs writes the ID as the only element, and
 * FromArgs parses element 0 back into an ID through the int constructor. Execute copies
 * ReturnPolicyID onto the listing and returns the same instance it was given.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetReturnPolicyEffect : ListingProfileActionEffect
    {

        private ListingBusinessPolicy _ReturnPolicy;
        private int _ReturnPolicyID;

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get
            {
                return ListingProfileActionEffectType.SetReturnPolicy;
            }
        }

        [DataMember]
        public override decimal ExecutionOrder
        {
            get
            {
                // The shipping-policy and gallery effects here also return 1.0, while the SGW
                // charge effects return 2.0.
                return 1.0m;
            }
        }

        [DataMember]
        public ListingBusinessPolicy ReturnPolicy
        {
            get
            {
                return _ReturnPolicy;
            }
            set
            {
                SetProperty(ref _ReturnPolicy, value);
            }
        }

        [DataMember]
        public int ReturnPolicyID
        {
            get
            {
                return _ReturnPolicyID;
            }
            set
            {
                SetProperty(ref _ReturnPolicyID, value);
            }
        }

        public SetReturnPolicyEffect() { }

        public SetReturnPolicyEffect(ListingBusinessPolicy returnPolicy)
        {
            this.ReturnPolicy = returnPolicy;
        }

        public SetReturnPolicyEffect(int returnPolicyID)
        {
            this.ReturnPolicyID = returnPolicyID;
        }

        public override Listing Execute(Listing listing)
        {
            listing.ReturnPolicyID = ReturnPolicyID;
            return listing;
        }

        public static SetReturnPolicyEffect FromArgs(IList<string> args)
        {
            // Throws if args is empty or element 0 is not an integer; any extra elements are
            // ignored.
            return new SetReturnPolicyEffect(int.Parse(args[0]));
        }

        public override List<string> ToArgs()
        {
            return new List<string>()
            {
                this.ReturnPolicyID.ToString()
            };
        }
    }
}
