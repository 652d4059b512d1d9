/*
 * Job lifecycle states with display names and orders; Queued is 0, so an unset status reads as
 * queued.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using MivoTec.Common;

namespace Zalvira.WCF.Auction.Biz
{
    [DataContract]
    public enum JobStatus
    {
        [EnumMember, DisplayOrder(1), Display(Name = "Queued")]
        Queued = 0,
        [EnumMember, DisplayOrder(2), Display(Name = "Running")]
        Running = 1,
        [EnumMember, DisplayOrder(3), Display(Name = "Done")]
        Done = 2,
        /// <summary>
        /// The member is named Error, but its display name is "Errored", so UI text and code names
        /// differ.
        /// </summary>
        [EnumMember, DisplayOrder(4), Display(Name = "Errored")]
        Error = 3,
    }
}
