/*
 * Sub-states of incomplete products, each serialized by EnumMember with a screen label and a
 * DisplayOrder. DisplayOrder equals the value for the first five members and is the value minus
 * one from AuthenticationNeedsAttention on.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using MivoTec.Common;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Sub-states of incomplete products.
    /// </summary>
    [DataContract]
    public enum ProductIncompleteSubStatus
    {
        [EnumMember, Display(Name = "Incomplete"), DisplayOrder(0)]
        Incomplete = 0,
        [EnumMember, Display(Name = "Auth Unpaid"), DisplayOrder(1)]
        AuthenticationUnpaid = 1,
        /// <summary>
        /// The AuthenticationPaid member is labeled Auth Awaiting Validation.
        /// </summary>
        [EnumMember, Display(Name = "Auth Awaiting Validation"), DisplayOrder(2)]
        AuthenticationPaid = 2,
        [EnumMember, Display(Name = "Auth Complete"), DisplayOrder(3)]
        AuthenticationComplete = 3,
        /// <summary>
        /// AuthenticationIssues is labeled Auth Failed, so its label and name differ.
        /// </summary>
        [EnumMember, Display(Name = "Auth Failed"), DisplayOrder(4)]
        AuthenticationIssues = 4,
        /// <summary>
        /// Shares DisplayOrder 4 with AuthenticationIssues, so their relative order is not fixed.
        /// </summary>
        [EnumMember, Display(Name = "Auth Needs Attention"), DisplayOrder(4)]
        AuthenticationNeedsAttention = 5,
        [EnumMember, Display(Name = "SellHound Awaiting Completion"), DisplayOrder(5)]
        SellHoundAwaitingCompletion = 6,
        [EnumMember, Display(Name = "SellHound Needs Attention"), DisplayOrder(6)]
        SellHoundNeedsAttention = 7,
        [EnumMember, Display(Name = "Descriptions Review"), DisplayOrder(7)]
        DescriptionsReview = 8,
        /// <summary>
        /// None is 9, not 0; the default value 0 is Incomplete.
        /// </summary>
        [EnumMember, Display(Name = "None"), DisplayOrder(8)]
        None = 9,
        /// <summary>
        /// RequestedSellHoundSuggestions is 10 with DisplayOrder 9, so a new member would take 11
        /// and DisplayOrder 10 to keep the same offset.
        /// </summary>
        [EnumMember, Display(Name = "Requested Sell Hound Suggestions"), DisplayOrder(9)]
        RequestedSellHoundSuggestions = 10
    }
}
