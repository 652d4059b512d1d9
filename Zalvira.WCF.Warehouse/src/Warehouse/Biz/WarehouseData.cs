/*
 * Client-side implementation of IWarehouseData that forwards most warehouse calls to the WCF
 * service through short-lived WarehouseProxy instances, each disposed by a using block.
 * Authentication is lazy: the ZalviraToken getter logs in through ClientProxy with the stored
 * credentials on first use, then caches the token. The ClientID and DeviceID setters keep any
 * cached token in step. AutoGenerate takes a different route, posting a payload through the base
 * class's ExecutePost instead of a WCF proxy. The forwarding methods return the Result's Data as
 * is.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvira.WCF.Contracts;
using Zalvira.WCF.Core;
using Zalvira.WCF.Proxy;
using MivoTec.Common;
using System;

namespace Zalvira.WCF.Warehouse.Biz
{
	public class WarehouseData : ServiceClient<IWarehouseContract>, IWarehouseData
	{
		public string ClientUserName { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		private string _ClientID;
		public string ClientID
		{
			get { return _ClientID; }
			set
			{
				_ClientID = value;
				// If a token is already cached, the new value is written into it, so later calls
				// carry it without re-authenticating.
				if (_ZalviraToken != null)
					_ZalviraToken.ClientID = value;
			}
		}

		private string _DeviceID;
		public string DeviceID
		{
			get { return _DeviceID; }
			set
			{
				_DeviceID = value;
				if (_ZalviraToken != null)
					_ZalviraToken.DeviceID = value;
			}
		}

		private Neatoken _ZalviraToken;
		public Neatoken ZalviraToken
		{
			get
			{
				// Once set, the cached token is returned for every later call on this object.
				if (_ZalviraToken != null) return _ZalviraToken;
				using (var proxy = new ClientProxy()) {
					_ZalviraToken = proxy.Authenticate(new Neatoken(UserName, ClientUserName, Password));
				}

				// ClientID and DeviceID are taken from this object and replace whatever the
				// authentication reply contained.
				_ZalviraToken.ClientID = ClientID;
				_ZalviraToken.DeviceID = DeviceID;

				// An empty or null device ID is replaced with "000"; the token reads a null ID as empty.
				if (_ZalviraToken.DeviceID == string.Empty) {
					_ZalviraToken.DeviceID = "000";
				}

				return _ZalviraToken;
			}
		}

		/// <summary>
		/// The properties are assigned before SetCredentials, so the base class receives the same
		/// values. The ClientID and DeviceID setters run while _ZalviraToken is still null, so they
		/// only store their fields.
		/// </summary>
		public WarehouseData(string clientUserName, string userName, string password, string clientID, string deviceID)
			: base(() => new WarehouseProxy())
		{
			ClientUserName = clientUserName;
			UserName = userName;
			Password = password;
			ClientID = clientID;
			DeviceID = deviceID;
			this.SetCredentials(UserName, ClientUserName, Password);
		}

		public string Add(string categoryName, string parentWarehouseNodeID, long pickingOrder, bool itemsAllowedCheck, bool temporaryLocation)
		{
			using (var proxy = new WarehouseProxy())
			{
				// Returns the new node's ID string taken from Data.
				return proxy.AddWarehouseNode(ZalviraToken, categoryName, parentWarehouseNodeID, pickingOrder, itemsAllowedCheck, temporaryLocation).Data;
			}
		}

		public async Task AutoGenerate(string parentNodeID, bool e1, bool e2, bool e3, string aisle, string bay, string shelf, int totalIsles, int totalBays, int totalShelves, int startIsles, int startBays, int startShelves, bool alpha1, bool alpha2, bool alpha3, bool s1SetIntLength, int s1IntLength, bool s2SetIntLength, int s2IntLength, bool s3SetIntLength, int s3IntLength)
		{
			// The payload also carries this object's ClientID and DeviceID. No Neatoken is passed
			// on this call.
			var args = new WarehouseAutoGenPayload(parentNodeID, e1, e2, e3, aisle, bay, shelf, totalIsles, totalBays, totalShelves, startIsles, startBays, startShelves, alpha1, alpha2, alpha3, s1SetIntLength, s1IntLength, s2SetIntLength, s2IntLength, s3SetIntLength, s3IntLength, ClientID, DeviceID);
			var result = await ExecutePost<bool>("WarehouseService/AutoGenerate", args);

			// A false reply is turned into an exception, so callers awaiting the Task see failure
			// only as a thrown exception.
			if (!result) {
				throw new Exception("The AutoGenerate ccall to the WebAPi has failed! If the issue persists please contact Belrifen support!");
			}

		}

		public bool CheckPrivs()
		{
			return true;
		}

		public bool Delete(string warehouseNodeID)
		{
			using (var proxy = new WarehouseProxy())
			{
				return proxy.Delete(ZalviraToken, warehouseNodeID).Data;
			}
		}

		public string GetCurrentCheckedOutWarehouseNode()
		{
			return "";
		}

		public Tuple<List<InventoryByLocationResult>, string> GetItemsByLocation(string warehouseNodeID)
		{
			using (var proxy = new WarehouseProxy()) {
				var result = proxy.GetItemsListedAtLocation(ZalviraToken, warehouseNodeID).Data;
				// Splits the service's InventoryByLocationListResult into its item list (Item1)
				// and location path (Item2).
				return Tuple.Create(result.Items, result.Path);
			}

		}

		public System.Data.DataTable GetItemsToReprint(ReprintTicketClass ticketClass)
		{
			throw new System.NotImplementedException();
		}

		public long GetNextWarehouseNodeID()
		{
			throw new System.NotImplementedException();
		}

		public WarehouseNodeRow[] GetWarehouseNodeChildren(string warehouseParentID)
		{
			using (var proxy = new WarehouseProxy())
			{
				// Converts the service's List into the array the interface returns.
				return proxy.GetWarehouseNodeChildren(ZalviraToken, warehouseParentID).Data.ToArray();
			}
		}

		public string GetWarehouseParentNodeID(string warehouseNodeCheckedOut)
		{
			// This authenticates separately on each call and never reuses or fills the cached
			// ZalviraToken.
			var t = new ClientProxy().Authenticate(new Neatoken(UserName, ClientUserName, Password));
			t.ClientID = ClientID;
			// IsNullOrEmpty covers both null and empty, so either becomes "000", just as in the
			// ZalviraToken getter.
			t.DeviceID = string.IsNullOrEmpty(DeviceID) ? "000" : DeviceID;
			var rtnVal = "";
			using (var proxy = new WarehouseProxy())
			{
				// If the service reports it is unavailable, the method returns null rather than an
				// empty string, so callers must handle null.
				if (!proxy.IsWCFServiceAvailable().Data)
				{
					return null;
				}
				rtnVal = proxy.GetWarehouseParentNodeID(t, warehouseNodeCheckedOut).Data;
			}
			return rtnVal;
		}

		public void PrintWarehouseLabel(WarehouseNodeRow item)
		{
			throw new System.NotImplementedException();
		}

		public void ReNumber(List<WarehouseNodeRow> children)
		{
			throw new System.NotImplementedException();
		}

		public void ReprintItem(System.Data.DataRow row)
		{
			throw new System.NotImplementedException();
		}

		public void SaveAppstate()
		{
		}

		public void SetNextWarehouseItemID(long nextWarehouseItemID)
		{
			throw new System.NotImplementedException();
		}

		public bool Update(WarehouseNodeRow item, string warehouseNodeName, long pickingOrder, bool itemsAllowed, bool temporaryLocation)
		{
			using (var proxy = new WarehouseProxy())
			{
				return proxy.UpdateWarehouseNode(ZalviraToken, item, warehouseNodeName, pickingOrder, itemsAllowed, temporaryLocation).Data;
			}
		}

		public string GetNodePath(string warehouseNodeId)
		{
			using (var proxy = new WarehouseProxy())
			{
				// Passes only the node ID, relying on the separator parameter's default.
				return proxy.GetWarehousePathFromWarehouseNodeID(ZalviraToken, warehouseNodeId).Data;
			}
		}

		protected override Neatoken OnAuthenticate(string username, string clientUsername, string password)
		{
			throw new System.NotImplementedException();
		}
	}
}
