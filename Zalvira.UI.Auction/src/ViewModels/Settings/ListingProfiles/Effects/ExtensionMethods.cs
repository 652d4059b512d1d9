/*
 * Range lookups over BoundedPriceViewModel sequences, where each item covers LowerBound to
 * UpperBound and isUpperBoundNull marks a range with no top end. Contains finds the range holding
 * a price, Below and Above find the nearest neighbouring range, and the Min and Max helpers
 * summarise bounds and amounts, giving null (or 0.00 for MinAmount) on empty input.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects;

public static class ExtensionMethods
{
    public static BoundedPriceViewModel? Contains(this IEnumerable<BoundedPriceViewModel?>? items, decimal value)
    {
        if (items == null)
        {
            return null;
        }

        // Both ends are inclusive and the first match wins, so with ranges 10–20 and 20–open a
        // value of 20 returns the 10–20 range.
        return items.FirstOrDefault(i => value >= i.LowerBound && (value <= i.UpperBound || i.isUpperBoundNull));
    }

    public static BoundedPriceViewModel? Below(this IEnumerable<BoundedPriceViewModel?>? items, BoundedPriceViewModel? value)
    {
        if (items == null)
        {
            return null;
        }

        // The differences are zero or negative, so descending order puts the closest lower range
        // first: for value.LowerBound 20, upper bounds 10 and 18 give -10 and -2, and the range
        // ending at 18 is chosen.
        return items.Where(i => i.UpperBound <= value.LowerBound).OrderByDescending(i => (i.UpperBound - value.LowerBound)).FirstOrDefault();
    }

    public static BoundedPriceViewModel? Above(this IEnumerable<BoundedPriceViewModel?>? items, BoundedPriceViewModel? value)
    {
        if (items == null)
        {
            return null;
        }

        // Ascending order of the gap picks the nearest range that starts at or above
        // value.UpperBound.
        return items.Where(i => i.LowerBound >= value.UpperBound).OrderBy(i => (i.LowerBound - value.UpperBound)).FirstOrDefault();
    }

    public static decimal MinAmount(this IEnumerable<BoundedPriceViewModel>? items)
    {
        if (items.Count() == 0)
        {
            return 0.00M;
        }

        return items.Select(i => i.Amount).Min();
    }

    public static decimal? Min(this IEnumerable<BoundedPriceViewModel>? items)
    {
        if (items.Count() == 0)
        {
            return null;
        }

        var lowerBounds = items.Select(i => i.LowerBound).ToList();
        return items.Select(i => i.LowerBound).Min();
    }

    public static decimal? MaxAmount(this IEnumerable<BoundedPriceViewModel>? items)
    {
        if (items.Count() == 0)
        {
            return null;
        }

        return items.Select(i => i.Amount).Max();
    }

    public static decimal? Max(this IEnumerable<BoundedPriceViewModel>? items)
    {
        if (items.Count() == 0)
        {
            return null;
        }

        // Any open-ended range means there is no finite maximum.
        if (items.FirstOrDefault(i => i.isUpperBoundNull) != null)
        {
            return null;
        }

        if (items.Count() == 1)
        {
            // With exactly one item, that item's UpperBound is overwritten with 0.00, so the
            // result is 0.00 and the item itself is changed.
            items.FirstOrDefault().UpperBound = 0.00M;
        }

        var upperbounds = items.Select(i => i.UpperBound);
        var upperbound = upperbounds != null && upperbounds.Count() == 0 ? 0.001M : upperbounds.Max();

        // An upper bound equal to int.MaxValue is reported as having no maximum.
        if (upperbound == int.MaxValue)
        {
            return null;
        }
        return upperbound;
    }
}
