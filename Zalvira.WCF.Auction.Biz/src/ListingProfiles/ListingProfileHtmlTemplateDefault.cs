/*
 * Pairs a marketplace with an optional HTML template ID as a listing profile default. Both
 * constructors pass true to the base class.
 */
using System.Runtime.Serialization;

using Zalvira.WCF.Core;

using MivoTec.Common.Auction;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    public class ListingProfileHtmlTemplateDefault : Poco
    {
        public ListingProfileHtmlTemplateDefault()
            : base(true)
        { }

        public ListingProfileHtmlTemplateDefault(AuctionTypes marketplace, int? htmlTemplateID)
            : base(true)
        {
            Marketplace = marketplace;
            HtmlTemplateID = htmlTemplateID;
        }

        [DataMember]
        public AuctionTypes Marketplace { get; set; }

        /// <summary>
        /// A null value is allowed and stored as given.
        /// </summary>
        [DataMember]
        public int? HtmlTemplateID { get; set; }
    }
}
