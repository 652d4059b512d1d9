/*
 * Caps one of four listing prices at Ceiling using Math.Min, leaving lower prices unchanged. Its
 * ExecutionOrder value is 10. The text form is the price type as an integer followed by the
 * ceiling.
 */
using System;
using System.Runtime.Serialization;
using Zalvira.Biz.Common;
using System.Collections.Generic;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetCeilingEffect : ListingProfileActionEffect
    {
        private PriceType _PriceType;
        /// <summary>
        /// DataMember sits on this field rather than on the Ceiling property, so the ceiling is
        /// serialized through the field.
        /// </summary>
        [DataMember]
        private decimal _Ceiling;

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get { return ListingProfileActionEffectType.SetCeiling; }
        }

        [DataMember]
        public override decimal ExecutionOrder
        {
            get { return 10.0M; }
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

        public decimal Ceiling
        {
            get
            {
                return _Ceiling;
            }
            set
            {
                SetProperty(ref _Ceiling, value);
            }
        }

        public SetCeilingEffect()
            : base()
        { }

        public SetCeilingEffect(PriceType priceType, decimal ceiling)
            : base()
        {
            this.PriceType = priceType;
            this.Ceiling = ceiling;
        }

        public override List<String> ToArgs()
        {
            // The order is price type, then ceiling. FromArgs reads them back from the same
            // positions.
            return new List<String> { ((Int32)PriceType).ToString(), Ceiling.ToString() };
        }

        public static SetCeilingEffect FromArgs(IList<String> args)
        {
            return new SetCeilingEffect(EnumEx.SafeParse<PriceType>(Int32.Parse(args[0])), Decimal.Parse(args[1]));
        }

        public override Listing Execute(Listing listing)
        {
            switch (this.PriceType)
            {
                case PriceType.BuyItNow:
                    // A buy-it-now price of 120 with a Ceiling of 100 becomes 100, while a price
                    // of 80 stays 80.
                    listing.BuyItNowPrice = Math.Min(listing.BuyItNowPrice, this.Ceiling);
                    return listing;
                case PriceType.Current:
                    listing.CurrentPrice = Math.Min(listing.CurrentPrice, this.Ceiling);
                    return listing;
                case PriceType.Reserve:
                    listing.ReservePrice = Math.Min(listing.ReservePrice, this.Ceiling);
                    return listing;
                case PriceType.StartPrice:
                    listing.StartPrice = Math.Min(listing.StartPrice, this.Ceiling);
                    return listing;
                // Price types other than these four, such as StockDiscount, throw when the effect
                // is executed.
                default:
                    throw new Exception(String.Format("SetCeilingEffect is incompatible with a {0} price type.", this.PriceType));
            }
        }
    }
}
