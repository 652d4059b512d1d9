/*
 * Sets a listing price from a table of ranges. The product's SgwShippingWeight picks the first
 * BoundedPrice whose range holds it, and that range's Amount is written by reflection into the
 * property named for PriceType. If no range matches, the price is left as it was. Unlike the
 * argument-based effects, ToArgs is empty and the state travels through ToData and FromData as
 * compressed XML. BasedOnProperty must be SgwWeight, or Execute throws.
 */
using Zalvira.Biz.Common;
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    public class SetRangeBasedPriceEffect : ListingProfileActionEffect
    {
        public SetRangeBasedPriceEffect() : base()
        { }

        public SetRangeBasedPriceEffect(PriceType priceType) : base()
        {
            this.PriceType = priceType;
        }

        public SetRangeBasedPriceEffect(PriceType priceType, BasedOnProperty basedOnProperty) : this(priceType)
        {
            this.BasedOnProperty = basedOnProperty;
            // This constructor starts with an empty range list, which the three-argument
            // constructor then replaces.
            this.BoundedPrices = new List<BoundedPrice>();
        }

        public SetRangeBasedPriceEffect(PriceType priceType, BasedOnProperty basedOnProperty, IEnumerable<BoundedPrice> boundedPrices) : this(priceType, basedOnProperty)
        {
            // A List argument is kept as the same instance, so later changes the caller makes to
            // it show up in this effect. Other sequences are copied.
            if (boundedPrices is List<BoundedPrice> list)
            {
                this.BoundedPrices = list;
            }
            else
            {
                this.BoundedPrices = boundedPrices.ToList();
            }
        }

        #region Private Fields

        private PriceType _PriceType;
        private BasedOnProperty _BasedOnProperty;

        #endregion

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get { return ListingProfileActionEffectType.SetRangeBasedPrice; }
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
                return this._PriceType;
            }
            set
            {
                SetProperty(ref _PriceType, value);
            }
        }

        [DataMember]
        public BasedOnProperty BasedOnProperty
        {
            get
            {
                return this._BasedOnProperty;
            }
            set
            {
                SetProperty(ref _BasedOnProperty, value);
            }
        }

        private List<BoundedPrice> _BoundedPrices;

        [DataMember]
        public List<BoundedPrice> BoundedPrices
        {
            get
            {
                // The list is created on first read, so Execute and the Contains lookup never see
                // null.
                if (_BoundedPrices == null)
                {
                    _BoundedPrices = new List<BoundedPrice>();
                }

                return _BoundedPrices;
            }
            set
            {
                SetProperty(ref _BoundedPrices, value);
            }
        }

        public override List<String> ToArgs()
        {
            // The ranges cannot be written as a flat argument list, so the effect's state goes
            // through ToData instead.
            return new List<string>();
        }

        public static SetRangeBasedPriceEffect FromData(string data)
        {
            // Null or empty data gives a new effect with default enum values and no ranges.
            if (String.IsNullOrEmpty(data))
            {
                return new SetRangeBasedPriceEffect();
            }
            // This undoes ToData: the text is decompressed first, then read as XML of this type.
            data = Serialization.Decompress(data);
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(SetRangeBasedPriceEffect));
            using (System.IO.StringReader reader = new System.IO.StringReader(data))
            {
                return (SetRangeBasedPriceEffect) serializer.Deserialize(reader);
            }
        }

        public override string ToData()
        {
            // The effect is turned into XML first and then compressed, which is the reverse of the
            // order FromData uses.
            var xml = Serialization.ToXML(this);
            string data = Serialization.Compress(xml);
            return data;
        }

        public override Listing Execute(Listing listing)
        {
            if (listing == null)
            {
                throw new ArgumentException(string.Format("{0} cannot be null", nameof(listing)));
            }

            decimal basisValue = default(Decimal);

            // SgwWeight is the only basis accepted; any other value throws before the listing is
            // touched.
            if (this.BasedOnProperty != BasedOnProperty.SgwWeight)
            {
                throw new Exception($"{this.BasedOnProperty} is unexpected");
            }

            basisValue = listing.Product.Value.SgwShippingWeight;

            // The target property is found by name at run time, so the PriceType needs a matching
            // property on Listing.
            var property = listing.GetType().GetProperty(this.PriceType.PropertyName());

            // Bounds are inclusive and the first match wins. With ranges 0–1 priced 5.00 and 1–5
            // priced 9.00, a weight of 1 gets 5.00.
            var boundedPrice = this.BoundedPrices.Contains(basisValue);

            // If no range matches, the price is left as it was.
            if (boundedPrice != null)
                property.SetValue(listing, boundedPrice.Amount);

            return listing;
        }
    }
}
