/*
 * Coordinates one category picker per enabled marketplace type for a product and keeps their
 * selections aligned through the linked Neatoscan category tree. OnLoadDataAsync must run first:
 * it waits for the tree, loads account and category settings, authenticates when no token is held,
 * builds a validating child picker per enabled type, navigates each to the product's stored
 * category, and only then subscribes to their selection changes. When a user changes one picker,
 * HandleCategorySelectionChange resolves the selection's related Neatoscan category and pushes an
 * equivalent into every other picker, preferring stored mapping settings over automatic matching.
 * The handler is detached during that push so the programmatic selections do not re-enter it.
 */
namespace Zalvira.UI.Auction.ViewModels.Products
{
    using Biz = Zalvira.WCF.Auction.Biz;
    using MetadataBiz = Zalvira.WCF.Metadata.Biz;
    using Categories = Zalvira.WCF.Metadata.Categories;

    using Zalvira.WCF.Auction.Biz;
    using Zalvira.WCF.Metadata.Biz;
    using Zalvira.WCF.Metadata.Categories;

    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;


    public class CategorySelectionAbstractionViewModel : UI.ViewModels.ViewModel
    {
        private readonly WCF.Auction.IAuctionServiceClient auctionServiceClient;
        private readonly Categories.ICategoryTree categoryTree;
        private Biz.AuctionAccountSettings accountSettings;
        /// <summary>
        /// Mapping settings keyed by Neatoscan category id, loaded in OnLoadDataAsync and searched
        /// by FindBestMatchingCategorySetting.
        /// </summary>
        private IReadOnlyList<Biz.CategorySetting> categorySettings;
        /// <summary>
        /// The product's existing categories, read only during OnLoadDataAsync to preselect each
        /// picker.
        /// </summary>
        private readonly IReadOnlyCollection<Biz.ProductCategory> productCategories;

        public ObservableCollection<CategorySelectionViewModel> CategorySelectionViewModels { get; }

        /// <summary>
        /// Derived from the Ebay picker's RelatedCategoryID at the end of loading and of each
        /// selection change; it is null when that id is not found in the Neatoscan tree.
        /// </summary>
        private MetadataBiz.Category _SelectedNeatoscanCategory;
        public MetadataBiz.Category SelectedNeatoscanCategory
        {
            get { return _SelectedNeatoscanCategory; }
            private set { this.SetProperty(ref _SelectedNeatoscanCategory, value); }
        }

        /// <summary>
        /// When true, the change handler computes an equivalent category itself; explicit mapping
        /// settings are still applied when it is false.
        /// </summary>
        private bool _AutoMap = true;
        public bool AutoMap
        {
            get { return _AutoMap; }
            set { SetProperty(ref _AutoMap, value); }
        }

