/*
 * Only one job kind exists, value 0, shown as relisting all active, unsold products.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using MivoTec.Common;

namespace Zalvira.WCF.Auction.Biz
{
    [DataContract]
    public enum JobType
    {
        [EnumMember, DisplayOrder(1), Display(Name = "Relist all active, unsold products")]
        RelistAllActiveUnsoldProducts = 0
    }
}
