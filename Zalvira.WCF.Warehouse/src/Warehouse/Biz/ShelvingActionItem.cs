/*
 * Plain data class for one item in a shelving action. It is linked by ShelvingActionID and records
 * a SKU's original and new locations.
 */
namespace Zalvira.WCF.Warehouse.Biz
{
    public class ShelvingActionItem
    {
		public long ShelvingActionItemID { get; set; }
        public long ShelvingActionID { get; set; }
        public string SKU { get; set; }
        public string OriginalLocation { get; set; }
        public string NewLocation { get; set; }
    }
}
