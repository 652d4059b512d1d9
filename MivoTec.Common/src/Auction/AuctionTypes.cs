using MivoTec.Common.Payment;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace MivoTec.Common.Auction
{
    /// <summary>
    /// List of AuctionTypes
    ///
    /// Note: If you add a marketplace here, you MUST create a corresponding
    /// entry in MarketplaceTypes, which have the additional attribute structure
    /// around the marketplaces, as well as DisplayOrder.
    /// </summary>
    [DataContract]
    public enum AuctionTypes
    {
        /// <summary>
        /// Belrifen's private marketplace
        /// </summary>
        [Display(Name = "Belrifen")]
        [DisplayOrder(1)]
        [EnumMember]
        Belrifen,
        /// <summary>
        /// eBay sales channel
        /// </summary>
        [Display(Name = "eBay")]
        [PaymentExtension(PaymentServiceType.EbayAuction)]
        [DisplayOrder(3)]
        [EnumMember]
        [MarketplaceType(MarketplaceTypes.eBayAuction)]
        Ebay,
        /// <summary>
        /// ShopGoodWill.com sales channel
        /// </summary>
        [Display(Name = "shopgoodwill.com")]
        [PaymentExtension(PaymentServiceType.Shopgoodwill)]
        [DisplayOrder(2)]
        [EnumMember]
        [MarketplaceType(MarketplaceTypes.ShopGoodWill)]
        Shopgoodwill,
        /// <summary>
        /// Shopify App for Auctions
        /// </summary>
        [Display(Name = "Shopify")]
        [DisplayOrder(4)]
        [EnumMember]
        [MarketplaceType(MarketplaceTypes.ShopifyAuctions)]
        Shopify,
        /// <summary>
        /// Unlike the members above it, this one has no PaymentExtension attribute, and no doc
        /// comment.
        /// </summary>
        [Display(Name = "GoodwillFinds")]
        [DisplayOrder(5)]
        [EnumMember]
        [MarketplaceType(MarketplaceTypes.GWF)]
        GWF,
        [Display(Name = "Amazon US")]
        [DisplayOrder(6)]
        [EnumMember]
        [MarketplaceType(MarketplaceTypes.AmazonUS)]
        AmazonUS,
        [Display(Name = "Amazon CA")]
        [DisplayOrder(7)]
        [EnumMember]
        [MarketplaceType(MarketplaceTypes.AmazonCA)]
        AmazonCA,
        [Display(Name = "NewEgg")]
        [DisplayOrder(8)]
        [EnumMember]
        NewEgg,
        [Display(Name = "Web Auction")]
        [DisplayOrder(9)]
        [EnumMember]
        WebAuction,
        [Display(Name = "shopgoodwill.com fixed price")]
        [DisplayOrder(10)]
        [EnumMember]
        SgwFixed,
        [Display(Name = "None")]
        [EnumMember]
        NONE = -1,
        [Display(Name = "eBay fixed price")]
        [EnumMember]
        BinFixed = 11,
        [Display(Name = "eBay store")]
        [EnumMember]
        Store = 12,
        [Display(Name = "Peer2Peer")]
        [EnumMember]
        Peer2Peer = 13,
        [Display(Name = "Online auction")]
        [EnumMember]
        Online = 14,
        [Display(Name = "Live event")]
        [EnumMember]
        LiveEvent = 15,
        [Display(Name = "Warehouse sale")]
        [EnumMember]
        WarehouseSale = 16,

        // Other names that callers give the same marketplaces.
        None = NONE,
        eB = Ebay,
        eBay = Ebay,
        eBayAuction = Ebay,
        Auction = Ebay,
        FixedPrice = BinFixed,
        eBayFixedPrice = BinFixed,
        AH = Shopgoodwill,
        Sgw = Shopgoodwill,
        SGW = Shopgoodwill,
        EbayManaged = Shopgoodwill,
        Belrifen_GoodwillWarehouse = Shopgoodwill,
        SellHound = Shopgoodwill,
        GoodwillFinds = GWF,
        Goodwill = GWF,
    }
}
