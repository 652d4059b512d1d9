/*
 * Records a price type and a floor value and turns them into two string arguments and back.
 * Execute returns the listing unchanged. Its ExecutionOrder value is 11.
 */
using System;
using System.Runtime.Serialization;
using Zalvira.Biz.Common;
using System.Collections.Generic;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetFloorEffect : ListingProfileActionEffect
    {
        private PriceType _PriceType;
        private decimal _Floor;

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get { return ListingProfileActionEffectType.SetFloor; }
        }

        [DataMember]
        public override decimal ExecutionOrder
        {
            get { return 11.0M; }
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
        public decimal Floor
        {
            get
            {
                return _Floor;
            }
            set
            {
                SetProperty(ref _Floor, value);
            }
        }

        public SetFloorEffect()
            : base()
        { }

        public SetFloorEffect(PriceType priceType, decimal floor)
            : base()
        {
            this.PriceType = priceType;
            this.Floor = floor;
        }

        public override List<String> ToArgs()
        {
            // The order is price type as an integer, then floor. FromArgs reads them back from the
            // same positions.
            return new List<String> { ((Int32)PriceType).ToString(), Floor.ToString() };
        }

        public static SetFloorEffect FromArgs(IList<String> args)
        {
            // Both items are required, and an unknown price number goes through EnumEx.SafeParse.
            return new SetFloorEffect(EnumEx.SafeParse<PriceType>(Int32.Parse(args[0])), Decimal.Parse(args[1]));
        }

        public override Listing Execute(Listing listing) //This is intentionally a no-op
        {
            return listing;
        }
    }
}
