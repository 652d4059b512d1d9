/*
 * Lists the item detail view models of one product and tracks which one is selected. The
 * constructor and each suggested refresh both go through LoadFromProduct, which builds one child
 * per item, registers the new children and selects the first. A refresh refetches the product by
 * the ID of the product first passed in, so the list then reflects the service's current copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.Biz.Barcodes;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.TrackableDetails
{
    public class ItemsDetailsViewModel : ViewModel
    {
        /// <summary>
        /// Kept only for its ProductID, which each refresh uses to refetch the product.
        /// </summary>
        private readonly Product originalProdct;
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentation presentation;

        public ItemsDetailsViewModel(Product product, IAuctionServiceClient auctionServiceClient, IPresentation presentation, bool readOnly)
        {
            this.originalProdct = product ?? throw new ArgumentNullException(nameof(product));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            this.ReadOnly = readOnly;

            this.LoadFromProduct(product);
        }

        public bool ReadOnly { get; }

        private List<ItemDetailsViewModel> _ItemDetailsViewModels;
        public List<ItemDetailsViewModel> ItemDetailsViewModels
        {
            get { return _ItemDetailsViewModels; }
            private set { SetProperty(ref _ItemDetailsViewModels, value); }
        }

        private ItemDetailsViewModel _SelectedItemDetailsViewModel;
        public ItemDetailsViewModel SelectedItemDetailsViewModel
        {
            get { return _SelectedItemDetailsViewModel; }
            set { SetProperty(ref _SelectedItemDetailsViewModel, value); }
        }

        protected override async Task OnSuggestRefreshAsync()
        {
            this.LoadFromProduct(await this.auctionServiceClient.GetProductAsync(this.originalProdct.ProductID));
        }

        private void LoadFromProduct(Product product)
        {
            // Each rebuild replaces the whole list, so the earlier children and the earlier
            // selection are dropped. Every child gets this view model's ReadOnly value.
            this.ItemDetailsViewModels = product.Items.Value
              .Select(i => new ItemDetailsViewModel(i, this.auctionServiceClient, this.presentation, this.ReadOnly))
              .ToList();

            this.RegisterChildViewModels(this.ItemDetailsViewModels, true);
            // The product must have at least one item, because an empty Items list makes this
            // index throw.
            this.SelectedItemDetailsViewModel = this.ItemDetailsViewModels[0];
        }
    }
}
