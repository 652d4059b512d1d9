/*
 * Ways to fill an order item: two cancellation choices and two item-sourcing choices.
 */
namespace Zalvira.UI.Auction.ViewModels.Orders
{
    public enum FillOrderItemViewModelMode
    {
        CancelThis,
        CancelRefundAnother,

        UseExistingItem,
        CreateNewItem
    }
}
