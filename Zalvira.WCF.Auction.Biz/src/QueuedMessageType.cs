/*
 * Classifies queued marketplace messages, from bids and payments to offers; Undefined is 0, so an
 * uninitialized field reads as Undefined.
 */
namespace Zalvira.WCF.Auction.Biz
{
    public enum QueuedMessageType
    {
        Undefined = 0, HighBid = 1, BuyNow = 2, Payment = 3, ItemEndedEarly = 4,
        AllBidsRetracted = 5, PaymentExtended = 6, CorruptMessage = 7,
        ItemRecycled = 8, ItemUnRecycled = 9, Test = 10, Refunded = 11, Canceled = 12,
        Retraction = 13, AutoCancel = 14, Absentee = 15, Accept = 16, AutoRetraction = 17,
        Counter = 18, Decline = 19, Offer = 20
    }
}
