using System;
using System.Collections.Generic;

namespace Zalvira.Biz.Core {
    public static class EnumExtensionMethods {

        /// <summary>
        /// Parses a string and returns an object which represents the enum name, irrespective of whether it contains white space or not.
        /// </summary>
        /// <param name="value">String value which represents the Enum Value.</param>
        public static object Parse(this Type Enumerator, string value){
            // Spaces are stripped so names shown with spaces, e.g. "Video Games", parse back to
            // the member name.
            return Enum.Parse(Enumerator, value.RemoveWhitespace());
        }

        /// <summary>
        /// Gets the enum values list in string.
        /// </summary>
        /// <returns>Enum Values converted to string.</returns>
        public static List<string> GetNames(this Type Enumerator){
            List<string> ret = new List<string>();

            // Names are converted for display and sorted, so list order does not follow declared
            // values.
            string[] temp = Enum.GetNames(Enumerator);
            foreach (string Enumerated in temp)
                ret.Add(Enumerated.ToPascal());
            ret.Sort();
            return ret;
        }
    }
}
