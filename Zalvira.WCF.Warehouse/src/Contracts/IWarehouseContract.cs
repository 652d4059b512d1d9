/*
 * Defines the WCF service contract for the warehouse: authentication, navigating and editing the
 * tree of warehouse nodes, generating layouts, tote and shelving actions, and sorting by location.
 * Most operations take a Neatoken as their first argument and return a Result wrapper whose Data
 * carries the payload. IsWCFServiceAvailable takes no token, and the two Authenticate overloads
 * return a plain bool or Neatoken. C# overloads get distinct wire names through OperationContract
 * Name, because WCF requires operation names to be unique within a contract.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Zalvira.WCF.Core;
using Zalvira.WCF.Warehouse;
using Zalvira.WCF.Warehouse.Biz;

namespace Zalvira.WCF.Contracts
{
	[ServiceContract]
	[ServiceKnownType("GetKnownTypes", typeof(KnownTypesProvider))]
	public interface IWarehouseContract
	{
		[OperationContract(Name = "IsWCFServiceAvailable")]
		Result<bool> IsWCFServiceAvailable();
		/// <summary>
		/// Both Authenticate overloads must have separate wire names ("AuthenticateToken" and
		/// "Authenticate"), or WCF rejects the contract when the service or channel is built. Over
		/// the wire, params is a plain array.
		/// </summary>
		[OperationContract(Name = "AuthenticateToken")]
		bool Authenticate(Neatoken token, params NeatokenOptions[] options);
		[OperationContract(Name = "Authenticate")]
		Neatoken Authenticate(string username, string clientUsername, string password, params NeatokenOptions[] options);

		[OperationContract(Name = "GetWarehouseNode")]
		Result<WarehouseNodeRow> GetWarehouseNode(Neatoken neatoken, string warehouseNodeID);
		[OperationContract(Name = "GetWarehouseRoot")]
		Result<WarehouseNodeRow> GetWarehouseRoot(Neatoken token, string root);
		[OperationContract(Name = "GetWarehouseNodeChildren")]
		Result<List<WarehouseNodeRow>> GetWarehouseNodeChildren(Neatoken token, string warehouseNodeID);
		/// <summary>
		/// This overload takes a node row and returns a single row rather than a list. It is
		/// exposed as "GetWarehouseNodeChildrenByNode".
		/// </summary>
		[OperationContract(Name = "GetWarehouseNodeChildrenByNode")]
		Result<WarehouseNodeRow> GetWarehouseNodeChildren(Neatoken token, WarehouseNodeRow warehouseNode);
		[OperationContract(Name = "GetWarehouseParentNodeID")]
		Result<string> GetWarehouseParentNodeID(Neatoken token, string warehouseNodeID);
		
		[OperationContract(Name = "AddWarehouseNode")]
		Result<string> AddWarehouseNode(Neatoken token, string categoryName, string parentWarehouseNodeID, long pickingOrder, bool itemsAllowedCheck, bool temporaryLocation);
		[OperationContract(Name = "UpdateWarehouseNode")]
		Result<bool> UpdateWarehouseNode(Neatoken token, WarehouseNodeRow item, string warehouseNodeName, long pickingOrder, bool itemsAllowed, bool temporaryLocation);
		[OperationContract(Name = "UpdateWarehouseNodeRow")]
		Result<bool> UpdateWarehouseNodeRow(Neatoken token, WarehouseNodeRow item);
		
		/// <summary>
		/// The C# name Delete is published on the wire as "DeleteWarehouseNode".
		/// </summary>
		[OperationContract(Name = "DeleteWarehouseNode")]
		Result<bool> Delete(Neatoken token, string warehouseNodeID);
		
		/// <summary>
		/// The tab default applies only to C# callers compiling against this interface.
		/// Optional-parameter defaults are not carried in WCF service metadata.
		/// </summary>
		[OperationContract(Name = "GetWarehousePathFromWarehouseNodeID")]
		Result<string> GetWarehousePathFromWarehouseNodeID(Neatoken token, string warehouseNodeID, string seperator = "\t");
		[OperationContract(Name = "GetWarehouseNodeFromWarehousePath")]
		Result<WarehouseNodeRow> GetWarehouseNodeFromWarehousePath(Neatoken token, string parent, string path);
		/// <summary>
		/// Names, totals and start values come in one group per level: aisle, bay and shelf. The
		/// other flags and lengths also come in sets of three, numbered 1 to 3.
		/// </summary>
		[OperationContract(Name = "AutoGenerateWarehouseLayout")]
		Result<bool> AutoGenerateWarehouseLayout(Neatoken token,
			string parent, bool e1, bool e2, bool e3, string aisle, string bay, string shelf, int totalIsles,
			int totalBays, int totalShelves, int startIsles, int startBays, int startShelves, bool alpha1, bool alpha2,
			bool alpha3, bool s1SetIntLength, int s1IntLength, bool s2SetIntLength, int s2IntLength, bool s3SetIntLength, int s3IntLength);
		/// <summary>
		/// Takes the whole list of child rows in one call.
		/// </summary>
		[OperationContract(Name = "ReNumberWarehouseNodes")]
		Result<bool> ReNumberWarehouseNodes(Neatoken token, List<WarehouseNodeRow> children);
		[OperationContract(Name = "GetItemsListedAtLocation")]
		Result<Warehouse.Biz.InventoryByLocationListResult> GetItemsListedAtLocation(Neatoken token, string warehouseNodeID);

		/// <summary>
		/// The tote and the target location are both identified by strings.
		/// </summary>
		[OperationContract(Name = "ShelveTote")]
		Result<int> ShelveTote(Neatoken token, string tote, string locationToMoveTote);
		[OperationContract(Name = "ShelveToteItemsInRange")]
		Result<int> ShelveToteItemsInRange(Neatoken token, string startSKU, string endSKU, string locationToMoveTo);
		[OperationContract(Name = "CloseAllItemsInTote")]
		Result<bool> CloseAllItemsInTote(Neatoken token, string toteName);
		[OperationContract(Name = "GetItemsInTote")]
		Result<Warehouse.Biz.ItemsInTotes> GetItemsInTote(Neatoken token);

		/// <summary>
		/// Looks up the tote check log for the given date.
		/// </summary>
		[OperationContract(Name = "GetToteCheckLog")]
		Result<Warehouse.Biz.ToteCheckLog> GetToteCheckLog(Neatoken token, DateTime dateToCheck);
		[OperationContract(Name = "GetInventoryItem")]
		Result<Warehouse.Biz.ShelvingItem> GetInventoryItem(Neatoken token, string sku);
		[OperationContract(Name = "ShelveInventoryItem")]
		Result<bool> ShelveInventoryItem(Neatoken token, string sku, string newLocation);

		[OperationContract(Name = "GetToteHistory")]
		Result<Warehouse.Biz.ToteHistory> GetToteHistory(Neatoken token, string toteName);	
		
		[OperationContract(Name = "SortByLocation")]
		Result<List<Warehouse.Biz.SortObject>> SortByLocation(Neatoken token, List<Warehouse.Biz.SortObject> objectsToSort);

		/// <summary>
		/// The overload without an ID takes only the token. The ByID variant narrows the lookup by
		/// parent node ID.
		/// </summary>
		[OperationContract(Name = "GetEpickLocations")]
		Result<List<EpickLocation>> GetEpickLocations(Neatoken token);
		[OperationContract(Name = "GetEpickLocationsByID")]
		Result<List<EpickLocation>> GetEpickLocationsByID(Neatoken token, string parentNodeID);
	}
}
