/*
 * Defines a single reason code, ListingStatusNotListed, with the explicit value 100.
 */
using MivoTec.Common.Enumerators;
using System.ServiceModel;

namespace Zalvira.WCF.Auction.Biz
{
    public enum AuctionEbayReconResultReason
    {
        ListingStatusNotListed = 100,
    }
}
