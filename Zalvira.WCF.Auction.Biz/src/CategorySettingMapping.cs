using System.Runtime.Serialization;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata.Biz;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Links a category setting to one external category id for a given category type.
    /// </summary>
    public class CategorySettingMapping : Poco
    {
        #region Model properties
        /// <summary>
        /// The parent category setting id
        /// </summary>
        [DataMember]
        public int CategorySettingID { get; set; }

        /// <summary>
        /// The type of category
        /// </summary>
        [DataMember]
        public CategoryType CategoryType { get; set; }

        /// <summary>
        /// The id of the category for the type (i.e. for CategoryType.Ebay, this would be the eBay category id)
        /// </summary>
        [DataMember]
        public long ExternalCategoryID { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Required by the Data Access Layer
        /// </summary>
        public CategorySettingMapping() : base(true) { }
        #endregion
    }
}
