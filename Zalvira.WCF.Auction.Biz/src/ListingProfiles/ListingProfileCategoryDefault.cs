using System.Runtime.Serialization;

using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    /// <summary>
    /// Records one category as a profile default. It passes true to the base in both
    /// constructors.
    /// </summary>
    public class ListingProfileCategoryDefault : Poco
    {
        [DataMember]
        public int CategoryID { get; set; }

        public ListingProfileCategoryDefault()
            : base(true)
        { }

        /// <summary>
        /// The parameterless constructor stays for serializers, and this one sets the category
        /// directly.
        /// </summary>
        public ListingProfileCategoryDefault(int categoryID)
            : base(true)
        {
            CategoryID = categoryID;
        }
    }
}
