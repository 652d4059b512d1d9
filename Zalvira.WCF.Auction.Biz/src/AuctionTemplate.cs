using System.Runtime.Serialization;
using MivoTec.Common.Auction;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// An account's label or document template (item tags, warehouse labels, packing slips, ...).
    /// </summary>
    public class AuctionTemplate : Poco
    {
        public AuctionTemplate() : base(true) { }

        [DataMember]
        public TemplateTypes TemplateType { get; set; }

        [DataMember]
        public string Template { get; set; }
    }
}
