/*
 * Sort order choice; Ascending is 0 and therefore the default.
 */
namespace Zalvira.WCF.Auction.Biz
{
    public enum SortDirection
    {
        Ascending, Descending
    }
}
