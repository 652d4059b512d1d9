/*
 * Transport load stages are numbered from 1, so the default 0 matches no member.
 */
namespace Zalvira.WCF.Auction.Biz
{
    public enum TransportLoadStatus
    {
        Loading = 1, InTransit = 2, Unloading = 3, Delivered = 4
    }
}
