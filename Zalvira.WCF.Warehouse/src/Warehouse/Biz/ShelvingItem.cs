/*
 * Poco-derived data carrier for an item being shelved: its SKU, its title and its current location
 * string.
 */
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Warehouse.Biz
{
    public class ShelvingItem : Poco
    {
        public ShelvingItem()
            : base(true)
        {
        }
		public string SKU { get; set; }
        public string Title { get; set; }
        public string Location { get; set; }
    }
}
