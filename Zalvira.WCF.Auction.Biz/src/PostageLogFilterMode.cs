/*
 * Search field choices 0 to 3, with NoFilter as the zero default.
 */
namespace Zalvira.WCF.Auction.Biz
{
	public enum PostageLogFilterMode
	{
		NoFilter = 0,
		BuyerName = 1,
		TrackingNumber = 2,
		OrderId = 3
	}
}
