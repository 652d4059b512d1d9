/*
 * Tote history result: a count of the items currently in the tote, plus lists of ToteHistoryItem
 * and ToteItem entries.
 */
using System.Collections.Generic;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Warehouse.Biz
{
    public class ToteHistory : Poco
    {
        public ToteHistory() : base(true)
        {
        }
        public long TotalItemsCurrentlyInTote { get; set; }
        public List<ToteHistoryItem> ToteHistoryItems { get; set; }
        public List<ToteItem> ToteItems { get; set; }
    }
}
