/*
 * Plain data class for one location node: its name, its own ID and its parent's ID, a picking
 * order, and nested child locations.
 */
using System.Collections.Generic;

namespace Zalvira.WCF.Warehouse.Biz
{
    public class EpickLocation
    {
		public string NodeName { get; set; }
        public string ParentNode { get; set; }
        public string NodeID { get; set; }
        public long pickingOrder { get; set; }
        public List<EpickLocation> ChildLocations { get; set; }
    }
}
