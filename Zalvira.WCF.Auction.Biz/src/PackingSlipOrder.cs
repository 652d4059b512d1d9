/*
 * Pairs an order item with the text key used to order it on packing slips; neither property is
 * marked DataMember.
 */
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    public class PackingSlipOrder : Poco
    {
        public OrderItem OrderItem { get; set; }

        public string SortOrder { get; set; }

        public PackingSlipOrder()
          : base(true)
        {
        }
    }
}
