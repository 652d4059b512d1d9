/*
 * Backs a detail view for one product. The constructor checks its dependencies, keeps the product,
 * and, when the quantity is at most one, builds a nested ItemDetailsViewModel for the first item.
 * OnLoadDataAsync authenticates if there is no token, then loads the nested view model. It keeps
 * only the product categories whose type is enabled and resolves them against the category tree.
 * It then reads the first item's activity log to fill the photographer and the submission and
 * approval dates. EndProductCommand opens an end-product view and asks the parent to refresh.
 */
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.WCF.Metadata.Categories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.ViewModels.TrackableDetails
{
    public class ProductDetailsViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ICategoryTree categoryTree;
        private readonly Zalvira.UI.ViewModels.IPresentation presentation;
        private Product _Product;
        private bool _SellHoundDetailVisible;
        private List<Category> _Categories;
        private string _ItemPhotographyBy;
        private DateTime? _ItemSubmittedForApprovalDate;
        private DateTime? _ItemApprovedDate;
        private DateTime? _ItemLastEditedDate;
        private DateTime? _ItemInactiveDate;
        private List<UserActivityItem> _ActivityLog;

        public Product Product
        {
            get { return _Product; }
            set { this.SetProperty(ref _Product, value); }
        }

        public bool SellHoundDetailVisible
        {
            get { return _SellHoundDetailVisible; }
            private set { this.SetProperty(ref _SellHoundDetailVisible, value); }
        }

        /// <summary>
        /// Null when the product quantity is above one, because the constructor creates it only for
        /// a quantity of at most one.
        /// </summary>
        public ItemDetailsViewModel ItemDetailsViewModel { get; }
        public bool ReadOnly { get; }

        public List<Category> Categories
        {
            get { return _Categories; }
            set { this.SetProperty(ref _Categories, value); }
        }

        public string ItemPhotographyBy
        {
            get { return _ItemPhotographyBy; }
            private set { this.SetProperty(ref _ItemPhotographyBy, value); }
        }

        public DateTime? ItemSubmittedForApprovalDate
        {
            get { return _ItemSubmittedForApprovalDate; }
            private set { this.SetProperty(ref _ItemSubmittedForApprovalDate, value); }
        }

        public DateTime? ItemApprovedDate
        {
            get { return _ItemApprovedDate; }
            private set { this.SetProperty(ref _ItemApprovedDate, value); }
        }

        public DateTime? ItemLastEditedDate
        {
            get { return _ItemLastEditedDate; }
            private set { this.SetProperty(ref _ItemLastEditedDate, value); }
        }

        public DateTime? ItemInactiveDate
        {
            get { return _ItemInactiveDate; }
            private set { this.SetProperty(ref _ItemInactiveDate, value); }
        }

        public List<UserActivityItem> ActivityLog
        {
            get { return _ActivityLog; }
            private set { this.SetProperty(ref _ActivityLog, value); }
        }

        public AsyncCommand EndProductCommand { get; }

        public ProductDetailsViewModel(Product product,
            IAuctionServiceClient auctionServiceClient,
            ICategoryTree categoryTree,
            Zalvira.UI.ViewModels.IPresentation presentation,
            bool readOnly)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            this.Product = product ?? throw new ArgumentNullException(nameof(product));
            this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));
            EndProductCommand = new AsyncCommand(EndProductCommandExecuteAsync, CanEndProductCommandExecute);
            ReadOnly = readOnly;

            // First throws on an empty list, so a product reaching this branch must have at least
            // one item in Items.
            if (product.Quantity <= 1)
            {
                this.ItemDetailsViewModel = new ItemDetailsViewModel(product.Items.Value.First(), auctionServiceClient, presentation, readOnly);
            }
        }

        protected async override Task OnLoadDataAsync()
        {
            // OnLoadDataAsync reads flags from Neatoken below, so it authenticates first when no
            // token is held yet.
            if (auctionServiceClient.Neatoken == null)
            {
                await auctionServiceClient.TryAuthenticateAsync();
            }

            // Skipped for multi-quantity products, whose nested view model was never created.
            if (this.ItemDetailsViewModel != null)
            {
                await this.ItemDetailsViewModel.LoadDataAsync();
            }

            // A new list is built on each load and assigned to Categories, so a reload replaces
            // the old entries instead of adding duplicates.
            var categories = new List<Category>();

            var acctSettings = await auctionServiceClient.GetAccountSettingsAsync(true);

            // The enabled set depends on both the account settings and three flags on the current
            // token, so it is computed after authentication.
            var enabledCategoryTypes = OptionsProvider.GetEnabledCategoryTypes(acctSettings,
                                                                               auctionServiceClient.Neatoken.IsAuctionSgwEnabled,
                                                                               auctionServiceClient.Neatoken.IsAuctionShopifyEnabled,
                                                                               auctionServiceClient.Neatoken.IsAuctionGoodwillFindsEnabled);

            // Lookups in the tree must wait until its load task completes, or they would run
            // against a tree that is not fully built.
            await categoryTree.LoadTask;

            foreach (var category in Product.Categories.Value)
            {
                // Categories of a type that is not enabled are dropped. For example, a product
                // with two categories, only one of an enabled type, yields a one-entry Categories
                // list.
                if (enabledCategoryTypes.Contains(category.CategoryType))
                {
                    // Adds the node found in the tree for that type's root, not the product's own
                    // category object.
                    Category categoryTreeCategory = categoryTree.GetRootCategory(category.CategoryType).Find(category);

                    categories.Add(categoryTreeCategory);
                }
            }

            Categories = categories;

            // Only the first item's log is fetched, even for products with several items.
            ActivityLog = await auctionServiceClient.GetActivityLogAsync(Product.Items.Value.First());

            // The null-conditional access leaves each value null when the log has no entry for
            // that action.
            ItemPhotographyBy = ActivityLog.Find(UserActivityItem.Actions.ProductPhotography)?.Username;
            ItemSubmittedForApprovalDate = ActivityLog.Find(UserActivityItem.Actions.ProductSubmittedForApproval)?.ActionDate;
            ItemApprovedDate = ActivityLog.Find(UserActivityItem.Actions.ProductApproved)?.ActionDate;

            ItemLastEditedDate = Product.LastEditedDate;
            ItemInactiveDate = Product.InactiveDate;

            // The detail section shows only when the product has a non-empty SellHoundID.
            SellHoundDetailVisible = !string.IsNullOrEmpty(Product.SellHoundID);
        }

        /// <summary>
        /// For example, with ReadOnly false and listings [Ended, Active], this returns true. With
        /// every listing Ended, or with ReadOnly true, it returns false.
        /// </summary>
        bool CanEndProductCommandExecute() => ReadOnly == false && Product.ActiveListings.Any(l => l.ListingStatus != ListingStatus.Ended);

        async Task EndProductCommandExecuteAsync()
        {
            presentation.ShowViewModel<EndProductViewModel>(Product, auctionServiceClient, presentation);
            // The parent refresh is requested after ShowViewModel returns.
            await SuggestParentRefreshAsync();
        }
    }
}
