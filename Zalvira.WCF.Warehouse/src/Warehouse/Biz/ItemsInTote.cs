/*
 * Data carriers for items held in totes. ItemsInTotes wraps a list of ItemInTote rows, and each
 * row records a sku, its location, when and by whom it was added, and a warehouse node ID.
 */
using System;
using System.Collections.Generic;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Warehouse.Biz
{
    public class ItemsInTotes : Poco
    {
        public ItemsInTotes() : base(true)
        {
        }
        /// <summary>
        /// The constructor does not create this list, so it stays null until assigned.
        /// </summary>
        public List<ItemInTote> Items { get; set; }
    }

    public class ItemInTote : Poco
    {
        public ItemInTote() : base(true)
        {
        }
        public string sku { get; set; }
        public string location { get; set; }
        public DateTime dateadded { get; set; }
        public string listedby { get; set; }
        public string warehousenodeid { get; set; }
    }
}
