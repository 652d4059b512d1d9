/*
 * Why the product editor is opened, from editing for review through inventory search.
 */
namespace Zalvira.UI.Auction.ViewModels.Products
{
    public enum ProductEditViewModelUserPurpose
    {
        EditingToBeReviewed,
        EditingForSubmit,
        Reviewing,
        ListingAndShipping,
        InventorySearch
    }
}
