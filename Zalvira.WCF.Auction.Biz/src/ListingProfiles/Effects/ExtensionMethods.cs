/*
 * Returns the first BoundedPrice whose inclusive range holds the value, where an UpperBound of
 * Int32.MaxValue means no upper limit. A null sequence returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    public static class ExtensionMethods
    {
        public static BoundedPrice Contains(this IEnumerable<BoundedPrice> items, decimal value)
        {
            if (items == null)
            {
                return null;
            }

            return items.FirstOrDefault(i => value >= i.LowerBound && (value <= i.UpperBound || i.UpperBound == Int32.MaxValue));
        }
    }
}
