/*
 * Order states numbered 0 to 9 in sequence, so Created is the default for an unset field.
 */
using System.ServiceModel;

namespace Zalvira.WCF.Auction.Biz
{
    public enum AuthenticateOrderStatus
    {
        Created = 0,
        Submitted = 1,
        Paid = 2,
        Complete = 3,
        Issues = 4,
        Canceled = 5,
        NeedsAttention = 6,
        REJECTED = 7,
        RETURNED = 8,
        RETURN_PENDING = 9
    }
}
