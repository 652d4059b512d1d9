/*
 * Twenty filter modes numbered 0 to 19 in one sequence, with All as the 0 default and None at 15
 * rather than 0.
 */
namespace Zalvira.WCF.Auction.Biz
{
	public enum OrderItemFilterMode
	{
		All = 0,
		AwaitingPayment = 1,
		Paid = 2,
		BeingPicked = 3,
		AwaitingPickup = 4,
		Shipped = 5,
		Refunded = 6,
		Canceled = 7,
		Errored = 8,
		ExpiredPayment = 9,
		Packed = 10,
		AwaitingResolution = 11,
		GWF_Paid = 12,
		Inventory = 13,
		ItemsForConsignmentsOnly = 14,
		None = 15,
		OrderItems = 16,
		Orders = 17,
		PackedMultiOrders = 18,
		PackedSingleOrders = 19
	}
}
