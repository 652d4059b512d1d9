/*
 * Holds the HTML description template a product uses on one marketplace. It stores a chosen
 * template object, its ID and text, or free custom HTML. Setting the template object copies its ID
 * and text into the other fields, and the text getter falls back to the object's text. ToString
 * picks which HTML applies.
 */
using Zalvira.WCF.Core;
using System.Runtime.Serialization;
using MivoTec.Common.Auction;

namespace Zalvira.WCF.Auction.Biz
{
    public class ProductHtmlTemplate : Zalvira.WCF.Core.Poco
    {
        #region Export
        private AuctionTypes _Marketplace;
        /// <summary>
        /// Nullable, because a record that holds only custom HTML has no template ID.
        /// </summary>
        private int? _HtmlTemplateID;
        private HtmlTemplate _HtmlTemplate;
        private string _HtmlTemplateText;
        private string _CustomHtmlTemplate;
        private int _ProductID;
        #endregion

        #region Hibernate Properties
        [DataMember]
        public AuctionTypes Marketplace
        {
            get { return _Marketplace; }
            set { base.SetProperty(ref _Marketplace, value, "Marketplace"); }
        }
        [DataMember]
        public int? HtmlTemplateID
        {
            get { return _HtmlTemplateID; }
            set { base.SetProperty(ref _HtmlTemplateID, value, "HtmlTemplateID"); }
        }
        [DataMember]
        public HtmlTemplate HtmlTemplate
        {
            get { return _HtmlTemplate; }
            // After storing the object, the setter copies its ID and Template into HtmlTemplateID
            // and HtmlTemplateText so the fields agree. Setting null leaves the earlier ID and
            // text as they were.
            set 
            {
                base.SetProperty(ref _HtmlTemplate, value, "HtmlTemplate");

                if (_HtmlTemplate != null)
                {
                    this.HtmlTemplateID = _HtmlTemplate.HtmlTemplateID;
                    this.HtmlTemplateText = _HtmlTemplate.Template;
                }
            }
        }
        [DataMember]
        public string HtmlTemplateText
        {
            get
            {
                // Null or empty stored text falls back to the linked template's text, so text is
                // read live while no copy has been made.
                if (string.IsNullOrEmpty(_HtmlTemplateText) && this.HtmlTemplate != null)
                {
                    return this.HtmlTemplate.Template;
                }

                return _HtmlTemplateText;
            }
            set { SetProperty(ref _HtmlTemplateText, value, "HtmlTemplateText"); }
        }
        [DataMember]
        public string CustomHtmlTemplate
        {
            get
            {
                return _CustomHtmlTemplate;
            }
            set
            {
                this.SetProperty(ref _CustomHtmlTemplate, value, "CustomHtmlTemplate");
            }
        }
        /// <summary>
        /// Excluded from data-contract serialization, so the product link is not sent with the
        /// template.
        /// </summary>
        [IgnoreDataMember]
        public int ProductID
        {
            get { return _ProductID; }
            set { SetProperty(ref _ProductID, value, "ProductID"); }
        }
        #endregion

        public ProductHtmlTemplate()
            : base(true) { }

        public ProductHtmlTemplate(AuctionTypes marketplace, int htmlTemplateID)
            : base (true)
        {
            Marketplace = marketplace;
            HtmlTemplateID = htmlTemplateID;
        }

        public ProductHtmlTemplate(AuctionTypes marketplace, int htmlTemplateID, string htmlTemplate)
            : base(true)
        {
            Marketplace = marketplace;
            HtmlTemplateID = htmlTemplateID;
            HtmlTemplateText = htmlTemplate;
        }

        public ProductHtmlTemplate(AuctionTypes marketplace, int htmlTemplateID, string htmlTemplate, int productID)
            : base(true)
        {
            Marketplace = marketplace;
            HtmlTemplateID = htmlTemplateID;
            HtmlTemplateText = htmlTemplate;
            ProductID = productID;
        }

        public ProductHtmlTemplate(AuctionTypes marketplace, HtmlTemplate template)
            : base(true)
        {
            Marketplace = marketplace;
            // Assigned through the property so the template's ID and text are copied as well.
            this.HtmlTemplate = template;
        }

        public ProductHtmlTemplate(AuctionTypes marketplace, string customHtmlTemplate)
            : base(true)
        {
            Marketplace = marketplace;
            CustomHtmlTemplate = customHtmlTemplate;
        }

        public ProductHtmlTemplate(AuctionTypes marketplace, string customHtmlTemplate, int productID)
            : base(true)
        {
            Marketplace = marketplace;
            CustomHtmlTemplate = customHtmlTemplate;
            ProductID = productID;
        }

        #region Methods

        /// <summary>
        /// Custom HTML wins when it is non-empty. Otherwise the template text is returned: for
        /// example, Custom "" with Template "&lt;p&gt;x&lt;/p&gt;" gives "&lt;p&gt;x&lt;/p&gt;".
        /// The result can be null when neither is set.
        /// </summary>
        public override string ToString()
        {
            if(string.IsNullOrEmpty(CustomHtmlTemplate))
            {
                return this.HtmlTemplateText;
            }

            return CustomHtmlTemplate;
        }
        #endregion
    }
}
