/*
 * Kinds of document template, from packing slip to shipping label, each with a display name and
 * data-contract serialization.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace MivoTec.Common.Auction
{
    [DataContract]
    public enum TemplateTypes
    {
        [Display(Name = "Packing Slip")]
        [EnumMember]
        PackingSlip,
        [Display(Name = "Pick List")]
        [EnumMember]
        PickList,
        [Display(Name = "Item Tag")]
        [EnumMember]
        ItemTag,
        [Display(Name = "Warehouse Label")]
        [EnumMember]
        WarehouseLabel,
        [Display(Name = "Unsold Pick List")]
        [EnumMember]
        UnsoldPicklist,
        [Display(Name = "Shipping Label")]
        [EnumMember]
        ShippingLabel
    }
}
