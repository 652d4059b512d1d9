using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A report requested from the server (GetReports).
    /// </summary>
    public class AuctionReportRequest : Poco
    {
        public AuctionReportRequest() : base(true) { }
    }
}
