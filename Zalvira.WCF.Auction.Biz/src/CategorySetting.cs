using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Settings for one category, holding its custom listing attributes and its per-site external
    /// category mappings.
    /// </summary>
    public class CategorySetting : Poco
    {
        #region Navigation properties
        private NavigationObject<List<CustomAttribute>> _CustomAttributes;
        #endregion

        #region Model properties
        /// <summary>
        /// Primary key
        /// </summary>
        [DataMember]
        public int CategorySettingID { get; set; }

        /// <summary>
        /// The setting's category id
        /// </summary>
        [DataMember]
        public int ZalviraCategoryID { get; set; }

        /// <summary>
        /// A breadcrumb of category names (e.g. baseball cards/cards)
        /// This is for display purposes only for displaying in in the UI
        /// </summary>
        [DataMember]
        public string Breadcrumb { get; set; }

        /// <summary>
        /// The custom attributes associated with this category
        /// </summary>
        [DataMember]
        public NavigationObject<List<CustomAttribute>> CustomAttributes
        {
            get
            {
                // The list is created on first read, so callers can add to it without a null
                // check.
                if (_CustomAttributes == null) _CustomAttributes = new List<CustomAttribute>();
                return _CustomAttributes;
            }
            set
            {
                // Null is rejected so the lazy default in the getter is the only way the backing
                // field stays unset.
                if (value == null) throw new ArgumentNullException(nameof(value));
                SetProperty(ref _CustomAttributes, value, nameof(CustomAttributes));
            }
        }

        /// <summary>
        /// External category mappings (one per external eBay site)
        /// </summary>
        [DataMember]
        public List<CategorySettingMapping> CategoryMappings { get; set; } = new List<CategorySettingMapping>();
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public CategorySetting() : base(true) { }

        /// <summary>
        /// The minimum constructor for navigation
        /// </summary>
        /// <param name="categorySettingID">The id of the category setting</param>
        public CategorySetting(int categorySettingID) : base(true) { this.CategorySettingID = categorySettingID; }

        /// <summary>
        /// Constructor based on the required fields
        /// </summary>
        /// <param name="categorySettingID">The managed id</param>
        /// <param name="zalviraCategoryID">The category id</param>
        /// <param name="breadcrumb">The breadcrumb text</param>
        public CategorySetting(
            int categorySettingID,
            int zalviraCategoryID,
            string breadcrumb
        ) : base(true)
        {
            this.CategorySettingID = categorySettingID;
            this.ZalviraCategoryID = zalviraCategoryID;
            Breadcrumb = breadcrumb;
        }
        #endregion

        /// <summary>
        /// Compiles a CategorySetting and includes inherited data
        /// </summary>
        /// <param name="categorySetting"></param>
        /// <param name="category">The current category</param>
        /// <param name="categorySettings">The category settings</param>
        /// <returns>A CategorySetting and includes inherited data</returns>
        public static CategorySetting CompileIncludeInheritedData(
            CategorySetting categorySetting,
            Metadata.Biz.Category category,
            IEnumerable<CategorySetting> categorySettings
        )
        {
            // A category without a setting still gets an empty one here, so it can carry inherited
            // attributes.
            if (categorySetting == null)
            {
                categorySetting = new CategorySetting()
                {
                    ZalviraCategoryID = category.CategoryID
                };
            }

            // At the root there is nothing left to inherit, so the setting is returned as it
            // stands.
            if (category.Parent == null) { return categorySetting; }

            // Only the first setting matching the parent's category id is used; any duplicates are
            // ignored.
            CategorySetting cs = categorySettings.FirstOrDefault(s => s.ZalviraCategoryID == category.Parent.CategoryID);

            if (cs == null)
            {
                cs = new CategorySetting();
                cs.ZalviraCategoryID = category.Parent.CategoryID;
            }

            // Recursion is depth-first, so the parent's list already includes everything inherited
            // from above.
            CategorySetting parentCategorySetting = CompileIncludeInheritedData(
                cs,
                category.Parent,
                categorySettings
            );

            // categorySetting was replaced when null above, so this branch does not run with the
            // shown code.
            if (categorySetting == null) { return parentCategorySetting; }

            // The setting passed in must belong to the category passed in, or the merge would go
            // to the wrong category.
            if (categorySetting.ZalviraCategoryID != category.CategoryID)
            {
                //This should never happen
                throw new ArgumentException(
                    $"{nameof(category.CategoryID)} is {category.CategoryID} but the {nameof(Zalvira.WCF.Auction.Biz.CategorySetting)} has {nameof(categorySetting.ZalviraCategoryID)} {categorySetting.ZalviraCategoryID}."
                );
            }

            // The attributes are appended to a copy, so the settings passed in keep their own lists
            // and a second run adds nothing twice.
            categorySetting = new CategorySetting(categorySetting.CategorySettingID, categorySetting.ZalviraCategoryID, categorySetting.Breadcrumb)
            {
                CustomAttributes = new List<CustomAttribute>(categorySetting.CustomAttributes.Value),
                CategoryMappings = categorySetting.CategoryMappings
            };
            foreach (var value in parentCategorySetting.CustomAttributes.Value)
            {
                categorySetting.CustomAttributes.Value.Add(value);
            }

            return categorySetting;
        }
    }
}
