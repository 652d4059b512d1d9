/*
 * Error sub-statuses for data contracts; Other is 0, but its DisplayOrder of 4 places it after Out
 * of Stock, Shipping and Missing.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using MivoTec.Common;

namespace Zalvira.WCF.Auction.Biz
{
    [DataContract]
    public enum OrderItemErrorSubStatus
    {
        [EnumMember, Display(Name = "Other"), DisplayOrder(4)]
        Other = 0,
        [EnumMember, Display(Name = "Out of Stock"), DisplayOrder(1)]
        OutOfStock = 1,
        [EnumMember, Display(Name = "Shipping"), DisplayOrder(2)]
        Shipping = 2,
        [EnumMember, Display(Name = "Missing"), DisplayOrder(3)]
        Missing = 3
    }
}
