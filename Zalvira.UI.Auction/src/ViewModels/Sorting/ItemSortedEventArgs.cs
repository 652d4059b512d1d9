/*
 * Handler signature for item-sorted events, which carry an ItemSortedEventArgs.
 */
namespace Zalvira.UI.Auction.ViewModels.Sorting
{
    public delegate void ItemSortedEventHandler(object sender, ItemSortedEventArgs e);
}
