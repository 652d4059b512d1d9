/*
 * Sets one of five listing prices to a fixed Amount. The constructor checks the amount: Reserve
 * allows zero or more, and every other type needs more than zero. Amount is held as a nullable
 * value and reads as 0.01 until it is set. The text form is the price type as an integer, then the
 * amount.
 */
using Zalvira.Biz.Common;
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    public class SetPriceEffect : ListingProfileActionEffect
    {
        private PriceType _PriceType;
        /// <summary>
        /// The value stays null until Amount is assigned, for example after the parameterless
        /// constructor.
        /// </summary>
        private decimal? _Amount;

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get { return ListingProfileActionEffectType.SetPrice; }
        }

        [DataMember]
        public override decimal ExecutionOrder
        {
            get { return 1.0M; }
        }

        [DataMember]
        public PriceType PriceType
        {
            get
            {
                return _PriceType;
            }
            set
            {
                SetProperty(ref _PriceType, value);
            }
        }


        [DataMember]
        public decimal Amount
        {
            get
            {
                // An unset amount reads as 0.01.
                return _Amount ?? 0.01m;
            }
            set
            {
                SetProperty(ref _Amount, value);
            }
        }

        public SetPriceEffect()
            : base()
        { }

        public SetPriceEffect(PriceType priceType, decimal amount)
            : base()
        {
            this.PriceType = priceType;
            // A reserve of zero is accepted, and only negative values are rejected.
            if (this.PriceType == PriceType.Reserve)
            {
                if (amount >= 0.0M)
                {
                    this.Amount = amount;
                }
                else
                {
                    throw new ArgumentException("Invalid value for Reserve Price.");
                }
            }
            else if (amount <= 0.0M)
            {
                // For other types, zero or negative amounts are rejected, and the message names
                // the property that PropertyName() returns.
                throw new ArgumentException("The " + priceType.PropertyName() + " must be greater than zero.");
            }

            // Every accepted amount reaches this line, so for Reserve the value is assigned a
            // second time.
            this.Amount = amount;
        }

        public override List<String> ToArgs()
        {
            return new List<String> { ((Int32)PriceType).ToString(), Amount.ToString() };
        }

        public static SetPriceEffect FromArgs(IList<String> args)
        {
            // The values go through the validating constructor, so parsed text is checked by the
            // same rules. For example, "2,0" throws for a non-reserve type.
            return new SetPriceEffect(EnumEx.SafeParse<PriceType>(Int32.Parse(args[0])), Decimal.Parse(args[1]));
        }

        public override Listing Execute(Listing listing)
        {
            switch (this.PriceType)
            {
                case PriceType.BuyItNow:
                    listing.BuyItNowPrice = this.Amount;
                    return listing;
                case PriceType.Current:
                    listing.CurrentPrice = this.Amount;
                    return listing;
                case PriceType.Reserve:
                    listing.ReservePrice = this.Amount;
                    return listing;
                case PriceType.StartPrice:
                    listing.StartPrice = this.Amount;
                    return listing;
                case PriceType.StockDiscount:
                    // StockDiscount is handled only here; SetCeilingEffect has no case for it.
                    listing.StockDiscount = this.Amount;
                    return listing;
                default:
                    // Any other price type throws when the effect is executed.
                    throw new Exception(String.Format("SetPriceEffect is incompatible with a {0} price type.", this.PriceType));
            }
        }

    }
}
