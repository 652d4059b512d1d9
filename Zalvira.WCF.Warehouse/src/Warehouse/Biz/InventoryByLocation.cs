/*
 * Data carriers for inventory grouped by location. InventoryByLocationListResult pairs a list of
 * InventoryByLocationResult rows with a path string. Each row holds sku, title, condition and
 * location text, a nullable locationItem and a friendly location name. Both classes pass true to
 * the Poco base constructor.
 */
using System.Collections.Generic;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Warehouse.Biz
{
    public class InventoryByLocationListResult : Poco
    {
        public InventoryByLocationListResult()
            : base(true)
        {
        }
        /// <summary>
        /// Stores the caller's list reference without copying it, so later changes to that list
        /// show through Items.
        /// </summary>
        public InventoryByLocationListResult(List<InventoryByLocationResult> items, string path)
            : base(true)
        {
            Items = items;
            Path = path;
        }
        public string Path { get; set; }
        public List<InventoryByLocationResult> Items { get; set; }
    }
    public class InventoryByLocationResult : Poco
    {
        public InventoryByLocationResult()
            : base(true)
        {
        }
        public string sku { get; set; }
        public string title { get; set; }
        public string condition { get; set; }
        public string location { get; set; }
        public long? locationItem { get; set; }
        public string friendlyLocation { get; set; }
    }
}
