/*
 * Lists the kinds of barcode recognised in auction handling.
 */
namespace Zalvira.Biz.Barcodes
{
    public enum AuctionBarcodeTypes
    {
        Item,
        Unknown,
        Missing,
        Container,
        TransportLoad,
        OrderItem,
    }
}
