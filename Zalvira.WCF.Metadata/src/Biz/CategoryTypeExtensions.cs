/*
 * Maps a marketplace to the category tree its listings use, for callers that know the marketplace
 * but need a CategoryType.
 */
using MivoTec.Common.Auction;
using System;

namespace Zalvira.WCF.Metadata.Biz
{
    public static class CategoryTypeExtensions
    {
        /// <summary>
        /// The category tree a marketplace lists into; a marketplace with no tree throws.
        /// </summary>
        public static CategoryType ToCategoryType(this AuctionTypes marketplace)
        {
            // Sgw is an alias of SortGeek, so Shopgoodwill gets that tree. Belrifen and WebAuction
            // share the Auction tree.
            switch (marketplace)
            {
                case AuctionTypes.Ebay:
                    return CategoryType.Ebay;
                case AuctionTypes.Shopgoodwill:
                    return CategoryType.Sgw;
                case AuctionTypes.Shopify:
                    return CategoryType.Shopify;
                case AuctionTypes.GWF:
                    return CategoryType.GoWholesaleFirst;
                case AuctionTypes.Belrifen:
                case AuctionTypes.WebAuction:
                    return CategoryType.Auction;
                default:
                    throw new ArgumentException($"{marketplace} has no category tree.", nameof(marketplace));
            }
        }
    }
}
