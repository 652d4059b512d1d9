using System;
using System.Text.RegularExpressions;

namespace Zalvira.Biz.Core
{
    public static class PhoneNumberExtensionMethods
    {
        /// <summary>
        /// Format a set of numbers as a phone number.
        /// </summary>
        /// <param name="PhoneNumber">String phone number to be formatted</param>
        static Regex digitsOnly = new Regex(@"[^\d]");
        /// <summary>
        /// Strips non-digits, then formats more than seven digits as "(555)123-4567" and exactly
        /// seven as "123-4567"; extra digits past ten are dropped.
        /// </summary>
        public static string FormatAsPhoneNumber(this string PhoneNumber)
        {
            string FormattedAreaCode = string.Empty;
            string FormattedExchange = string.Empty;
            string FormattedLocalNumber = string.Empty;

            if (PhoneNumber == null || PhoneNumber == string.Empty)
                return string.Empty;

            PhoneNumber = digitsOnly.Replace(PhoneNumber, "").Trim();
            PhoneNumber = PhoneNumber.Trim();
            Regex reg = new Regex("[^0-9]");
            string CleanPhoneNumber = reg.Replace(PhoneNumber, string.Empty);
            if (CleanPhoneNumber.Length > 7)
            {
                // With eight or nine digits the last part is short, e.g. "12345678" becomes
                // "(123)456-78".
                FormattedAreaCode = CleanPhoneNumber.Substring(0, Math.Min(CleanPhoneNumber.Length, 3));
                FormattedExchange = CleanPhoneNumber.Substring(3, Math.Min(CleanPhoneNumber.Length - 3, 3));
                FormattedLocalNumber = CleanPhoneNumber.Substring(6, Math.Min(CleanPhoneNumber.Length - 6, 4));
                return string.Format("({0}){1}-{2}", FormattedAreaCode, FormattedExchange, FormattedLocalNumber);
            }
            else if (CleanPhoneNumber.Length == 7)
            {
                FormattedExchange = CleanPhoneNumber.Substring(0, Math.Min(CleanPhoneNumber.Length, 3));
                FormattedLocalNumber = CleanPhoneNumber.Substring(3, Math.Min(CleanPhoneNumber.Length - 3, 4));
                return string.Format("{0}-{1}", FormattedExchange, FormattedLocalNumber);
            }
            else
            {
                // Fewer than seven digits are returned as digits only, with all punctuation
                // removed.
                return PhoneNumber;
            }
        }

        /// <summary>
        /// Compares two phone numbers and returns whether a number contains another phone number.
        /// </summary>
        /// <remarks>
        /// This method is not culture sensitive, and it always trims leading and trailing white space from the fields before comparing them.
        /// </remarks>
        /// <returns>
        /// True if PhoneNumber contains value, otherwise, false
        /// </returns>
        public static bool PhoneNumberContains(this string PhoneNumber, string value)
        {
            Regex reg = new Regex("[^0-9]");
            // Both values are reduced to digits, so "(555) 123" contains "5551"; a null argument
            // throws.
            string CleanPhoneNumber = reg.Replace(PhoneNumber.Trim(), string.Empty);
            value = reg.Replace(value, string.Empty);
            
            // An empty search value never matches.
            return (CleanPhoneNumber != string.Empty && value != string.Empty && CleanPhoneNumber.Contains(value));
        }
    }
}
