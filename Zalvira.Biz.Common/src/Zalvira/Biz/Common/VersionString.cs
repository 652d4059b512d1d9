/*
 * Orders dot-separated numeric version strings, returning -1, 0 or 1. Null sorts before any
 * non-null string, and two nulls are equal.
 */
namespace Zalvira.Biz.Common
{
    public static class VersionString
    {
        public static int Compare(string version1, string version2)
        {
            if (version1 == null && version2 != null)
                return -1;
            if (version1 != null && version2 == null)
                return 1;
            if (version1 == null && version2 == null)
                return 0;
            
            var parts1 = version1.Split('.');
            var parts2 = version2.Split('.');

            // A missing part counts as 0, so "1.2" equals "1.2.0". Parts compare as numbers, so
            // "1.10" is greater than "1.9". A non-numeric part makes int.Parse throw.
            for (var counter = 0; counter < parts1.Length || counter < parts2.Length; counter++)
            {
                var part1 = 0;
                var part2 = 0;
                if (parts1.Length > counter)
                    part1 = int.Parse(parts1[counter]);
                if (parts2.Length > counter)
                    part2 = int.Parse(parts2[counter]);

                if (part1 < part2)
                    return -1;
                if (part1 > part2)
                    return 1;
            }

            return 0;
        }
    }
}
