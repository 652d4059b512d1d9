/*
 * Eight end reasons numbered 0 to 7 in sequence, with LostOrBroken as the zero default.
 */
using System.ServiceModel;

namespace Zalvira.WCF.Auction.Biz
{
    public enum EndListingReasons
    {
        LostOrBroken = 0,
        NotAvailable = 1,
        Incorrect = 2,
        OtherListingError = 3,		
		CustomCode = 4,
        SellToHighBidder = 5,
        Sold = 6,
        UnknownOrOtherValue = 7
    }
}
