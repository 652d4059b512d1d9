namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles
{
    using System;
    using System.Collections.Generic;
    using MivoTec.Common.Auction;
    using Zalvira.WCF.Auction.Biz;
    using Zalvira.UI.ViewModels;

    /// <summary>
    /// A View Model class used for viewing, editing and creating <see cref="ListingProfileHtmlTemplateDefaultViewModel"/>
    /// </summary>
    public class ListingProfileHtmlTemplateDefaultViewModel : ViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListingProfileHtmlTemplateDefaultViewModel"/> class.
        /// </summary>
        public ListingProfileHtmlTemplateDefaultViewModel(AuctionTypes marketplace, IReadOnlyList<HtmlTemplate> htmlTemplates)
        {
            // This overwrites the eBay initializer, so the marketplace passed in always wins.
            this.Marketplace = marketplace;
            // The list is kept as given and is not copied. SelectedHtmlTemplate starts null and is
            // not checked against these options.
            this.HtmlTemplateOptions = htmlTemplates ?? throw new ArgumentNullException(nameof(htmlTemplates));
        }

        /// <summary>
        /// Gets the marketplace.
        /// </summary>
        public AuctionTypes Marketplace { get; } = AuctionTypes.eBay;

        /// <summary>
        /// Gets a collection of all the options the user can pick from for this marketplace.
        /// </summary>
        public IReadOnlyList<HtmlTemplate> HtmlTemplateOptions { get; }

        /// <summary>
        /// Gets or sets which <see cref="HtmlTemplate"/> has been selected for this marketplace.
        /// </summary>
        public HtmlTemplate SelectedHtmlTemplate { get; set; }
    }
}
