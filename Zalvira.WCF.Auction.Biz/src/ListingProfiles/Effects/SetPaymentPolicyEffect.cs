/*
 * Puts a payment policy ID on the listing. The effect can hold a full ListingBusinessPolicy
 * object, a bare PaymentPolicyID, or both. Execute, ToArgs and FromArgs use only the ID, so an
 * effect built from a policy object keeps an ID of 0 unless the ID is also set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MivoTec.Common.Auction;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetPaymentPolicyEffect : ListingProfileActionEffect
    {
        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get { return ListingProfileActionEffectType.SetPaymentPolicy; }
        }

        [DataMember]
        public override decimal ExecutionOrder
        {
            get { return 1.0M; }
        }

        public SetPaymentPolicyEffect()
            : base()
        {

        }

        /// <summary>
        /// Only the policy object is stored here; PaymentPolicyID is not taken from it.
        /// </summary>
        public SetPaymentPolicyEffect(ListingBusinessPolicy paymentPolicy) : this()
        {
            this.PaymentPolicy = paymentPolicy;
        }

        public SetPaymentPolicyEffect(int paymentPolicyID) : this()
        {
            this.PaymentPolicyID = paymentPolicyID;
        }

        private ListingBusinessPolicy _PaymentPolicy;
        [DataMember]
        public ListingBusinessPolicy PaymentPolicy
        {
            get
            {
                return _PaymentPolicy;
            }
            set
            {
                SetProperty(ref _PaymentPolicy, value);
            }
        }

        private int _PaymentPolicyID;
        [DataMember]
        public int PaymentPolicyID
        {
            get
            {
                return _PaymentPolicyID;
            }
            set
            {
                SetProperty(ref _PaymentPolicyID, value);
            }
        }

        public override Listing Execute(Listing listing)
        {
            // The policy object plays no part here; only the ID is copied.
            listing.PaymentPolicyID = PaymentPolicyID;
            return listing;
        }

        public new static SetPaymentPolicyEffect FromArgs(IList<String> args)
        {
            // The text form is only the ID, so an effect rebuilt from arguments has a null
            // PaymentPolicy.
            return new SetPaymentPolicyEffect(Int32.Parse(args[0]));
        }

        public override List<String> ToArgs()
        {
            return new List<String> { PaymentPolicyID.ToString() };
        }
    }
}
