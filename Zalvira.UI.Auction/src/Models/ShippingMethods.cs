namespace Zalvira.UI.Auction.Models
{
    /// <summary>
    /// Ways an order leaves the warehouse, as offered for marking an order shipped.
    /// </summary>
    public enum ShippingMethods
    {
        PickupOnly,
        FedEx,
        UPS,
        USPS
    }
}
