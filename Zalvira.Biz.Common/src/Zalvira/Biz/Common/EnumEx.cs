/*
 * Converts int values to enum members of T, either throwing or returning a default when the value
 * is not a defined member. Enum.IsDefined requires T to be an enum whose underlying type is int. A
 * combination of flag values that is not itself a member counts as undefined.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalvira.Biz.Common
{
    public static class EnumEx
    {
        public static T SafeParse<T>(int value)
        {
            Type enumType = typeof(T);
            if (!Enum.IsDefined(enumType, value))
            {
                throw new Exception(string.Format("{0} does not define a value for {1}", enumType, value));
            }
            return (T) Enum.Parse(enumType, value.ToString());
        }

        public static T? SafeParse<T>(int? value) where T : struct
        {
            return value.HasValue ? SafeParse<T>(value.Value) : (T?)null;
        }

        public static T Parse<T>(int value, T defaultResult = default(T))
        {
            Type enumType = typeof(T);
            if (!Enum.IsDefined(enumType, value))
            {
                return defaultResult;
            }
            return (T) Enum.Parse(enumType, value.ToString());
        }

        public static IEnumerable<T> GetValues<T>()
        {
            // Names that alias another member give its value once.
            return Enum.GetValues(typeof (T)).Cast<T>().Distinct();
        }
    }
}
