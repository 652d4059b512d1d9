/*
 * Supplies the current time and local time zone, with optional per-thread overrides. Both
 * overrides are ThreadStatic, so they affect only the thread that set them; other threads keep the
 * system clock and TimeZoneInfo.Local.
 */
using System;

namespace Zalvira.Biz.Common
{
    public static class DateTimeHelper
    {
        [ThreadStatic]
        private static TimeZoneInfo overrideLocalTimeZoneInfo;

        [ThreadStatic]
        private static DateTime? overrideUtcNow;

        public static TimeZoneInfo LocalTimeZoneInfo => overrideLocalTimeZoneInfo ?? TimeZoneInfo.Local;

        public static DateTime UtcNow => overrideUtcNow ?? DateTime.UtcNow;

        /// <summary>
        /// An override is turned into local time with ToLocalTime, which uses the system zone
        /// rather than LocalTimeZoneInfo.
        /// </summary>
        public static DateTime Now => overrideUtcNow == null ? DateTime.Now : overrideUtcNow.Value.ToLocalTime();

        internal static DateTime? UtcNowOverride => overrideUtcNow;

        public static void OverrideLocalTimeZoneInfoOnCurrentThread(string timeZoneId)
        {
            OverrideLocalTimeZoneInfoOnCurrentThread(TimeZoneInfo.FindSystemTimeZoneById(timeZoneId));
        }

        public static void OverrideLocalTimeZoneInfoOnCurrentThread(TimeZoneInfo timeZoneInfo)
        {
            overrideLocalTimeZoneInfo = timeZoneInfo;
        }

        public static void OverrideUtcNowOnCurrentThread(DateTime? utcNow)
        {
            // Null clears the override; any other value must have Kind Utc.
            if (utcNow.HasValue && (utcNow.Value.Kind != DateTimeKind.Utc))
            {
                throw new ArgumentException("Kind property must be set to Utc.", "utcNow");
            }

            overrideUtcNow = utcNow;
        }

        public static void OverrideUtcNowOnCurrentThread(DateTimeOffset? dateTimeOffset)
        {
            // UtcDateTime has Kind Utc, so any offset passes the check above.
            OverrideUtcNowOnCurrentThread(dateTimeOffset == null ? (DateTime?)null : (DateTime?)dateTimeOffset.GetValueOrDefault().UtcDateTime);
        }
    }
}
