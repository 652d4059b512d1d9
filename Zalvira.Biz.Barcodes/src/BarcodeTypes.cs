/*
 * Lists the kinds of barcode scanned, covering containers, stations, users, actions, items and
 * other.
 */
namespace Zalvira.Biz.Barcodes
{
    public enum BarcodeTypes
    {
        Gaylord,
        Tote,
        MediaContainer,
        User,
        IncomingGaylord,
        WorkStation,
        Action,
        Other,
        Missing,
        ToteRackSlot,
        InductionStation,
        Container,
        Item,
        TransportLoad,
        GoodwillFindsSKU,
    }
}
