/*
 * Lists the decision tree kinds as a data contract enum, with a label on each member.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace MivoTec.Common
{
    [DataContract]
    public enum DecisionTreeTypes
    {
        [EnumMember]
        [Display(Name = "Unknown")]
        Unknown = 0,

        [EnumMember]
        [Display(Name = "Accept / Reject")]
        AcceptReject = 1,

        [EnumMember]
        [Display(Name = "FBM Repricing")]
        FBMRepricing = 2,

        [EnumMember]
        [Display(Name = "FBA Repricing")]
        FBARepricing = 3,

        /// <summary>
        /// FBMSubscription is labelled just "Subscription" while FBASubscription is "Subscription
        /// FBA", so labels and member names do not line up.
        /// </summary>
        [EnumMember]
        [Display(Name = "Subscription")]
        FBMSubscription = 4,

        [EnumMember]
        [Display(Name = "Buyback")]
        Buyback = 5,

        /// <summary>
        /// Values skip 6 to 9 and 12; casting one of those numbers gives an unnamed value whose
        /// DisplayName() is the number itself.
        /// </summary>
        [EnumMember]
        [Display(Name = "Subscription FBA")]
        FBASubscription = 10,

        [EnumMember]
        [Display(Name = "Shipping Rules")]
        ShippingRules = 11,

        [EnumMember]
        [Display(Name = "Shipping Option Rules")]
        ShippingOptionRules = 13,

        [EnumMember]
        [Display(Name = "Accept / Reject Destinations")]
        AcceptRejectDestinations = 14
    }
}
