/*
 * Target states when marking an order, including notify variants of shipped, cancelled and
 * refunded, plus a change of fulfillment level.
 */
namespace Zalvira.UI.Auction.ViewModels.Orders
{
    public enum OrderMarkAsViewModelMode
    {
        Paid,
        BeingPicked,
        AwaitingPickup,
        ShippedWithNotify,
        PickedUp,
        Cancelled,
        CancelledWithNotify,
        Refunded,
        RefundedWithNotify,
        ChangeFulfillmentLevel,
        Shipped,
        Packed,
        AwaitingResolution,
    }
}
