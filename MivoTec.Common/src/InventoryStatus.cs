namespace MivoTec.Common
{
    /// <summary>
    /// The summaries give positions that do not match the values: Listed is 1 while its summary
    /// says 0, and 5 is skipped. Store and compare by value.
    /// </summary>
    public enum InventoryStatus
    {
        /// <summary>
        /// 0.  Marketplace Inventory Status, sync up
        /// </summary>
        Listed = 1,

        /// <summary>
        /// 1.  Marketplace Inventory Status, sync up
        /// </summary>
        Sold = 2,

        /// <summary>
        /// 2.  Marketplace Inventory Status, sync up
        /// </summary>
        Closed = 3,

        /// <summary>
        /// 3.  Marketplace Inventory Status, sync up
        /// </summary>
        Refunded = 4,

        /// <summary>
        /// 0.  Order status, sync up
        /// </summary>
        BeingPicked = 6,

        /// <summary>
        /// 1.  Order status, sync up
        /// </summary>
        Shipped = 7,

        /// <summary>
        /// 1.  Out Of Stock
        /// </summary>
        OutOfStock = 8,
    }
}
