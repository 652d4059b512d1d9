using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A marketplace notification queued for a listing (bid, buy-now, payment, cancellation, ...).
    /// A listing's messages are kept in the order they arrived.
    /// </summary>
    public class QueuedMessage : Poco
    {
        public QueuedMessage() : base(true) { }

        [DataMember]
        public QueuedMessageType MessageType { get; set; }

        /// <summary>
        /// Days added to the payment deadline by a PaymentExtended message.
        /// </summary>
        [DataMember]
        public int ExtensionDays { get; set; }
    }
}
