/*
 * Models a listing-profile effect that sets the handling charge on a listing's product, with an
 * on/off switch that remembers the last positive amount. Enabled is derived from Amount and is on
 * when Amount is above zero. Turning it off moves Amount into PreviousAmount and zeroes Amount;
 * turning it back on restores the stored value. ToArgs writes Amount then PreviousAmount, and
 * FromArgs parses them in that order through the two-argument constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetSGWHandlingEffect : ListingProfileActionEffect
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
                    // Example: Amount 5 switched off leaves 5 in PreviousAmount, and switching on
                    // again restores 5; with nothing stored the getter's fallback gives 0.01.
                    Amount = Math.Max(0.01M, PreviousAmount);
                }

                if (!value)
                {
                    // If Amount is already 0, the PreviousAmount setter ignores this store, so an
                    // earlier positive value survives a repeated switch-off.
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
                // Enabled has no field of its own, so listeners are told it may have changed
                // whenever Amount is set.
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
                // Fallback when no positive amount has been stored, so re-enabling always yields a
                // charge above zero.
                return 0.01M;
            }
            set
            {
                if (value > 0.0M)
                {
                    SetProperty(ref _PreviousAmount, value);
                }
            }
        }


        public SetSGWHandlingEffect() { }

        public SetSGWHandlingEffect(decimal amount) { _Amount = amount; }

        public SetSGWHandlingEffect(decimal amount, decimal previousAmount)
            : this(amount)
        {
            // Keeps the stored amount at least as large as the current one: (0, 3) stores 3 and
            // (4, 2) stores 4.
            _PreviousAmount = Math.Max(amount, previousAmount);
        }

        public override ListingProfileActionEffectType Type => ListingProfileActionEffectType.SetSgwHandling;

        public override decimal ExecutionOrder => 2.0M;

        public override Listing Execute(Listing listing)
        {
            listing.Product.Value.SgwHandlingCharge = Amount;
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

        public static SetSGWHandlingEffect FromArgs(IList<string> args)
        {
            // Expects two elements in ToArgs order; fewer than two, or text that decimal.Parse
            // rejects, throws.
            return new SetSGWHandlingEffect(decimal.Parse(args[0]), decimal.Parse(args[1]));
        }
    }
}
