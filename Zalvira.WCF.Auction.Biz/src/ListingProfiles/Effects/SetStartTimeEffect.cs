/*
 * Defines a listing-profile effect that moves a listing's start time to a fixed hour and minute on
 * the same day, with both values clamped to a valid clock range. The type and both constructors
 * are marked Obsolete with error set to true, so using them outside an obsolete context fails to
 * compile. ExecutionOrder is 1.99, between the 1.0 and 2.0 used by the other effects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    [Obsolete("Don't use, this will be implemented in a future sprint", true)]
    public class SetStartTimeEffect : ListingProfileActionEffect
    {
        private int _Hour;
        private int _Minute;

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get { return ListingProfileActionEffectType.SetStartTime; }
        }

        public override decimal ExecutionOrder
        {
            get { return 1.99m; }
        }

        [DataMember]
        public int Hour
        {
            get
            {
                return _Hour;
            }
            set
            {
                // Clamps into 0 to 23: 25 becomes 23 and -3 becomes 0.
                value = Math.Max(0, Math.Min(value, 23));
                SetProperty(ref _Hour, value);
            }
        }

        [DataMember]
        public int Minute
        {
            get
            {
                return _Minute;
            }
            set
            {
                // Clamps into 0 to 59, so 75 becomes 59 and -1 becomes 0.
                value = Math.Max(0, Math.Min(value, 59));
                SetProperty(ref _Minute, value);
            }
        }

        [Obsolete("Don't use, this will be implemented in a future sprint", true)]
        public SetStartTimeEffect() { }

        [Obsolete("Don't use, this will be implemented in a future sprint", true)]
        public SetStartTimeEffect(int hour, int minute)
        {
            this.Hour = hour;
            this.Minute = minute;
        }

        public override List<string> ToArgs()
        {
            return new List<string>()
            {
                Hour.ToString(),
                Minute.ToString()
            };
        }

        public static SetStartTimeEffect FromArgs(IList<string> args)
        {
            // Hour then minute, in ToArgs order; out-of-range values are clamped again by the
            // property setters.
            return new SetStartTimeEffect(int.Parse(args[0]), int.Parse(args[1]));
        }

        public override Listing Execute(Listing listing)
        {
            // A listing with no start time first gets the current UTC time, so the date part comes
            // from today.
            if (!listing.StartTime.HasValue)
            {
                listing.StartTime = DateTime.UtcNow;
            }
            // Keeps year, month and day, replaces hour and minute and zeroes seconds; for example
            // 02:47:30 with Hour 9 and Minute 15 becomes 09:15:00 on the same date.
            DateTime newStartTime = new DateTime(listing.StartTime.Value.Year, listing.StartTime.Value.Month, listing.StartTime.Value.Day, Hour, Minute, 0);
            listing.StartTime = newStartTime;
            return listing;
        }
    }
}
