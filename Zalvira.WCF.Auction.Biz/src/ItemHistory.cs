/*
 * Extends History with an ItemHistoryType that classifies each item history entry.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MivoTec.Common;

namespace Zalvira.WCF.Auction.Biz
{
    public class ItemHistory : History
    {
        public ItemHistoryType Type { get; set; }
    }
}
