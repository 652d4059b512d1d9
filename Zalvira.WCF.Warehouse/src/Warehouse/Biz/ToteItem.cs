/*
 * Data carrier for one item held in a tote: identifiers, title, location, original code and
 * listing details.
 */
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Warehouse.Biz
{
	public class ToteItem:Poco
	{
		public ToteItem() : base(true)
		{
		}

		public string Sku { get; set; }
		public string Asin { get; set; }
		public string Title { get; set; }
		public string Location { get; set; }
		public string OriginalCode { get; set; }
		public string ListedBy { get; set; }
		public System.DateTime DateAdded { get; set; }
		public string FriendlyName { get; set; }
		public long ShelveLaterID { get; set; }
	}
}
