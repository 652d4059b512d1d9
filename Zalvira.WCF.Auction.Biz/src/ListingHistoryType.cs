/*
 * Listing history kinds with message templates; Added fills only $1, the starting status, while
 * ChangedStatus uses $1 and $2.
 */
using Zalvira.Legacy.Biz;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.WCF.Auction.Biz
{
	public enum ListingHistoryType
	{
		[MessageTemplate("unknown")]
		Unknown = 0,
		[MessageTemplate("Listing status changed from $1 to $2")]
		ChangedStatus = 1000,
		[MessageTemplate("Listing added with status $1")]
		Added = 2000
	}
}
