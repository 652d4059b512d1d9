using System;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// The window of the day, in the profile's time zone, in which a product's listings start.
    /// Only the time of day of StartTimeMin and StartTimeMax counts.
    /// </summary>
    public class SchedulingProfile : Poco
    {
        private static readonly Random random = new Random();

        public SchedulingProfile() : base(true) { }

        [DataMember]
        public int SchedulingProfileID { get; set; }

        [DataMember]
        public string FriendlyName { get; set; }

        [DataMember]
        public DateTime StartTimeMin { get; set; }

        [DataMember]
        public DateTime StartTimeMax { get; set; }

        /// <summary>
        /// A system time zone ID (TimeZoneInfo.Id).
        /// </summary>
        [DataMember]
        public string TimeZoneId { get; set; }

        /// <summary>
        /// A time of day picked at random within the window, so listings of one profile spread
        /// over it.
        /// </summary>
        public TimeSpan CreateStartTime()
        {
            TimeSpan min = StartTimeMin.TimeOfDay, max = StartTimeMax.TimeOfDay;
            if (max <= min) return min;
            lock (random)
            {
                return min + TimeSpan.FromMinutes(random.Next((int)(max - min).TotalMinutes + 1));
            }
        }
    }
}
