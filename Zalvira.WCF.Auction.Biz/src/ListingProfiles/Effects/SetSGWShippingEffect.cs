/*
 * Models a listing-profile effect that sets the shipping charge on a listing's product, with an
 * Enabled switch derived from Amount being above zero. Switching off saves the current Amount as
 * PreviousAmount and sets Amount to 0; switching on restores the saved amount, or 0.01 when none
 * is saved. The effect is stored as two strings, Amount followed by PreviousAmount, and rebuilt
 * from them by FromArgs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetSGWShippingEffect : ListingProfileActionEffect
    {
        private decimal _Amount;
        private decimal? _PreviousAmount;

        [DataMember]
        public bool Enabled
        {
            get
            {
                return this.Amount > 0.0M;
            }
            set
            {
                if (value && !Enabled)
                {
                    // Only applies when currently disabled, so setting true on an enabled effect
                    // leaves the amount unchanged.
                    Amount = Math.Max(0.01M, PreviousAmount);
                }

                if (!value)
                {
                    // Saving a zero here is rejected by the PreviousAmount setter, keeping the
                    // last positive charge for a later switch-on.
                    PreviousAmount = Amount;
                    Amount = 0.0M;
                }
            }
        }

        [DataMember]
        public decimal Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                SetProperty(ref _Amount, value);
                // Raised by hand because Enabled is computed from Amount and would otherwise never
                // report a change.
                NotifyPropertyChanged(nameof(Enabled));
            }
        }

        [DataMember]
        private decimal PreviousAmount
        {
            get
            {
                if (_PreviousAmount.HasValue)
                {
                    return _PreviousAmount.Value;
                }
                // Default used before any positive amount has been saved.
                return 0.01M;
            }
            set
            {
                // Non-positive values are dropped, so the stored value is never zero or negative.
                if (value > 0.0M)
                {
                    SetProperty(ref _PreviousAmount, value);
                }
            }
        }


        public SetSGWShippingEffect() { }

        public SetSGWShippingEffect(decimal amount) { _Amount = amount; }

        public SetSGWShippingEffect(decimal amount, decimal previousAmount)
            : this(amount)
        {
            // The saved amount is never below the starting amount: (2.5, 1) saves 2.5, while (0,
            // 7) saves 7.
            _PreviousAmount = Math.Max(amount, previousAmount);
        }

        public override ListingProfileActionEffectType Type => ListingProfileActionEffectType.SetSgwShipping;

        public override decimal ExecutionOrder => 2.0M;

        public override Listing Execute(Listing listing)
        {
            listing.Product.Value.SgwShippingCharge = Amount;
            return listing;
        }

        public override List<string> ToArgs()
        {
            return new List<string>()
            {
                Amount.ToString(),
                PreviousAmount.ToString()
            };
        }

        public static SetSGWShippingEffect FromArgs(IList<string> args)
        {
            // Element 0 is the amount and element 1 the previous amount; a missing element or
            // unparsable decimal throws.
            return new SetSGWShippingEffect(decimal.Parse(args[0]), decimal.Parse(args[1]));
        }
    }
}
