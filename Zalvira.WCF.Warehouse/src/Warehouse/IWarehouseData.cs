/*
 * Client-facing abstraction over warehouse operations, implemented by WarehouseData, so callers
 * work with node IDs and rows without handling tokens or Result wrappers. Its methods return plain
 * values, arrays and a tuple, and AutoGenerate is asynchronous and reports failure by throwing.
 * TicketPrintType separates printing everything from printing a range.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Zalvira.WCF.Warehouse.Biz;

namespace Zalvira.WCF.Warehouse
{
	[ServiceKnownType("GetKnownTypes", typeof(KnownTypesProvider))]
	public interface IWarehouseData
	{
		WarehouseNodeRow[] GetWarehouseNodeChildren(string warehouseParentID);
		string GetWarehouseParentNodeID(string warehouseNodeCheckedOut);
		bool Update(WarehouseNodeRow item, string warehouseNodeName, long pickingOrder, bool itemsAllowed, bool temporaryLocation);
		string Add(string categoryName, string parentWarehouseNodeID, long pickingOrder, bool itemsAllowedCheck, bool temporaryLocation);
		string GetCurrentCheckedOutWarehouseNode();
		long GetNextWarehouseNodeID();
		void SetNextWarehouseItemID(long nextWarehouseItemID);
		void SaveAppstate();
		bool Delete(string warehouseNodeID);
		void PrintWarehouseLabel(WarehouseNodeRow item);
		Task AutoGenerate(string parentNodeID, bool e1, bool e2, bool e3, string aisle, string bay, string shelf,
			int totalIsles, int totalBays, int totalShelves, int startIsles, int startBays, int startShelves,
			bool alpha1, bool alpha2, bool alpha3, bool s1SetIntLength, int s1IntLength, bool s2SetIntLength, int s2IntLength, bool s3SetIntLength, int s3IntLength);

		bool CheckPrivs();
		void ReNumber(List<WarehouseNodeRow> children);
		System.Data.DataTable GetItemsToReprint(ReprintTicketClass ticketClass);
		void ReprintItem(System.Data.DataRow row);
		/// <summary>
		/// Item1 holds the items listed at the node, and Item2 holds the node's path.
		/// </summary>
		Tuple<List<InventoryByLocationResult>, string> GetItemsByLocation(string warehouseNodeID);
		string GetNodePath(string warehouseNodeId);
	}

	/// <summary>
	/// The values are fixed explicitly, and All is 0, the enum's default value.
	/// </summary>
	public enum TicketPrintType
	{
		All = 0,
		Range = 1
	}
}
