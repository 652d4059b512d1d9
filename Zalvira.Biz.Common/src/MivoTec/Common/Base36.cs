/*
 * Converts between long values and base-36 text, using digits 0-9 and then letters A-Z for 10 to
 * 35. TryParse uppercases the input and strips one leading minus sign. It then sums each digit
 * times 36 to the power of its position, counted from the right. Parse wraps TryParse and throws a
 * plain Exception on failure. ToBase36 builds the text recursively, most significant digit first,
 * and accepts only values of zero or more.
 */
using System;

namespace MivoTec.Common {
    public class Base36 {
        public static long Parse(String input) {
            long number;
            if (TryParse(input, out number))
                return number;
            throw new Exception("An error occured while parsing the input string as base-36");

        }

        public static bool TryParse(String input, out long result) {
            result = 0;

            if (string.IsNullOrWhiteSpace(input))
                return false;

            input = input.ToUpper();
            bool isNegative = false;
            if (input[0] == '-') {
                input = input.Substring(1);
                isNegative = true;
            }

            if (input.Length == 0)
                return false;

            long parseResult;
            // The rightmost character is the units digit, and the loop adds the rest. Example:
            // "1z" becomes "1Z"; Z gives 35, then 1 times 36 adds 36, for 71.
            if (TryConvertDigit(input[input.Length - 1], out parseResult)) {
                for (int position = 1; position < input.Length; position++) {
                    long digitValue;
                    if (TryConvertDigit(input[input.Length - (position + 1)], out digitValue))
                        parseResult += (long)Math.Pow(36, position) * digitValue;
                    else
                        return false;
                }

                if (isNegative) {
                    result = parseResult * -1;
                    return true;
                }
                result = parseResult;
                return true;
            }
            return false;
        }

        public static string ToBase36(long numericValue) {
            if (numericValue < 0)
                throw new ArgumentException(string.Format("Value cannot be negative. Value is {0}", numericValue), "numericValue");
            if (numericValue < 36)
                return NumberToBase36Digit((byte)numericValue) + "";
            else
                return ToBase36(numericValue / 36) + NumberToBase36Digit((byte)(numericValue % 36)) + "";
        }

        static char NumberToBase36Digit(long NumericValue) {
            if (NumericValue > 35)
                throw new Exception("InvalidBase36DigitValueException");
            else if (NumericValue <= 9)
                return NumericValue.ToString()[0];
            return (char)(NumericValue + 55);
        }

        static bool TryConvertDigit(char digit, out long result) {
            if (!char.IsLetterOrDigit(digit)) {
                result = 0;
                return false;
            }

            if (char.IsDigit(digit))
                return long.TryParse(digit.ToString(), out result);

            // A letter maps to its character code minus 55, so 'A' (65) gives 10 and 'Z' gives 35.
            // TryParse has already uppercased the input.
            result = (byte)(digit - 55);
            return true;
        }

        public static string PositiveNumberToBase36(long NumericValue) =>
            Base36.ToBase36(NumericValue);
    }
}
