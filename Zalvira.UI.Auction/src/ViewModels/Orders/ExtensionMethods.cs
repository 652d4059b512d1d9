/*
 * Looks up an order item view model by its ID in a sequence. It returns null when the sequence is
 * null or has no match.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Auction.Biz;
using System.Collections.Generic;
using System.Linq;

namespace Zalvira.UI.Auction.ViewModels.Orders
{
	public static class ExtensionMethods
	{
		public static OrderItemViewModel Find(this IEnumerable<OrderItemViewModel> items, int orderItemID)
		{
			if (items == null) return null;
			return items.FirstOrDefault(i => i.OrderItemID == orderItemID);
		}

	}
}
