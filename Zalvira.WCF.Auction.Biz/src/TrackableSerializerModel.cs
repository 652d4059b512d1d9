using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// One entry of a container's contents: TrackableType "Item" fills ItemObject, "Container"
    /// fills ContainerObject.
    /// </summary>
    [Serializable]
    public class TrackableSerializerModel
    {
        [DataMember]
        public string TrackableType { get; set; }

        [DataMember]
        public Item ItemObject { get; set; }

        [DataMember]
        public Container ContainerObject { get; set; }
    }
}
