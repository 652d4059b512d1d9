namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A load of containers moved between buildings (AuctionTransportLoadBarcode).
    /// </summary>
    public class TransportLoad : Trackable
    {
        public TransportLoad() : base() { }
    }
}
