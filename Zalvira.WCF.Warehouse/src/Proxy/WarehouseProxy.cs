/*
 * Client-side WCF proxy for the warehouse service, forwarding each IWarehouseContract call
 * unchanged over the ClientBase channel to a remote endpoint. Instances come from the Create
 * factories or the public binding constructor, which fix the binding and address before any call
 * is made. The availability and warehouse calls catch any exception and return an error Result
 * built from the exception and the operation name, so callers inspect the Result rather than
 * handle transport faults. The two Authenticate overloads have no such wrapper and let exceptions
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Zalvira.WCF.Core;
using Zalvira.WCF.Contracts;
using Zalvira.WCF.Warehouse;
using Zalvira.WCF.Warehouse.Biz;

namespace Zalvira.WCF.Proxy
{
	/// <summary>
	/// Implements the same contract it proxies, so it can be used wherever IWarehouseContract is
	/// expected. The underlying channel is created by ClientBase when Channel is first used.
	/// </summary>
	public class WarehouseProxy : ClientBase<IWarehouseContract>, IWarehouseContract
	{
		#region Client Create
		/// <summary>
		/// Goes through the parameterless constructor, so the binding and address come from the
		/// client configuration's default endpoint for this contract.
		/// </summary>
		public static WarehouseProxy Create()
		{
			return new WarehouseProxy();
		}

		//This method does not require the /service.svc portion of the path.  However, the user may still include it if they want.
		public static WarehouseProxy Create(string url)
		{
			//Strip out trailing slash if present
			if(url.EndsWith("/"))
				url = url.Substring(0, url.Length - 1);
			//Check if we need to add on "/Warehouse.svc" portion.
			if(url.EndsWith("Warehouse.svc") == false)
				url += "/Warehouse.svc";
			//Make instance and return.
			return new WarehouseProxy(url);
		}

		#region Constructors
		/// <summary>
		/// Relies on the ClientBase default constructor, which reads the endpoint from application
		/// configuration. It is internal, so outside code reaches it only through Create().
		/// </summary>
		internal WarehouseProxy()
		{
		}

		/// <summary>
		/// Lets callers supply any binding and address. Unlike Create(string), the address is used
		/// exactly as given, with no trailing-slash stripping and no Warehouse.svc suffix added.
		/// </summary>
		public WarehouseProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress address) : base(binding, address)
		{
		}

		/// <summary>
		/// A basic (SOAP 1.1) HTTP binding to url; https urls use transport security. Create(string) passes an address already ending in "Warehouse.svc", for example
		/// "host/api/" becomes "host/api/Warehouse.svc".
		/// </summary>
		private WarehouseProxy(string url) : base(new BasicHttpBinding(url.StartsWith("https") ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None), new EndpointAddress(url))
		{
		}
		#endregion
		#endregion

		#region GeneralRequests
		/// <summary>
		/// Returns the service's own answer when the call gets through. An unreachable host or a
		/// fault yields an error Result instead of an exception, so this can be called as a
		/// connectivity check without a try block.
		/// </summary>
		public Result<bool> IsWCFServiceAvailable()
		{
			try
			{
				return Channel.IsWCFServiceAvailable();
			}
			catch(Exception ex)
			{
				// The string passed to Error is the method's own name, which tells the caller
				// which operation failed. Every wrapper below follows the same pattern with its
				// own name.
				return Result<bool>.Error(ex, "IsWCFServiceAvailable");
			}
		}
		#endregion

		#region Security Requests

		/// <summary>
		/// There is no try/catch here, so communication failures and faults surface as exceptions.
		/// When no options are passed, the params array is empty rather than null.
		/// </summary>
		public bool Authenticate(Neatoken token, params NeatokenOptions[] options)
		{
			return Channel.Authenticate(token, options);
		}

		/// <summary>
		/// Returns the token issued by the service, which is the first argument of every warehouse
		/// call below. Failures propagate as exceptions, as in the other overload.
		/// </summary>
		public Neatoken Authenticate(string username, string clientUsername, string password, params NeatokenOptions[] options)
		{
			return Channel.Authenticate(username,clientUsername, password, options);
		}

		#endregion

		#region Warehouse Requests
		public Result<WarehouseNodeRow> GetWarehouseRoot(Neatoken token, string root)
		{
			try
			{
				return Channel.GetWarehouseRoot(token, root);
			}
			catch(Exception ex)
			{
				return Result<WarehouseNodeRow>.Error(ex, "GetWarehouseRoot");
			}
		}

		public Result<WarehouseNodeRow> GetWarehouseNode(Neatoken token, string warehouseNodeID)
		{
			try
			{
				return Channel.GetWarehouseNode(token, warehouseNodeID);
			}
			catch(Exception ex)
			{
				return Result<WarehouseNodeRow>.Error(ex, "GetWarehouseNode");
			}
		}

		/// <summary>
		/// This overload takes a node row and returns a single WarehouseNodeRow result. The
		/// string-ID overload below returns a list instead. Both put the same operation name into
		/// their error Result.
		/// </summary>
		public Result<WarehouseNodeRow> GetWarehouseNodeChildren(Neatoken token, WarehouseNodeRow warehouseNode)
		{
			try
			{
				return Channel.GetWarehouseNodeChildren(token, warehouseNode);
			}
			catch(Exception ex)
			{
				return Result<WarehouseNodeRow>.Error(ex, "GetWarehouseNodeChildren");
			}
		}

		public Result<List<WarehouseNodeRow>> GetWarehouseNodeChildren(Neatoken token, string warehouseNodeID)
		{
			try
			{
				return Channel.GetWarehouseNodeChildren(token, warehouseNodeID);
			}
			catch(Exception ex)
			{
				return Result<List<WarehouseNodeRow>>.Error(ex, "GetWarehouseNodeChildren");
			}
		}

		public Result<string> GetWarehouseParentNodeID(Neatoken token, string warehouseNodeID)
		{
			try
			{
				return Channel.GetWarehouseParentNodeID(token, warehouseNodeID);
			}
			catch(Exception ex)
			{
				return Result<string>.Error(ex, "GetWarehouseParentNodeID");
			}
		}

		/// <summary>
		/// On success the Result carries the string value returned by the service. The arguments go
		/// over in the same order they are received.
		/// </summary>
		public Result<string> AddWarehouseNode(Neatoken token, string categoryName, string parentWarehouseNodeID, long pickingOrder, bool itemsAllowedCheck, bool temporaryLocation)
		{
			try
			{
				return Channel.AddWarehouseNode(token, categoryName, parentWarehouseNodeID, pickingOrder, itemsAllowedCheck, temporaryLocation);
			}
			catch(Exception ex)
			{
				return Result<string>.Error(ex, "AddWarehouseNode");
			}
		}

		/// <summary>
		/// Sends an explicit name, picking order and flags alongside the row.
		/// UpdateWarehouseNodeRow below sends only the row itself.
		/// </summary>
		public Result<bool> UpdateWarehouseNode(Neatoken token, WarehouseNodeRow item, string warehouseNodeName, long pickingOrder, bool itemsAllowed, bool temporaryLocation)
		{
			try
			{
				return Channel.UpdateWarehouseNode(token, item, warehouseNodeName, pickingOrder, itemsAllowed, temporaryLocation);
			}
			catch(Exception ex)
			{
				return Result<bool>.Error(ex, "UpdateWarehouseNode");
			}
		}

		public Result<bool> UpdateWarehouseNodeRow(Neatoken token, WarehouseNodeRow item)
		{
			try
			{
				return Channel.UpdateWarehouseNodeRow(token, item);
			}
			catch(Exception ex)
			{
				return Result<bool>.Error(ex, "UpdateWarehouseNodeRow");
			}
		}

		public Result<bool> Delete(Neatoken token, string warehouseNodeID)
		{
			try
			{
				return Channel.Delete(token, warehouseNodeID);
			}
			catch(Exception ex)
			{
				return Result<bool>.Error(ex, "Delete");
			}
		}

		/// <summary>
		/// The tab default applies only when the caller's static type is WarehouseProxy. A call
		/// made through the IWarehouseContract interface uses whatever default the interface
		/// declares, because C# binds optional values at the call site.
		/// </summary>
		public Result<string> GetWarehousePathFromWarehouseNodeID(Neatoken token, string warehouseNodeID, string seperator = "\t")
		{
			try
			{
				return Channel.GetWarehousePathFromWarehouseNodeID(token, warehouseNodeID, seperator);
			}
			catch(Exception ex)
			{
				return Result<string>.Error(ex, "GetWarehousePathFromWarehouseNodeID");
			}
		}

		public Result<WarehouseNodeRow> GetWarehouseNodeFromWarehousePath(Neatoken token, string parent, string path)
		{
			try
			{
				return Channel.GetWarehouseNodeFromWarehousePath(token, parent, path);
			}
			catch(Exception ex)
			{
				return Result<WarehouseNodeRow>.Error(ex, "GetWarehouseNodeFromWarehousePath");
			}
		}

		/// <summary>
		/// All 23 arguments are forwarded positionally in declared order. Many neighbours share a
		/// type (runs of bool and int), so swapping two of them would still compile but send values
		/// to the wrong parameters.
		/// </summary>
		public Result<bool> AutoGenerateWarehouseLayout(Neatoken token, string parent,
														 bool e1, bool e2, bool e3, string aisle, string bay,
														 string shelf, int totalIsles, int totalBays,
														 int totalShelves, int startIsles, int startBays, int startShelves,
														 bool alpha1, bool alpha2, bool alpha3, bool s1SetIntLength,
														 int s1IntLength, bool s2SetIntLength, int s2IntLength,
														 bool s3SetIntLength, int s3IntLength)
		{
			try
			{
				return Channel.AutoGenerateWarehouseLayout(token, parent, e1, e2, e3, aisle, bay,
														  shelf, totalIsles, totalBays, totalShelves, startIsles, startBays,
														  startShelves, alpha1, alpha2, alpha3, s1SetIntLength,
														  s1IntLength, s2SetIntLength, s2IntLength, s3SetIntLength, s3IntLength);
			}
			catch(Exception ex)
			{
				return Result<bool>.Error(ex, "AutoGenerateWarehouseLayout");
			}
		}

		/// <summary>
		/// The list is serialized and sent as a whole. Any changes the service makes to it are not
		/// copied back into the caller's list; only the bool Result returns.
		/// </summary>
		public Result<bool> ReNumberWarehouseNodes(Neatoken token,List<WarehouseNodeRow> children)
		{
			try
			{
				return Channel.ReNumberWarehouseNodes(token, children);
			}
			catch(Exception ex)
			{
				return Result<bool>.Error(ex, "ReNumberWarehouseNodes");
			}
		}

		public Result<InventoryByLocationListResult> GetItemsListedAtLocation(Neatoken token, string warehouseNodeID)
		{
			try
			{
				return Channel.GetItemsListedAtLocation(token, warehouseNodeID);
			}
			catch(Exception ex)
			{
				return Result<InventoryByLocationListResult>.Error(ex, "GetItemsListedAtLocation");
			}
		}

		public Result<int> ShelveTote(Neatoken token, string tote, string locationToMoveTote)
		{
			try
			{
				return Channel.ShelveTote(token, tote, locationToMoveTote);
			}
			catch(Exception ex)
			{
				return Result<int>.Error(ex, "ShelveTote");
			}
		}

		/// <summary>
		/// startSKU and endSKU are forwarded without any local check of their order or emptiness.
		/// Interpreting the range is left entirely to the service.
		/// </summary>
		public Result<int> ShelveToteItemsInRange(Neatoken token, string startSKU, string endSKU, string locationToMoveTo)
		{
			try
			{
				return Channel.ShelveToteItemsInRange(token, startSKU, endSKU, locationToMoveTo);
			}
			catch(Exception ex)
			{
				return Result<int>.Error(ex, "ShelveToteItemsInRange");
			}
		}

		public Result<bool> CloseAllItemsInTote(Neatoken token, string toteName)
		{
			try
			{
				return Channel.CloseAllItemsInTote(token, toteName);
			}
			catch(Exception ex)
			{
				return Result<bool>.Error(ex, "CloseAllItemsInTote");
			}
		}

		public Result<ItemsInTotes> GetItemsInTote(Neatoken token)
		{
			try
			{
				return Channel.GetItemsInTote(token);
			}
			catch(Exception ex)
			{
				return Result<ItemsInTotes>.Error(ex, "GetItemsInTote");
			}
		}

		/// <summary>
		/// The DateTime is serialized as given, including its time part and Kind. Nothing here
		/// trims it to a date.
		/// </summary>
		public Result<ToteCheckLog> GetToteCheckLog(Neatoken token, DateTime dateToCheck)
		{
			try
			{
				return Channel.GetToteCheckLog(token, dateToCheck);
			}
			catch(Exception ex)
			{
				return Result<ToteCheckLog>.Error(ex, "GetToteCheckLog");
			}
		}

		public Result<ShelvingItem> GetInventoryItem(Neatoken token, string sku)
		{
			try
			{
				return Channel.GetInventoryItem(token, sku);
			}
			catch(Exception ex)
			{
				return Result<ShelvingItem>.Error(ex, "GetInventoryItem");
			}
		}

		public Result<bool> ShelveInventoryItem(Neatoken token, string sku, string newLocation)
		{
			try
			{
				return Channel.ShelveInventoryItem(token, sku, newLocation);
			}
			catch(Exception ex)
			{
				return Result<bool>.Error(ex, "ShelveInventoryItem");
			}
		}

		public Result<ToteHistory> GetToteHistory(Neatoken token, string toteName)
		{
			try
			{
				return Channel.GetToteHistory(token, toteName);
			}
			catch(Exception ex)
			{
				return Result<ToteHistory>.Error(ex, "GetToteHistory");
			}
		}

		/// <summary>
		/// The sorted order arrives as a new list in the Result. The caller's objectsToSort is not
		/// reordered in place.
		/// </summary>
		public Result<List<SortObject>> SortByLocation(Neatoken token, List<SortObject> objectsToSort)
		{
			try
			{
				return Channel.SortByLocation(token, objectsToSort);
			}
			catch(Exception ex)
			{
				return Result<List<SortObject>>.Error(ex, "SortByLocation");
			}
		}

		public Result<List<EpickLocation>> GetEpickLocations(Neatoken token)
		{
			try
			{
				return Channel.GetEpickLocations(token);
			}
			catch(Exception ex)
			{
				return Result<List<EpickLocation>>.Error(ex, "GetEpickLocations");
			}
		}

		/// <summary>
		/// Returns the same result type as GetEpickLocations, but narrowed by parentNodeID. Its
		/// error Result carries its own operation name, so the two calls can be told apart.
		/// </summary>
		public Result<List<EpickLocation>> GetEpickLocationsByID(Neatoken token, string parentNodeID)
		{
			try
			{
				return Channel.GetEpickLocationsByID(token, parentNodeID);
			}
			catch(Exception ex)
			{
				return Result<List<EpickLocation>>.Error(ex, "GetEpickLocationsByID");
			}
		}
		#endregion
	}
}
