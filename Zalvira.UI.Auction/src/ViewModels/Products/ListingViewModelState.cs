/*
 * Two listing view states: the default and a new-item state.
 */
namespace Zalvira.UI.Auction.ViewModels.Products
{
    public enum ListingViewModelState
    {
        Default,
        NewItem
    }
}
