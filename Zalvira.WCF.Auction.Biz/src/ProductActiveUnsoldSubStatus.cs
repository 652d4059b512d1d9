/*
 * Sub-states of active unsold products, serialized by EnumMember and labeled for screens.
 * ReadyToPick is 0, so an unset value reads as ReadyToPick.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using MivoTec.Common;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// DisplayOrder lists ActionRequired before ReadyToPick.
    /// </summary>
    [DataContract]
    public enum ProductActiveUnsoldSubStatus
    {
        [EnumMember, Display(Name = "Ready to Pick"), DisplayOrder(2)]
        ReadyToPick = 0,
        [EnumMember, Display(Name = "Action Required"), DisplayOrder(1)]
        ActionRequired = 1,
        [EnumMember, Display(Name = "Clear"), DisplayOrder(3)]
        Clear = 2,
        [EnumMember, Display(Name = "First Active"), DisplayOrder(4)]
        FirstActive = 3
    }
}
