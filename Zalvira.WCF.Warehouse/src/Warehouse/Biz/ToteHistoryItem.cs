/*
 * Data carrier for one entry in a tote's shelving history, pairing a logged shelving action
 * (locations, device, user, date) with the item's listing details and friendly name.
 */
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Warehouse.Biz
{
	public class ToteHistoryItem:Poco
	{
		public ToteHistoryItem() : base(true)
		{
		}

		public long ShelvingItemLogID { get; set; }
		public long ShelvingActionLogID { get; set; }
		public string SKU { get; set; }
		public string OriginalLocation { get; set; }
		public string NewLocation { get; set; }
		public string ShelvingAction { get; set; }
		public string DeviceID { get; set; }
		public string ShelvedBy { get; set; }
		public System.DateTime ShelvingActionDate { get; set; }
		public string ListedBy { get; set; }
		public System.DateTime DateAdded { get; set; }
		public string FriendlyName { get; set; }
		public long ShelveLaterID { get; set; }
	}
}
