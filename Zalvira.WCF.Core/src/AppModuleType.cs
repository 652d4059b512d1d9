/*
 * Lists the app modules an account can have, each tagged with a lowercase key and a display name.
 * Members take implicit values in declaration order, so inserting one changes the numbers of every
 * member after it.
 */
using System.ComponentModel.DataAnnotations;

namespace Zalvira.WCF.Core
{
    /// <summary>
    /// Modules an account can have installed (NeatokenData.AppModulesInstalled). Each member needs a
    /// unique AppModuleKey, because GetModuleTypeFromKey reads every value.
    /// </summary>
    public enum AppModuleType
    {
        /// <summary>
        /// Unknown comes first, so it has the value 0 and is what default(AppModuleType) holds.
        /// </summary>
        [AppModuleKey("unknown")]
        [Display(Name = "Unknown")]
        Unknown,
        [AppModuleKey("auctions")]
        [Display(Name = "Auctions")]
        Auctions,
        /// <summary>
        /// Keys only need to differ as whole strings: "auctions", "auctionsgw" and "auction" are
        /// distinct even though one starts with another.
        /// </summary>
        [AppModuleKey("auctionsgw")]
        [Display(Name = "Auctions SGW")]
        AuctionSgw,
        [AppModuleKey("auctionshopify")]
        [Display(Name = "Auctions Shopify")]
        AuctionsShopify,
        [AppModuleKey("auctiongwf")]
        [Display(Name = "Auctions GoodwillFinds")]
        AuctionsGWF,
        [AppModuleKey("auction")]
        [Display(Name = "Auction")]
        Auction,
        [AppModuleKey("kodepage")]
        [Display(Name = "KodePage")]
        KodePage,
        [AppModuleKey("portal")]
        [Display(Name = "Portal")]
        Portal,
        [AppModuleKey("poc")]
        [Display(Name = "POC")]
        POC,
        [AppModuleKey("photography")]
        [Display(Name = "Photography")]
        Photography,
        [AppModuleKey("receiving")]
        [Display(Name = "Receiving")]
        Receiving,
        [AppModuleKey("manage")]
        [Display(Name = "Manage")]
        Manage,
        [AppModuleKey("ebaylisting")]
        [Display(Name = "eBay Listing")]
        EBayListing,
        [AppModuleKey("playerinventoryv1")]
        [Display(Name = "Player Inventory V1")]
        PlayerInventoryV1,
        [AppModuleKey("wh_externalbarcodes")]
        [Display(Name = "External Barcodes")]
        wh_ExternalBarcodes,
    }
}
