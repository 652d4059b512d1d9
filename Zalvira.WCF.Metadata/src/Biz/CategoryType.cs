using MivoTec.Common;
using System.ComponentModel.DataAnnotations;

namespace Zalvira.WCF.Metadata.Biz
{
    /// <summary>
    /// Category trees. Members naming the same tree are aliases with one value (so
    /// Enum.GetValues lists such a value once per name).
    /// </summary>
    public enum CategoryType
    {
        [Display(Name = "None")]
        None = 0,

        /// <summary>
        /// The account's own tree, which holds the Leaf links to the marketplace trees.
        /// </summary>
        [Display(Name = "Neatoscan")]
        [DisplayOrder(1)]
        Neatoscan = 1,
        Neatoscanning = Neatoscan,
        Product = Neatoscan,

        [Display(Name = "eBay")]
        [DisplayOrder(2)]
        Ebay = 2,
        eBay = Ebay,

        /// <summary>
        /// shopgoodwill.com
        /// </summary>
        [Display(Name = "SGW")]
        [DisplayOrder(3)]
        SortGeek = 3,
        Sgw = SortGeek,
        Portal = SortGeek,

        [Display(Name = "Shopify")]
        [DisplayOrder(4)]
        Shopify = 4,

        [Display(Name = "GoodwillFinds")]
        [DisplayOrder(5)]
        GoWholesaleFirst = 5,

        /// <summary>
        /// The account's own auction site; its listings may use a non-leaf category.
        /// </summary>
        [Display(Name = "Auction")]
        [DisplayOrder(6)]
        Auction = 6,

        [Display(Name = "Neatoscan Cache")]
        NeatoscanCache = 7,
    }
}
