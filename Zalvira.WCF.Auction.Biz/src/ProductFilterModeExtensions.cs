/*
 * Maps a product filter mode to the single ProductStatus it selects. Several fine-grained
 * Incomplete modes collapse to one status, and modes with no status to map to throw.
 */
using System;

namespace Zalvira.WCF.Auction.Biz
{
    public static class ProductFilterModeExtensions
    {
        public static ProductStatus ToProductStatus(this ProductFilterMode filterMode)
        {
            switch (filterMode)
            {
                // All stands for every status, so it has no single match and throws a plain
                // Exception instead of ArgumentException.
                case ProductFilterMode.All:                    
                    throw new Exception("All cannot be converted to ProductStatus.");
                case ProductFilterMode.Created:
                    return ProductStatus.Created;
                case ProductFilterMode.Sorted:
                    return ProductStatus.Sorted;
                // All six Incomplete sub-modes and both SellHound modes map to the same
                // ProductStatus.Incomplete.
                case ProductFilterMode.Incomplete:                    
                case ProductFilterMode.IncompleteAuthenticationComplete:                    
                case ProductFilterMode.IncompleteAuthenticationIssues:                    
                case ProductFilterMode.IncompleteAuthenticationPaid:                    
                case ProductFilterMode.IncompleteAuthenticationUnpaid:                    
                case ProductFilterMode.IncompleteAuthenticationNeedsAttention:
                case ProductFilterMode.SellHoundAwaitingCompletion:
                case ProductFilterMode.SellHoundNeedsAttention:
                    return ProductStatus.Incomplete;
                case ProductFilterMode.AwaitingReview:
                    return ProductStatus.AwaitingReview;
                case ProductFilterMode.Active:
                    return ProductStatus.Active;
                case ProductFilterMode.Error:
                    return ProductStatus.Error;
                case ProductFilterMode.ActiveUnsold:
                    return ProductStatus.ActiveUnsold;
                // Any mode with no case, including Pending, throws ArgumentException naming the
                // value.
                default:
                    throw new ArgumentException(string.Format("Could not handle value {0}.", filterMode), "filterMode");
            }
        }
    }
}
