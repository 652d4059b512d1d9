using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// History entry of a trackable, tagged with its message type.
    /// </summary>
    public class TrackableHistory : History
    {
        [DataMember]
        public TrackableHistoryMessageType MessageType { get; set; }
    }
}
