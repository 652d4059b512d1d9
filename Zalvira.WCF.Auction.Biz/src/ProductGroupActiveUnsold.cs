/*
 * Pairs an active-unsold sub-status with its product count and gives a display label for that
 * pair. Status alone decides equality of two groups.
 */
using System.Runtime.Serialization;
using Zalvira.WCF.Core;
using MivoTec.Common;

namespace Zalvira.WCF.Auction.Biz
{
    public class ProductGroupActiveUnsold : Poco
    {
        #region Hibernate Properties [DataMember]

        [DataMember]
        public ProductActiveUnsoldSubStatus Status { get; set; }

        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public string Name => $"{Status.DisplayName()} ({Count})";

        #endregion

        /// <summary>
        /// Compares Status only, so two groups with different counts still match; null gives false.
        /// </summary>
        public bool EqualsOnStatus(ProductGroupActiveUnsold rhs)
        {
            if (rhs == null)
            {
                return false;
            }

            var auctionStatus = Status;
            var productStatus = rhs.Status;

            return auctionStatus == productStatus;
        }

        public ProductGroupActiveUnsold() : base(true)
        {
        }
    }
}
