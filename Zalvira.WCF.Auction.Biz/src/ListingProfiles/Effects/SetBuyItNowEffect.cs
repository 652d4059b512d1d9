/*
 * Sets the listing's buy-it-now price to Amount. Enabled is derived from Amount being above zero.
 * Switching Enabled off saves Amount into PreviousAmount and zeroes it, and switching it on
 * restores that saved value, never less than 0.01.
 */
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetBuyItNowEffect : ListingProfileActionEffect
    {
        public SetBuyItNowEffect() : base()
        { }

        public SetBuyItNowEffect(decimal amount) : this()
        {
            _Amount = amount;
        }

        public SetBuyItNowEffect(decimal amount, decimal previousAmount) : this(amount)
        {
            // This writes the backing field directly, so the property's positive-only check is
            // skipped. For example, amounts of 20 and 15 store a PreviousAmount of 20.
            _PreviousAmount = Math.Max(amount, previousAmount);
        }

        public override ListingProfileActionEffectType Type
        {
            get { return ListingProfileActionEffectType.SetBuyItNow; }
        }

        public override decimal ExecutionOrder => 2.0M;

        private decimal _Amount;

        [DataMember]
        public bool Enabled
        {
            get { return this.Amount > 0.0M; }
            set
            {
                // The value is restored only when the effect is currently off, so enabling an
                // already enabled effect keeps its Amount.
                if (value && !this.Enabled)
                {
                    this.Amount = Math.Max(0.01M, this.PreviousAmount);
                }
                if (!value)
                {
                    // The PreviousAmount setter ignores values at or below zero, so switching off
                    // an effect that is already off keeps the earlier saved amount.
                    this.PreviousAmount = this.Amount;
                    this.Amount = 0.0M;
                }
            }
        }

        [DataMember]
        public Decimal Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                SetProperty(ref _Amount, value);
                // Enabled is computed from Amount, so an Amount change is also announced as an
                // Enabled change.
                NotifyPropertyChanged("Enabled");
            }
        }

        private Decimal? _PreviousAmount;

        [DataMember]
        private Decimal PreviousAmount
        {
            get
            {
                // If no previous amount was ever stored, 0.01 is used.
                return _PreviousAmount.HasValue ? _PreviousAmount.Value : 0.01M;
            }
            set
            {
                if (value > 0.0M)
                {
                    SetProperty(ref _PreviousAmount, value);
                }
            }
        }

        public override List<String> ToArgs()
        {
            return new List<String> { Amount.ToString(), PreviousAmount.ToString() };
        }

        public static SetBuyItNowEffect FromArgs(IList<string> args)
        {
            // Both items are required, and the pair goes through the constructor that applies the
            // Math.Max rule.
            return new SetBuyItNowEffect(Decimal.Parse(args[0]), Decimal.Parse(args[1]));
        }

        public override Listing Execute(Listing listing)
        {
            listing.BuyItNowPrice = Amount;

            return listing;
        }

    }
}
