/*
 * Changes one price on a listing by a percentage or a fixed amount, starting from a basis price
 * that can differ from the price being written. Execute finds both properties on the listing by
 * reflection, using the name that PriceType.PropertyName() returns. It reads the basis value,
 * passes it through AdjustPrice and writes the result into the target property. ToArgs and
 * FromArgs turn the effect into a positional string list and back. FromArgs also accepts a
 * three-item list that has no basis, in which case the basis is the target price itself.
 */
using Zalvira.Biz.Common;
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    public class AddPriceEffect : ListingProfileActionEffect
    {
        private PriceType _PriceType;
        private PriceType _BasisPriceType;
        private PriceChangeMethod _PriceChangeMethod;
        /// <summary>
        /// The meaning of this value depends on PriceChangeMethod: a fraction of the basis for
        /// Percentage, or an absolute sum for Fixed.
        /// </summary>
        private decimal _Amount;

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get { return ListingProfileActionEffectType.AddPrice; }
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
        public PriceType BasisPriceType
        {
            get
            {
                return _BasisPriceType;
            }
            set
            {
                SetProperty(ref _BasisPriceType, value);
            }
        }

        [DataMember]
        public PriceChangeMethod PriceChangeMethod
        {
            get
            {
                return _PriceChangeMethod;
            }
            set
            {
                SetProperty(ref _PriceChangeMethod, value);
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
            }
        }

        public AddPriceEffect() : base()
        { }

        /// <summary>
        /// The basis is set to the target price type, so the adjustment starts from the price's own
        /// current value.
        /// </summary>
        public AddPriceEffect(PriceType priceType, PriceChangeMethod priceChangeMethod, decimal amount) : base()
        {
            this.PriceType = priceType;
            this.BasisPriceType = priceType;
            this.PriceChangeMethod = priceChangeMethod;
            this.Amount = amount;
        }

        public AddPriceEffect(PriceType priceType, PriceType basisPriceType, PriceChangeMethod priceChangeMethod, decimal amount) : base()
        {
            this.PriceType = priceType;
            this.BasisPriceType = basisPriceType;
            this.PriceChangeMethod = priceChangeMethod;
            this.Amount = amount;
        }

        /// <summary>
        /// The order is target type, method, amount, basis. The basis comes last so that FromArgs
        /// can read both the three-item and the four-item form by the same positions. Enums are
        /// written as their integer values.
        /// </summary>
        public override List<String> ToArgs()
        {
            return new List<String>  {
                ((Int32)PriceType).ToString(),
                ((Int32)PriceChangeMethod).ToString(),
                Amount.ToString(),
                ((Int32)BasisPriceType).ToString()
            };
        }

        public static AddPriceEffect FromArgs(IList<string> args)
        {
            // Null entries are removed before counting. A four-item list whose basis entry is null
            // is therefore read as the three-item form.
            args = args.Where(a => a != null).ToList();
            if (args.Count == 3)
            {
                // In the three-item form args[0] is parsed twice, once for the target and once for
                // the basis.
                return new AddPriceEffect(
                    EnumEx.SafeParse<PriceType>(Int32.Parse(args[0])),
                    EnumEx.SafeParse<PriceType>(Int32.Parse(args[0])),
                    EnumEx.SafeParse<PriceChangeMethod>(Int32.Parse(args[1])),
                    Decimal.Parse(args[2])
                );
            }
            else if (args.Count == 4)
            {
                // In the four-item form the basis comes from args[3], matching the position where
                // ToArgs writes it.
                return new AddPriceEffect(
                    EnumEx.SafeParse<PriceType>(Int32.Parse(args[0])),
                    EnumEx.SafeParse<PriceType>(Int32.Parse(args[3])),
                    EnumEx.SafeParse<PriceChangeMethod>(Int32.Parse(args[1])),
                    Decimal.Parse(args[2])
                );
            }
            else
            {
                // Any count other than three or four non-null items is rejected.
                throw new ArgumentException("Unexpected number of arguments supplied.", nameof(args));
            }
        }

        public override Listing Execute(Listing listing)
        {
            if (listing == null)
            {
                throw new ArgumentException(string.Format("{0} cannot be null", nameof(listing)));
            }

            // Both properties are looked up by name at run time, so each PriceType used here needs
            // a matching property on Listing.
            var basisProperty = listing.GetType().GetProperty(BasisPriceType.PropertyName());
            var affectedProperty = listing.GetType().GetProperty(this.PriceType.PropertyName());

            // Convert.ToDecimal accepts whatever numeric type the basis property holds.
            var basePrice = Convert.ToDecimal(basisProperty.GetValue(listing));
            var newPrice = AdjustPrice(basePrice);
            affectedProperty.SetValue(listing, newPrice);

            return listing;
        }

        private decimal AdjustPrice(decimal price)
        {
            switch (this.PriceChangeMethod)
            {
                case PriceChangeMethod.Percentage:
                    // Amount is applied as a fraction. With a basis of 50, Amount 0.10 gives 55
                    // and Amount -0.2 gives 40.
                    return price * (1.0M + this.Amount);
                case PriceChangeMethod.Fixed:
                    // Amount is added as is: a basis of 50 with Amount 5 gives 55.
                    return price + this.Amount;
                default:
                    // Any other change method throws when the effect is executed, not when it is
                    // built.
                    throw new NotImplementedException(String.Format("{0} is not implemented for price type {1}.", nameof(AddPriceEffect), this.PriceType));
            }
        }
    }
}
