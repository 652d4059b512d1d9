using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace MivoTec.Common.Auction
{
    /// <summary>
    /// List of custom auction styles
    /// </summary>
    [DataContract]
    public enum AuctionStyles
    {
        /// <summary>
        /// Invalid
        /// </summary>
        [Display(Name = "Invalid")]
        [DisplayOrder(0)]
        [EnumMember]
        Invalid,
        /// <summary>
        /// A standard auction
        /// </summary>
        [Display(Name = "Standard Auction")]
        [DisplayOrder(0)]
        [EnumMember]
        Auction,
        /// <summary>
        /// A standard auction with a Buy-It
        /// Now option
        /// </summary>
        [Display(Name = "Auction, with Buy-it-now option")]
        [DisplayOrder(1)]
        [EnumMember]
        AuctionWithBIN,
        /// <summary>
        /// A buy it now
        /// (fixed price) only
        /// </summary>
        [Display(Name = "Buy-it-now, fixed price only")]
        [DisplayOrder(2)]
        [EnumMember]
        BINOnly,
        None = Invalid,
        Standard = Auction,
        Reserve = AuctionWithBIN,
        FixedPrice = BINOnly
    }
}
