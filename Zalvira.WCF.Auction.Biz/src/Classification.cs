/*
 * Holds a single value, ITEM, which is also the zero default.
 */
using System.ServiceModel;

namespace Zalvira.WCF.Auction.Biz
{
    public enum Classification
    {
        ITEM = 0
    }
}
