/*
 * Links a product to a category: an internal category number, a category type and an external ID
 * kept as trimmed text. Properties write through the base class's SetProperty. The public
 * constructors take the category as either a marketplace value or a CategoryType, and the
 * marketplace form converts and then chains to the CategoryType form.
 */
using System;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata.Biz;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class ProductCategory : Zalvira.WCF.Core.Poco
    {
        #region Export
        private int _ProductCategoryID;
        private int _ZalviraCategoryID;
        private Metadata.Biz.CategoryType _CategoryType;
        private string _ExternalID;
        #endregion

        #region Hibernate Properties
        [DataMember]
        public int ProductCategoryID
        {
            get { return _ProductCategoryID; }
            set { base.SetProperty(ref _ProductCategoryID, value, "ProductCategoryID"); }
        }
        [DataMember]
        public int ZalviraCategoryID
        {
            get { return _ZalviraCategoryID; }
            set { base.SetProperty(ref _ZalviraCategoryID, value, "ZalviraCategoryID"); }
        }
        [DataMember]
        public Metadata.Biz.CategoryType CategoryType
        {
            get { return _CategoryType; }
            set { base.SetProperty(ref _CategoryType, value, "CategoryType"); }
        }
        [DataMember]
        public string ExternalID
        {
            // The getter never returns null: a null field reads as "", and other values are
            // trimmed again on read.
            get { return _ExternalID != null ? _ExternalID.Trim() : ""; }
            // The value is trimmed before it is stored, so " 123 " is kept as "123"; a null value
            // stays null in the field.
            set { base.SetProperty(ref _ExternalID, value?.Trim(), "ExternalID"); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Nhibernate-only constructor. Internal use only
        /// </summary>
        public ProductCategory()
            : base(true)
        {
        }

        /// <summary>
        /// The marketplace value is mapped through its ToCategoryType extension, and the result
        /// goes to the CategoryType constructor.
        /// </summary>
        public ProductCategory(MivoTec.Common.Auction.AuctionTypes marketplace, int zalviraCategoryID, long externalID)
            : this(marketplace.ToCategoryType(), zalviraCategoryID, externalID)
        { }

        public ProductCategory(Metadata.Biz.CategoryType categoryType, int zalviraCategoryID, long externalID)
            : base(true)
        {
            CategoryType = categoryType;
            ZalviraCategoryID = zalviraCategoryID;
            // The numeric external ID is stored as its decimal text, so 42 becomes "42", and then
            // passes through the trimming setter.
            ExternalID = externalID.ToString();
        }
        #endregion
    }    
}
