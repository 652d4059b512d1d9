/*
 * Tags each AppModuleType value with a short string key and a display name; GetKey reads the key
 * back from the value's AppModuleKeyAttribute through the imported GetAttribute extension.
 */
using MivoTec.Common;
using System;
using System.ComponentModel.DataAnnotations;

namespace Zalvira.WCF.ClientInfo.Biz
{
    public class AppModuleKeyAttribute : Attribute
    {
        public string Key { get; }

        public AppModuleKeyAttribute(string key)
        {
            Key = key;
        }

        public static string GetKey(AppModuleType appModuleType)
        {
            return appModuleType.GetAttribute<AppModuleKeyAttribute>().Key;
        }
    }

    public enum AppModuleType
    {
        /// <summary>
        /// Keys are lowercase and need not match member names; for example, AuctionSgw maps to
        /// "auctionsgw".
        /// </summary>
        [AppModuleKey("nim")]
        [Display(Name = "Inventory Manager")]
        InventoryManager,
        [AppModuleKey("auctions")]
        [Display(Name = "Auctions")]
        Auctions,
        [AppModuleKey("auctionsgw")]
        [Display(Name = "Auctions SGW")]
        AuctionSgw,
    }
}
