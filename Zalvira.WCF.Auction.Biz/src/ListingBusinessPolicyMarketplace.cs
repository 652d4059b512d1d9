/*
 * Links a listing business policy to the ID it carries on one marketplace, named by AuctionType.
 * Both plain serializable properties are filled by the constructor or the setters.
 */
using Zalvira.WCF.Core;
using MivoTec.Common.Auction;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class ListingBusinessPolicyMarketplace : Poco
    {
        public ListingBusinessPolicyMarketplace() : base(true) { }
        public ListingBusinessPolicyMarketplace(AuctionTypes auctionType, string externalID) : base(true)
        {
            AuctionType = auctionType;
            ExternalID = externalID;
        }

        #region AuctionType
        [DataMember]
        public AuctionTypes AuctionType { get; set; }
        #endregion

        #region ExternalID
        [DataMember]
        public string ExternalID { get; set; }
        #endregion
    }
}
