/*
 * Pairs an error sub-status with how many order items have it, and formats that pair as a display
 * label.
 */
using Zalvira.WCF.Core;
using MivoTec.Common;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class OrderItemErrorGroup : Poco
    {
        [DataMember]
        public OrderItemErrorSubStatus Status { get; set; }

        [DataMember]
        public int Count { get; set; }

        [IgnoreDataMember]
        public string Name
        {
            get
            {
                // With Count 3, this gives the status's display name followed by " (3)".
                return string.Format("{0} ({1})", Status.DisplayName(), Count);
            }
        }

        public bool HasItems => Count > 0;

        public OrderItemErrorGroup()
          : base(true)
        {
        }

        /// <summary>
        /// Compares status only, so two groups with different counts still match; a null argument
        /// gives false.
        /// </summary>
        public bool EqualsOnStatus(OrderItemErrorGroup rhs)
        {
            if (rhs == null)
            {
                return false;
            }

            return Status.Equals(rhs.Status);
        }
    }
}
