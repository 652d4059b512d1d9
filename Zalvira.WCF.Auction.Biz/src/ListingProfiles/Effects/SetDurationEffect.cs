/*
 * Stores a duration and copies it into the listing's RequestedDuration when executed. The text
 * form is that single decimal.
 */
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetDurationEffect : ListingProfileActionEffect
    {
        private decimal _Duration;

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get { return ListingProfileActionEffectType.SetDuration; }
        }

        [DataMember]
        public override decimal ExecutionOrder
        {
            get { return 2.0M; }
        }

        [DataMember]
        public decimal Duration
        {
            get
            {
                return _Duration;
            }
            set
            {
                SetProperty(ref _Duration, value);
            }
        }

        public SetDurationEffect() : base()
        { }

        public SetDurationEffect(decimal duration) : base()
        {
            this.Duration = duration;
        }

        public override List<String> ToArgs()
        {
            return new List<String> { Duration.ToString() };
        }

        public static SetDurationEffect FromArgs(IList<String> args)
        {
            // Only args[0] is read, so any extra items are ignored and an empty list throws.
            return new SetDurationEffect(Decimal.Parse(args[0]));
        }

        public override Listing Execute(Listing listing)
        {
            // The value is copied with no range check.
            listing.RequestedDuration = this.Duration;
            return listing;
        }
    }
}
