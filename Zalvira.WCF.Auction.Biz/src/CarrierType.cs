/*
 * Three carrier codes numbered 0 to 2; zero is the default.
 */
using System.ServiceModel;

namespace Zalvira.WCF.Auction.Biz
{
    public enum CarrierType
    {
        FedEx = 0,
        UPS = 1,
        Endicia = 2
    }
}
