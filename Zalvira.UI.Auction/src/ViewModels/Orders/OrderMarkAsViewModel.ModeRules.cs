/*
 * Decides which mark-as modes an order offers by passing the statuses of its items and the status
 * set each mode accepts to Check. The statuses come from the loaded order.
 */
using System.Linq;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Orders
{
	public partial class OrderMarkAsViewModel
	{
		/// <summary>
		/// A mode is offered when every item of the order is in a status that the mode can follow.
		/// </summary>
		private bool IsModeEnabled(OrderMarkAsViewModelMode mode)
		{
			// This is a deferred query over the order's items. It is evaluated inside Check.
			var statuses = OriginalOrder.Items.Select(i => i.Status);
			var open = new[] { OrderItemStatus.Paid, OrderItemStatus.GWF_Paid, OrderItemStatus.BeingPicked, OrderItemStatus.Picked, OrderItemStatus.Packed, OrderItemStatus.AwaitingPickup, OrderItemStatus.WaitingToBeShipped, OrderItemStatus.AwaitingResolution };
			var unpaid = new[] { OrderItemStatus.Unpaid, OrderItemStatus.AwaitingPayment, OrderItemStatus.PendingPayment, OrderItemStatus.ExpiredPayment };

			switch (mode)
			{
				case OrderMarkAsViewModelMode.Paid:
					// Marking as paid accepts only the unpaid statuses.
					return Check(statuses, unpaid);
				case OrderMarkAsViewModelMode.PickedUp:
					return Check(statuses, OrderItemStatus.AwaitingPickup);
				case OrderMarkAsViewModelMode.Refunded:
				case OrderMarkAsViewModelMode.RefundedWithNotify:
					// Refunds accept the open statuses plus Shipped.
					return Check(statuses, open.Append(OrderItemStatus.Shipped).ToArray());
				case OrderMarkAsViewModelMode.Cancelled:
				case OrderMarkAsViewModelMode.CancelledWithNotify:
				case OrderMarkAsViewModelMode.ChangeFulfillmentLevel:
					// Cancelling and changing the fulfilment level accept both the open and the
					// unpaid statuses.
					return Check(statuses, open.Concat(unpaid).ToArray());
				default:
					// Any mode not listed above accepts only the open statuses.
					return Check(statuses, open);
			}
		}
	}
}
