using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Zalvira.Biz.Core
{
    public static class StringExtensionMethods
    {
        /// <summary>
        /// Humanize a string representing an enum value
        /// </summary>
        /// <remarks>
        /// Humanizing strings makes strings formatted in pascal case more human readable by inserting
        /// a space before every upper case character which follows a lower case character but also
        /// preserves acronyms, or groups of upper case letters.
        /// </remarks>
        /// <param name="text">Example String -</param>
        /// <param name="text">
        /// "BusinessObject" becomes "Business Object",
        /// "WebPageXMLParser" becomes "Web Page XML Parser",
        /// "HTMLToXML" becomes "HTML To XML",
        /// "SearchHTML" becomes "Search HTML",
        /// </param>
        public static string Humanize(this string text, bool preserveAcronyms = true)
        { 
            if (string.IsNullOrWhiteSpace(text)) 
                return string.Empty; 
            StringBuilder newText = new StringBuilder(text.Length * 2); 
            newText.Append(text[0]); 
            for (int i = 1; i < text.Length; i++) 
            { 
                // A space goes before an upper case letter after a lower case one, and inside an
                // acronym before its last capital when a lower case letter follows, e.g.
                // "XMLParser" gives "XML Parser".
                if (char.IsUpper(text[i]))
                     if ((text[i - 1] != ' ' && !char.IsUpper(text[i - 1])) || 
                      (preserveAcronyms && char.IsUpper(text[i - 1]) && 
                       i < text.Length - 1 && !char.IsUpper(text[i + 1]))) 
                        newText.Append(' '); 
                newText.Append(text[i]); 
            } 
            return newText.ToString(); 
        }
            
        /// <summary>
        /// Lets us know if a string is empty
        /// </summary>
        /// <param name="text">string to check if is empty</param>
        public static bool isEmpty(this string text)
        {
            return String.IsNullOrWhiteSpace(text);
        }

        /// <summary>
        /// Converts string from Pascal case (example:ThisIsaPascalCaseString) to sentence case with spaces where pascal case was  (example: This Is a Pascal
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ToPascal(this string text)
        {
            // Each capital-then-lower run becomes a word; runs of three letters or fewer are lower
            // cased, e.g. "ThisIsaPascal" gives "This is Pascal". Characters outside a match are
            // kept in place.
            return new Regex(@"([A-Z]+[a-z]+)").Replace(text, m => (m.Value.Length > 3 ? m.Value : m.Value.ToLower()) + " ").Trim();
        }

        /// <summary>
        /// Removes whitespace from a string
        /// </summary>
        /// <param name="text">String to remove white spaces from</param>
        public static string RemoveWhitespace(this string text)
        {
            // Only space characters are removed; tabs and line breaks stay.
            return text.Replace(" ", "").Trim();
        }

        public static string ReplaceFirst(this string text, string search, string replace)
        {
            if (text == null) return text;

            var index = text.IndexOf(search);
            if (index < 0) return text;
            // Only the first match is replaced; an empty search inserts the replacement at the
            // start.
            return text.Substring(0, index) + replace + text.Substring(index + search.Length);
        }

        /// <summary>
        /// Any value not exactly ten characters long is returned unchanged.
        /// </summary>
        public static string ToISBN13(this string value)
        {
            if (value.Length != 10)
            {
                return value;
            }

            // The old check digit is dropped and recomputed for the 978 prefix.
            var isbn13 = "978"+value.Substring(0, 9);
            var sum = 0;
            for (var i = 0; i < 12; i++)
            {
                var digit = 0;
                if (!int.TryParse(isbn13.Substring(i, 1), out digit))
                {
                    return value;
                }
                // Weights alternate 1 and 3 from the left; a non-digit returns the input
                // unchanged.
                if (i % 2 == 0)
                {
                    sum += digit;
                }
                else
                {
                    sum += 3*digit;
                }
            }

            // Check digit is (10 - sum mod 10) mod 10, e.g. sum 93 gives 7 and sum 90 gives 0.
            sum = sum % 10;
            if (sum != 0)
            {
                sum = 10 - sum;
            }

            return $"{isbn13}{sum}";
        }

        public static string Decode_ISBN13_To_ISBN10(this string code)
        {
            // Takes the nine digits after the three-digit prefix; shorter input throws.
            string ten_f_code = code.Substring(3, 9);
            Int32 sum = 0;
            // Weights run 10 down to 2; subtracting 48 turns an ASCII digit into its value.
            for (Int32 j = 10; j > 1; j--)
                sum = sum + ((ten_f_code[10 - j] - 48) * j);

            Int32 q = sum / 11;
            string lastChar = "";

            // Check value is 11 minus sum mod 11, with 0 when evenly divisible and X for 10.
            if ((q * 11) == sum)
            {
                lastChar = "0";
            }
            else
            {
                Int32 digit = ((q + 1) * 11) - sum;

                if (digit == 10)
                    lastChar = "X";
                else
                    lastChar = digit.ToString();
            }
            return ten_f_code + lastChar;
        }
    }
}
