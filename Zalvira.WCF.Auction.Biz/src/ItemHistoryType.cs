/*
 * Item history kinds with message templates, where $1 and $2 stand for the old and new status.
 */
using Zalvira.Legacy.Biz;

namespace Zalvira.WCF.Auction.Biz
{
    public enum ItemHistoryType
    {
        [MessageTemplate("unknown")]
        Unknown = 0,
        [MessageTemplate("Item status changed from $1 to $2")]
        ChangedStatus = 1000
    }
}
