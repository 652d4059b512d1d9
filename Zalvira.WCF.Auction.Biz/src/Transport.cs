using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A transport run between buildings.
    /// </summary>
    public class Transport : Poco
    {
        public Transport() : base(true) { }
    }
}
