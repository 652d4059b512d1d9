/*
 * Plain data class recording one shelving action: the client and user names, the action text and
 * the device ID.
 */
using System;

namespace Zalvira.WCF.Warehouse.Biz
{
    public class ShelvingAction
    {
		public string ClientUsername { get; set; }
        public string Username { get; set; }
        public string Action { get; set; }
        public string DeviceID { get; set; }
    }
}