        public CategorySelectionAbstractionViewModel(Zalvira.WCF.Auction.IAuctionServiceClient auctionServiceClient, Categories.ICategoryTree categoryTree, IReadOnlyCollection<Biz.ProductCategory> productCategories)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));
            this.CategorySelectionViewModels = new ObservableCollection<CategorySelectionViewModel>();
            this.productCategories = productCategories ?? throw new ArgumentNullException(nameof(productCategories));
        }

        protected override async Task OnLoadDataAsync()
        {
            // Every GetRootCategory call below depends on the tree having finished loading.
            await categoryTree.LoadTask;

            accountSettings = await auctionServiceClient.GetAccountSettingsAsync();

            // The token's marketplace flags decide which category types are enabled on the next
            // line.
            if (auctionServiceClient.Neatoken == null)
                await auctionServiceClient.TryAuthenticateAsync();

            var enabledCategoryTypes = Models.OptionsProvider.GetEnabledCategoryTypes(accountSettings, auctionServiceClient.Neatoken.IsAuctionSgwEnabled, auctionServiceClient.Neatoken.IsAuctionShopifyEnabled, auctionServiceClient.Neatoken.IsAuctionGoodwillFindsEnabled);

            this.categorySettings = await auctionServiceClient.GetCategorySettingsAsync();

            // With this account flag set, any existing children are deregistered and removed
            // before the pickers are rebuilt; without it, the new pickers are added to whatever
            // the collection already holds.
            var hasOnlySGWSellToCategories = accountSettings?.Listing_EnableSGWSingleCategory ?? false;

            if (hasOnlySGWSellToCategories)
            {
                DeregisterChildViewModelsRecursive();
                CategorySelectionViewModels.Clear();
            }
                
            foreach (var type in enabledCategoryTypes)
            {
                // Each picker starts at its type's root; Auction pickers alone may accept a
                // non-leaf category as the final choice.
                var viewModel = new CategorySelectionViewModel(rootCategory: categoryTree.GetRootCategory(type));
                if (type == MetadataBiz.CategoryType.Auction)
                    viewModel.AllowNonLeafSelections = true;

                RegisterChildViewModel(viewModel, validates: true);
                CategorySelectionViewModels.Add(viewModel);
            }

            // Stored categories of types that are not enabled are skipped, and ids missing from
            // the tree fall back to that type's root. The change handler is not subscribed yet, so
            // these navigations do not map into the other pickers.
            foreach (var productCategory in productCategories)
            {
                if (!enabledCategoryTypes.Contains(productCategory.CategoryType))
                    continue;

                var category = categoryTree.GetRootCategory(productCategory.CategoryType).Find(productCategory);

                if (category == null)
                    category = categoryTree.GetRootCategory(productCategory.CategoryType);

                SelectMarketplaceCategory(category, updateNeatoscanCategory: true, selectCategory: false);
            }

            var zalviraRoot = categoryTree.GetRootCategory(MetadataBiz.CategoryType.Neatoscan);
            // Single requires exactly one Ebay picker and throws InvalidOperationException when
            // Ebay is not among the enabled types.
            var neatoscanCategoryId = CategorySelectionViewModels.Single(vm => vm.CategoryType == MetadataBiz.CategoryType.Ebay).SelectedCategory.RelatedCategoryID;
            this.SelectedNeatoscanCategory = zalviraRoot.Find(neatoscanCategoryId, false);

            // Subscribing last keeps the load-time navigations above from triggering cross-picker
            // mapping.
            RegisterSelectedCategoryChangedHandler();
        }

        /// <summary>
        /// Leaves the collection holding only the picker of the given type, reusing the existing
        /// one if it has a selection and otherwise creating a fresh one at the root. The change
        /// handler is detached here and not reattached.
        /// </summary>
        public void ReloadDataForSingleCategory(WCF.Metadata.Biz.CategoryType type)
        {
            // These fields are all set by OnLoadDataAsync, so this guard enforces the call order.
            if (categoryTree == null || accountSettings == null || auctionServiceClient.Neatoken == null || categorySettings == null)
                throw new Exception("The OnLoadDataAsync method must be called prior to invoking this method.");

            var cVm = CategorySelectionViewModels.Where(c => c.CategoryType == type).FirstOrDefault();

            DeregisterSelectedCategoryChangedHandler();

            DeregisterChildViewModelsRecursive();
            CategorySelectionViewModels.Clear();

            if (cVm.SelectedCategory != null)
            {
                RegisterChildViewModel(cVm, validates: true);
                CategorySelectionViewModels.Add(cVm);
            }
            else
            {
                var viewModel = new CategorySelectionViewModel(rootCategory: categoryTree.GetRootCategory(type));
                if (type == MetadataBiz.CategoryType.Auction)
                    viewModel.AllowNonLeafSelections = true;

                RegisterChildViewModel(viewModel, validates: true);
                CategorySelectionViewModels.Add(viewModel);
            }
        }

        // when the user changes the category, update the other auction type category selections
        private void HandleCategorySelectionChange(CategorySelectionViewModel sender)
        {
            // A cleared selection has nothing to map from.
            if (sender.SelectedCategory == null)
                return;

            var zalviraRoot = categoryTree.GetRootCategory(MetadataBiz.CategoryType.Neatoscan);

            // A RelatedCategoryID of 0 is treated as having no Neatoscan link, so no other picker
            // changes; SelectedNeatoscanCategory is still refreshed at the end.
            if (sender.SelectedCategory.RelatedCategoryID != 0)
            {
                // An id that is not in the Neatoscan tree falls back to the Neatoscan root.
                var category = zalviraRoot.Find(sender.SelectedCategory.RelatedCategoryID, false) ?? zalviraRoot;
                // When the user picked a leaf, the other pickers are told to select their
                // category, which marks the child list as active whenever the target category
                // still has enabled children.
                var showExtendedCategories = sender.SelectedCategory.Children.Count == 0;

                // Without this, each SelectMarketplaceCategory call below would raise
                // SelectedCategoryChanged and re-run this handler for that picker.
                DeregisterSelectedCategoryChangedHandler();

                var enabledCategoryTypes = Models.OptionsProvider.GetEnabledCategoryTypes(accountSettings, auctionServiceClient.Neatoken.IsAuctionSgwEnabled, auctionServiceClient.Neatoken.IsAuctionShopifyEnabled, auctionServiceClient.Neatoken.IsAuctionGoodwillFindsEnabled);
                // Uses the setting of the Neatoscan category itself or of its nearest ancestor
                // that has one.
                var mappingSetting = FindBestMatchingCategorySetting(category);
                foreach (var categoryType in enabledCategoryTypes.Where(m => m != sender.CategoryType))
                {
                    var viewModel = GetViewModel(categoryType);

                    var externalCategory = default(MetadataBiz.Category);
                    if (AutoMap)
                        externalCategory = FindBestEquivalentCategory(category, categoryType);

                    // A stored mapping for this type overrides the AutoMap result; an
                    // ExternalCategoryID of 0 counts as unmapped, and Find with true looks the id
                    // up as an external id. SingleOrDefault throws when a setting holds two
                    // mappings for the same type.
                    var mapping = mappingSetting?.CategoryMappings.SingleOrDefault((cm) => cm.CategoryType == categoryType);
                    if (mapping != null && mapping.ExternalCategoryID != 0)
                    {
                        var marketplaceCategoryRoot = categoryTree.GetRootCategory(categoryType);
                        externalCategory = marketplaceCategoryRoot.Find(mapping.ExternalCategoryID, true);
                    }

                    if (externalCategory != null)
                    {
                        // If the target picker already sits deeper under the proposed category,
                        // that is, its breadcrumb text contains the proposed one's, the current
                        // selection is kept. Root categories (no Parent) are never kept this way.
                        if (externalCategory.Parent != null && viewModel.SelectedCategory.Breadcrumb.Contains(externalCategory.Breadcrumb))
                            externalCategory = viewModel.SelectedCategory;

                        SelectMarketplaceCategory(externalCategory, updateNeatoscanCategory: false, selectCategory: showExtendedCategories);
                    }
                }

                RegisterSelectedCategoryChangedHandler();
            }

            this.SelectedNeatoscanCategory = zalviraRoot.Find(GetViewModel(MetadataBiz.CategoryType.Ebay).SelectedCategory.RelatedCategoryID, false);
        }

        /// <summary>
        /// Walks from the category up to the root and returns the first setting whose
        /// ZalviraCategoryID matches. For example, if only parent 12 of category 30 has a setting,
        /// 12's setting is returned; it returns null if no ancestor matches.
        /// </summary>
        private Biz.CategorySetting FindBestMatchingCategorySetting(MetadataBiz.Category category)
        {
            if (category.CategoryType != MetadataBiz.CategoryType.Neatoscan)
                throw new ArgumentException($"{nameof(MetadataBiz.Category.CategoryType)} must be {MetadataBiz.CategoryType.Neatoscan}.", nameof(category));

            var checkCategory = category;
            while (checkCategory != null)
            {
                var mappingSetting = categorySettings.FirstOrDefault((cs) => cs.ZalviraCategoryID == checkCategory.CategoryID);
                if (mappingSetting != null)
                    return mappingSetting;

                checkCategory = checkCategory.Parent;
            }

            return null;
        }

        /// <summary>
        /// Maps a Neatoscan category onto a target marketplace, or returns the category unchanged
        /// when it is already of the target type; any other pairing throws.
        /// </summary>
        private MetadataBiz.Category FindBestEquivalentCategory(MetadataBiz.Category category, MetadataBiz.CategoryType targetMarketplace)
        {
            if (category == null)
                throw new ArgumentNullException(nameof(category));

            if (targetMarketplace == MetadataBiz.CategoryType.Neatoscan)
            {
                if (category.CategoryType == MetadataBiz.CategoryType.Neatoscan)
                    return category;

                throw new NotImplementedException("Cannot search for a Neatoscan auction type Leaf");
            }

            if (category.CategoryType != MetadataBiz.CategoryType.Neatoscan)
            {
                if (category.CategoryType == targetMarketplace)
                    return category;

                throw new NotImplementedException($"Cannot map a {category.CategoryType} category to a {targetMarketplace} category. As a workaround, find the Neatoscan category equivalent for this category and then call this method on that category.");
            }

            var targetMarketplaceCategoryRoot = categoryTree.GetRootCategory(targetMarketplace);
            // Keeps only those linked leaves of the target type that are enabled in the target
            // marketplace's tree.
            var targetLeafs = category.Leafs.Find(targetMarketplace).Where(l => targetMarketplaceCategoryRoot.Find(l.CategoryID, false).Enabled).ToList();
            // With no usable leaf, the search retries on the parent; at the Neatoscan root it
            // gives the target marketplace's root.
            if (targetLeafs.Count == 0)
            {
                //Fall-back onto the parent category
                if (category.Parent == null)
                    return targetMarketplaceCategoryRoot;

                return FindBestEquivalentCategory(category.Parent, targetMarketplace);
            }

            var bestEquivalentCategory = targetMarketplaceCategoryRoot.Find(targetLeafs.First().CategoryID, false);
            // With several candidates, the shallowest hierarchy level holding exactly one
            // candidate wins. For example, levels {2: A} and {3: B, C} give A, while {2: A, B}
            // alone has no single-entry level and gives the parent of A.
            if (targetLeafs.Count > 1)
            {
                var fewestLeafsAtSameLevel = targetLeafs.GroupBy(l => targetMarketplaceCategoryRoot.Find(l.CategoryID, false).GetHierarchyLevel()).OrderBy(g => g.Key).FirstOrDefault(g => g.Count() == 1)?.First();
                if (fewestLeafsAtSameLevel != null)
                    return targetMarketplaceCategoryRoot.Find(fewestLeafsAtSameLevel.CategoryID, false);

                return bestEquivalentCategory.Parent;
            }

            if (!bestEquivalentCategory.Enabled)
                return targetMarketplaceCategoryRoot;

            return bestEquivalentCategory;
        }

        /// <summary>
        /// Routes the category to the picker of its own type; GetViewModel throws if no such picker
        /// exists.
        /// </summary>
        private void SelectMarketplaceCategory(MetadataBiz.Category category, bool updateNeatoscanCategory, bool selectCategory)
        {
            if (category == null)
                throw new ArgumentNullException(nameof(category));

            if (category.CategoryType == MetadataBiz.CategoryType.Neatoscan)
                throw new ArgumentException($"Category cannot have AuctionType of {MetadataBiz.CategoryType.Neatoscan}");

            GetViewModel(category.CategoryType)
                .NavigateToCategory(category, selectCategory);
        }

        /// <summary>
        /// Gives one ProductCategory per current picker, so after ReloadDataForSingleCategory only
        /// that type is returned.
        /// </summary>
        public List<Biz.ProductCategory> GetItemCategories()
        {
            return CategorySelectionViewModels.Select(vm => new Biz.ProductCategory(vm.CategoryType, vm.SelectedCategory.CategoryID, vm.SelectedCategory.ExternalID)).ToList();
        }

        /// <summary>
        /// Register and deregister must stay paired, because C# events accept the same handler more
        /// than once and it would then run once per subscription.
        /// </summary>
        private void DeregisterSelectedCategoryChangedHandler()
        {
            foreach (var viewModel in CategorySelectionViewModels)
                viewModel.SelectedCategoryChanged -= HandleCategorySelectionChange;
        }

        private void RegisterSelectedCategoryChangedHandler()
        {
            foreach (var viewModel in CategorySelectionViewModels)
                viewModel.SelectedCategoryChanged += HandleCategorySelectionChange;
        }

        public void NavigateToCategory(MivoTec.Common.Auction.AuctionTypes marketplace, int categoryID, bool isExternalID = false)
        {
            NavigateToCategory(marketplace.ToCategoryType(), categoryID, isExternalID);
        }

        /// <summary>
        /// A Neatoscan id is translated to its best Ebay equivalent and shown in the Ebay picker.
        /// Other types are looked up by internal or external id, and an unknown id throws
        /// ArgumentException. The navigation raises SelectedCategoryChanged, so a subscribed
        /// handler maps it into the other pickers.
        /// </summary>
        public void NavigateToCategory(MetadataBiz.CategoryType categoryType, int categoryID, bool isExternalID = false)
        {
            if (categoryType == MetadataBiz.CategoryType.Neatoscan)
            {
                var rootCategory = categoryTree.GetRootCategory(MetadataBiz.CategoryType.Neatoscan);
                var category = rootCategory.Find(categoryID, false);
                var targetCategory = FindBestEquivalentCategory(category, WCF.Metadata.Biz.CategoryType.Ebay);
                GetViewModel(MetadataBiz.CategoryType.Ebay).NavigateToCategory(targetCategory);
                return;
            }

            var rootMarketplaceCategory = categoryTree.GetRootCategory(categoryType);
            var marketplaceCategory = rootMarketplaceCategory.Find(categoryID, isExternalID);
            if (marketplaceCategory != null)
            {
                GetViewModel(categoryType).NavigateToCategory(marketplaceCategory);
                return;
            }

            throw new ArgumentException($"No category found for id {categoryID}.", nameof(categoryID));
        }

        [Obsolete("Pass CategoryType instead")]
        public CategorySelectionViewModel GetViewModel(MivoTec.Common.Auction.AuctionTypes marketplace)
        {
            return GetViewModel(marketplace.ToCategoryType());
        }

        /// <summary>
        /// First throws InvalidOperationException when no picker of that type is in the collection.
        /// </summary>
        public CategorySelectionViewModel GetViewModel(WCF.Metadata.Biz.CategoryType categoryType)
        {
            return CategorySelectionViewModels.First(vm => vm.CategoryType == categoryType);
        }

        public MetadataBiz.Category GetSelectedCategory(MivoTec.Common.Auction.AuctionTypes marketplace)
        {
            return GetSelectedCategory(marketplace.ToCategoryType());
        }

        public MetadataBiz.Category GetSelectedCategory(WCF.Metadata.Biz.CategoryType categoryType)
        {
            return GetViewModel(categoryType).SelectedCategory;
        }
    }
}
