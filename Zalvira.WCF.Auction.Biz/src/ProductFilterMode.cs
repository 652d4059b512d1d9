/*
 * Filter choices for product lists, with no Display or DisplayOrder attributes. The values run
 * from 0 to 16 without gaps, and All is 0, so an unset filter reads as All.
 */
namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Product filters; the IncompleteAuthentication members match ProductIncompleteSubStatus by
    /// meaning, not by number.
    /// </summary>
    public enum ProductFilterMode
    {
        All = 0,
        Created = 1,
        Sorted = 2,
        Incomplete = 3,
        AwaitingReview = 4,
        Active = 5,
        Error = 6,
        ActiveUnsold = 7,
        Pending = 8,
        IncompleteAuthenticationComplete = 9,
        IncompleteAuthenticationIssues = 10,
        IncompleteAuthenticationPaid = 11,
        IncompleteAuthenticationUnpaid = 12,
        IncompleteAuthenticationNeedsAttention = 13,
        SellHoundAwaitingCompletion = 14,
        SellHoundNeedsAttention = 15,
        Query = 16
    }
}
