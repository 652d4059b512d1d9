using System;

namespace Zalvira.Biz.Core
{
    /// <summary>
    /// Provides a set of convenient time conversion functions.
    /// </summary>
    /// <remarks>
    /// DateTimeExtensionMethods also provides methods to strip the date, time and seconds from a given DateTime object.
    /// </remarks>
    public static class DateTimeExtensionMethods
    {
        /// <summary>
        /// Strips the date part of a DateTime object.
        /// </summary>
        /// <param name="dateTime">Date and Time to strip the Date from.</param>
        /// <returns>A DateTime object which has the date part stripped.</returns>
        public static DateTime StripDate(this DateTime dateTime)
        {
            // The date becomes 1 January of year 1, keeping the time of day and the kind.
            return new DateTime(1, 1, 1, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond, dateTime.Kind);
        }

        /// <summary>
        /// Strips the time part of a DateTime object.
        /// </summary>
        /// <param name="dateTime">Date and Time to strip the Time from.</param>
        /// <returns>A DateTime object which has the time part stripped.</returns>
        public static DateTime StripTime(this DateTime dateTime)
        {
            // Ticks below a second are dropped along with the time.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0, dateTime.Kind);
        }
        
        /// <summary>
        /// Strips the seconds from the Time part of a DateTime object.
        /// </summary>
        /// <param name="dateTime">Date and Time to strip the seconds from.</param>
        /// <returns>A DateTime object which has the seconds part of the time stripped.</returns>
        public static DateTime StripSeconds(this DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0, dateTime.Kind);
        }

        public static DateTime SpecifyKindUtc(this DateTime dateTime)
        {
            return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
        }

        public static DateTimeOffset StripTime(this DateTimeOffset dateTimeOffset)
        {
            // The offset is kept, so midnight is midnight in that offset, not in UTC.
            return new DateTimeOffset(dateTimeOffset.Year, dateTimeOffset.Month, dateTimeOffset.Day, 0, 0, 0, dateTimeOffset.Offset);
        }

        public static DateTimeOffset StripSeconds(this DateTimeOffset dateTimeOffset)
        {
            return new DateTimeOffset(dateTimeOffset.Year, dateTimeOffset.Month, dateTimeOffset.Day, dateTimeOffset.Hour, dateTimeOffset.Minute, 0, dateTimeOffset.Offset);
        }
    }
}
