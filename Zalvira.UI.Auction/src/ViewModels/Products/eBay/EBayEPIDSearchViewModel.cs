/*
 * Dialog that searches the eBay catalog either by keywords or by GTIN and MPN, optionally narrowed
 * to a category from the product category tree. The refresh command stores the raw
 * ProductSearchResponse in SearchResults; the select command then fetches the full product for
 * SelectedItem's EPID and closes the dialog with it, while cancel closes with no result. The
 * constructor builds the category child view model first, because SetCategory navigates it, and
 * creates the commands last.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalvira.Biz.Barcodes;
using Zalvira.Rest.eBay.Commerce.Catalog.Models;
using Zalvira.UI.Auction.ViewModels.Products.Snippets;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.WCF.Metadata.Categories;
using Product = Zalvira.Rest.eBay.Commerce.Catalog.Models.Product;

namespace Zalvira.UI.Auction.ViewModels.Products.eBay
{
    public class EBayEPIDSearchViewModel : DialogViewModel<Product>
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ICategoryTree categoryTree;

        private CategorySelectionViewModel _NeatoscanCategorySelectionViewModel;
        public CategorySelectionViewModel NeatoscanCategorySelectionViewModel
        {
            get { return this._NeatoscanCategorySelectionViewModel; }
            // Setting null passes the current child to RegisterChildViewModel with false before
            // the field is replaced; non-null values are stored without that call, and only the
            // constructor assigns this property.
            private set
            {   
                if (value is null)
                {
                    this.RegisterChildViewModel(this.NeatoscanCategorySelectionViewModel, false);
                }

                this.SetProperty(ref this._NeatoscanCategorySelectionViewModel, value);
            }
        }

        private string _Keywords;

        public override string DialogTitle => "eBay Product Search";

        public string Keywords
        {
            get { return this._Keywords; }
            set { this.SetProperty(ref this._Keywords, value); }
        }

        private string _Gtin;

        public string Gtin
        {
            get { return this._Gtin; }
            set { this.SetProperty(ref this._Gtin, value); }
        }

        private string _Mpn;

        public string Mpn
        {
            get { return this._Mpn; }
            set { this.SetProperty(ref this._Mpn, value); }
        }

        private bool _KeywordSearch;
        public bool KeywordSearch
        {
            get { return this._KeywordSearch; }
            set { this.SetProperty(ref this._KeywordSearch, value); }
        }

        private bool _IdentifierSearch;
        public bool IdentifierSearch
        {
            get { return this._IdentifierSearch; }
            set { this.SetProperty(ref this._IdentifierSearch, value); }
        }

        private ProductSummary _SelectedItem;
        public ProductSummary SelectedItem
        {
            get { return this._SelectedItem; }
            set { this.SetProperty(ref this._SelectedItem, value); }
        }

        private Product _SelectedProduct;
        public Product SelectedProduct
        {
            get { return this._SelectedProduct; }
            set { this.SetProperty(ref this._SelectedProduct, value); }
        }

        private ProductSearchResponse _SearchResults;
        public ProductSearchResponse SearchResults
        {
            get { return this._SearchResults; }
            set { this.SetProperty(ref this._SearchResults, value); }
        }

        public AsyncCommand SelectCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand ClearCommand { get; }
        public AsyncCommand RefreshCommand { get; }

        public EBayEPIDSearchViewModel(IAuctionServiceClient auctionServiceClient,
            ICategoryTree categoryTree,
            int? categoryID = null,
            string keywords = null,
            string gtin = null,
            string mpn = null)
            {
                // Both services are required; the optional arguments only prefill the dialog.
                this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
                this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));

                var rootCategory = this.categoryTree.GetRootCategory(CategoryType.Product);

                this.NeatoscanCategorySelectionViewModel = new CategorySelectionViewModel(rootCategory)
                {
                    AllowNonLeafSelections = true
                };

                // This default is overwritten below; the final mode depends only on whether a GTIN
                // or MPN was passed.
                this.KeywordSearch = true;

                // An ID missing from the tree is ignored by SetCategory, leaving the selector as
                // it was.
                if (categoryID != null)
                {
                    this.SetCategory((int)categoryID);
                }

                this.Gtin = gtin;
                this.Keywords = keywords;
                this.Mpn = mpn;

                // A GTIN or MPN switches the dialog to identifier search and turns KeywordSearch off,
                // because RefreshCommandExecuteAsync checks it first.
                if (gtin != null || mpn != null)
                {
                    this.KeywordSearch = false;
                    this.IdentifierSearch = true;
                }
                else
                {
                    this.KeywordSearch = true;
                }

                this.CancelCommand = new RelayCommand(this.CancelCommandExecute);
                this.RefreshCommand = new AsyncCommand(this.RefreshCommandExecuteAsync);
                this.SelectCommand = new AsyncCommand(this.SelectCommandExecuteAsync);
                this.ClearCommand = new RelayCommand(this.ClearCommandExecute);
            }

        /// <summary>
        /// Looks the ID up from the product root rather than from the selector; an ID with no match
        /// does nothing.
        /// </summary>
        public void SetCategory(int categoryID)
        {
            var rootCategory = this.categoryTree.GetRootCategory(CategoryType.Product);
            
            var foundCategory = rootCategory.Find(categoryID);
                        
            if(foundCategory != null)
            {
                this.NeatoscanCategorySelectionViewModel.NavigateToCategory(foundCategory);
            }            
        }

        /// <summary>
        /// With no category selected, the search runs without a category. KeywordSearch is
        /// checked first; otherwise the search uses the GTIN and MPN.
        /// </summary>
        public async Task RefreshCommandExecuteAsync()
        {
            if (this.KeywordSearch)
            {
                // ExternalID is sent as a string, or null when no category is selected; keywords
                // go in the last argument and the identifier arguments stay null.
                var searchResponse = await this.auctionServiceClient.GetEbayProductSearchResponse(null, this.NeatoscanCategorySelectionViewModel.SelectedCategory?.ExternalID.ToString(),
                    null, null, null, null, null,
                    this.Keywords);

                this.SearchResults = searchResponse;
                return;
            }

            // Reached whenever KeywordSearch is false, whatever IdentifierSearch holds; Gtin and
            // Mpn fill the fourth and sixth arguments and keywords are left out.
            var searchResponseIdentifiers = await this.auctionServiceClient.GetEbayProductSearchResponse(null, this.NeatoscanCategorySelectionViewModel.SelectedCategory?.ExternalID.ToString(),
                    null, this.Gtin, null, this.Mpn, null,
                    null);

            this.SearchResults = searchResponseIdentifiers;
        }

        private async Task SelectCommandExecuteAsync()
        {
            // SelectedItem must be set before this runs, since its Epid is read directly; the full
            // product is fetched before the dialog closes.
            this.SelectedProduct = await this.auctionServiceClient.GetEbayProductResponseAsync(this.SelectedItem.Epid);

            // False plus the product is how this dialog returns a choice; CancelCommandExecute
            // passes true and null.
            this.OnCloseDialogRequest(false, this.SelectedProduct);
        }

        private void CancelCommandExecute(object obj)
        {
            this.OnCloseDialogRequest(true, null);
        }

        private void ClearCommandExecute(object obj)
        {
            // Fields are reset to empty strings, not null, and the search mode, results and
            // selected item are left unchanged.
            this.Keywords = "";
            this.Mpn = "";
            this.Gtin = "";
            // Only the selected category is cleared; the selector itself stays in place.
            this.NeatoscanCategorySelectionViewModel.SelectedCategory = null;
        }
    }
}
