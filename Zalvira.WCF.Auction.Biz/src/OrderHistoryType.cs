/*
 * Order history kinds with message templates; Packed fills three placeholders, $1 to $3, Inserted
 * two, and the later shipping and address events one each.
 */
using Zalvira.Legacy.Biz;

namespace Zalvira.WCF.Auction.Biz
{
	public enum OrderHistoryType
	{
		[MessageTemplate("unknown")]
		Unknown = 0,
		[MessageTemplate("$1 order inserted: $2")]
		Inserted = 2001,
		[MessageTemplate("Order packed: $1 Packed By: $2 Marked By: $3")]
		Packed = 2100,
		[MessageTemplate("Order shipped: $1")]
		Shipped = 2120,
		[MessageTemplate("Order shipping update failed: $1")]
        ShippingUpdateFailed = 2121,
		[MessageTemplate("Address Changed: $1")]
		AddressChanged = 2122
	}
}
