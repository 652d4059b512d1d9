using System;

namespace Zalvira.Biz.Common
{
    /// <summary>
    /// Provides a set of convenient time conversion functions.
    /// </summary>
    public static class DateTimeExtensionMethods
    {
        /// <summary>
        /// Converts the value of the current Nullable DateTime object which uses Pacific Standard Time to UTC.
        /// </summary>
        /// <remarks>
        /// Used to convert DateTime objects to UTC which have not had their SpecifyKind set and where the DateTime
        /// is assumed to be a Pacific Standard Time.
        /// </remarks>
        /// <param name="value">A Nullable DateTime object that represents Pacific Local Time.</param>
        /// <returns>A Nullable DateTime object whose Kind property is UTC.</returns>
        public static DateTime? ToPstUniversalTime(this DateTime? value) {
            if (value == null) return null;
            return value.Value.ToPstUniversalTime();
        }

        /// <summary>
        /// Converts the value of the current DateTime object which uses Pacific Standard Time to UTC.
        /// </summary>
        /// <remarks>
        /// Used to convert DateTime objects to UTC which have not had their SpecifyKind set and where the DateTime
        /// is assumed to be in PST by can represent either PDT or PST because of DST.
        /// </remarks>
        /// <param name="value">A DateTime object Standard Time that represents Pacific Local Time.</param>
        /// <returns>A DateTime object whose Kind property is UTC.</returns>
        /// <exception cref="System.Exception">DateTimeKind must be unspecified.</exception>
        public static DateTime ToPstUniversalTime(this DateTime value)
        {
            //DateTimeKind.Unpecified is required; to ensure the DateTime is not coming from outside of pacific.
            if (value.Kind != DateTimeKind.Unspecified) throw new Exception("DateTimeKind must be unspecified.");

            // This id resolves only where Windows time zone names exist; elsewhere the IANA id
            // is used instead.
            TimeZoneInfo tzi;
            try {
                tzi = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time"); // Windows
            } catch (TimeZoneNotFoundException) {
                tzi = TimeZoneInfo.FindSystemTimeZoneById("America/Los_Angeles"); // Mac
            }

            // During daylight time the offset is the base offset plus one hour, e.g. -8h becomes
            // -7h, so 12:00 in July gives 19:00 UTC.
            if (tzi.IsDaylightSavingTime(value))
                return new DateTimeOffset(value, tzi.BaseUtcOffset.Add(new TimeSpan(1, 0, 0))).UtcDateTime;

            return new DateTimeOffset(value, tzi.BaseUtcOffset).UtcDateTime;
        }

        /// <summary>
        /// Converts the value of the current DateTime object which uses Universal Time or 
        /// local time to Pacific Time
        /// </summary>
        /// <param name="value">A Nullable DateTime object that represents either Universal Time or local time.</param>
        /// <returns>A Nullable DateTime object whose Kind property is Pacific.</returns>
        public static DateTime? ToPacific(this DateTime? value) {
            if (value == null) return null;

            return value.Value.ToPacific();
        }

        /// <summary>
        /// Converts the value of the current DateTime object which uses Universal Time or 
        /// local time to Pacific Time.
        /// </summary>
        /// <param name="value">A DateTime object Standard Time that represents either Universal Time or local time.</param>
        /// <returns>A DateTime object whose Kind property is Pacific.</returns>
        public static DateTime ToPacific(this DateTime value) {
            /* To support running on both Windows & Mac; since Mac uses IANA timezone names instead of Windows timezone names */
            try {
                // Windows time zone id is tried first; the catch falls back to the IANA id on
                // systems that use IANA names.
                return value.ToTimeZone(TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time")); // Windows
            } catch (TimeZoneNotFoundException) {
                return value.ToTimeZone(TimeZoneInfo.FindSystemTimeZoneById("America/Los_Angeles")); // Mac
            }
        }

        /// <summary>
        /// Unspecified input is treated as UTC, so a value with no kind is never read as machine
        /// local time.
        /// </summary>
        private static DateTime ToTimeZone(this DateTime value, TimeZoneInfo timeZoneInfo) {
            // need to configure DateTimeKind to known local time, so if DatetimeKind is not utc, setting it to UTC for safe conversion
            if (value.Kind == DateTimeKind.Unspecified)
                value = new DateTime(value.Ticks, DateTimeKind.Utc);

            value = TimeZoneInfo.ConvertTime(value, timeZoneInfo);
            // The result is marked Unspecified so a later ToPstUniversalTime call accepts it.
            value = DateTime.SpecifyKind(value, DateTimeKind.Unspecified);
            return value;
        }


    }
}
