/*
 * Builds the organization settings screen out of child view models, one per settings area, and
 * loads them all together. Most children arrive through the constructor and are null-checked,
 * while listing profiles, scheduling profiles, blacklists and business policies are created here
 * from the shared service client, presentation and appstate. OnLoadDataAsync is the single entry
 * point for data: it keeps the screen busy while it starts every child's load in two consecutive
 * groups. HasPermissions asks the service client afresh on every read rather than caching the
 * answer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MoreLinq;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Auction.ViewModels.Settings.BusinessPolicies;
using Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles;
using Zalvira.UI.Auction.ViewModels.Settings.SchedulingProfiles;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Categories;
using Xamarin.Essentials;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public class OrganizationSettingsViewModel : ViewModel
    {
        /// <summary>
        /// Read here only by HasPermissions; the children built in the constructor get the same
        /// client passed to them directly.
        /// </summary>
        private readonly IAuctionServiceClient auctionServiceClient;

        /// <summary>
        /// Not cached: each read calls CheckPermissions again, and nothing in this class raises a
        /// change notification for this property, so a binding sees a new answer only when it reads
        /// the value again.
        /// </summary>
        public bool HasPermissions => auctionServiceClient.CheckPermissions(
            MivoTec.Common.UserPermission.SHOW_MANAGE_TAB_IN_AUCTIONS);

        public ContainerCategorySettingsViewModel ContainerCategorySettingsViewModel { get; }

        public ContainerTypesViewModel ContainerTypesViewModel { get; }
        public RejectReasonsViewModel RejectReasonsViewModel { get; }

        public CategorySettingsViewModel CategorySettingsViewModel { get; }

        public MarketplaceSettingsViewModel MarketplaceSettingsViewModel { get; }

        public AccountSettingsViewModel AccountSettingsViewModel { get;  }
        public ShippingSettingsViewModel ShippingSettingsViewModel { get; }
        public ItemTagTemplateViewModel ItemTagTemplateViewModel { get; }
        public WarehouseLabelTemplateViewModel WarehouseLabelTemplateViewModel { get;  }
        public LocationSettingsViewModel LocationSettingsViewModel { get; }
        public ListingProfilesViewModel ListingProfilesViewModel { get; }
        public SchedulingProfilesViewModel SchedulingProfilesViewModel { get; }
        public BlacklistsViewModel BlacklistsViewModel { get; }
        public BusinessPoliciesViewModel BusinessPoliciesViewModel { get; }

        public IHtmlTemplatesViewModel HtmlTemplatesViewModel { get; }
        public PackingSlipTemplateEditorViewModel PackingSlipTemplatesViewModel { get; }
        public ItemPicklistTemplateEditorViewModel ItemPicklistTemplateEditorVM { get; }

        /// <summary>
        /// Sets nothing: the client and every child view model stay null, and only the public
        /// constructor fills them.
        /// </summary>
        private OrganizationSettingsViewModel(){}

        /// <summary>
        /// Throws ArgumentNullException for the client and for each injected child view model,
        /// checked in assignment order, so the first null one met is the one reported.
        /// categoryTree, presentation and appstate are not checked here; they are only handed on to
        /// the four children built below, whose own constructors decide what happens on null.
        /// </summary>
        public OrganizationSettingsViewModel(
            IAuctionServiceClient auctionServiceClient, ICategoryTree categoryTree,
            ItemTagTemplateViewModel itemTagTemplateViewModel,
            WarehouseLabelTemplateViewModel warehouseLabelTemplateViewModel,
            LocationSettingsViewModel locationSettingsViewModel,
            ContainerTypesViewModel containerTypesViewModel,
            ContainerCategorySettingsViewModel containerCategorySettingsViewModel, 
            RejectReasonsViewModel rejectReasonsViewModel,
            CategorySettingsViewModel categorySettingsViewModel,
            MarketplaceSettingsViewModel marketplaceSettingsViewModel,
            AccountSettingsViewModel accountSettingsViewModel,
            ShippingSettingsViewModel shippingSettingsViewModel,
            IPresentation presentation,
            IHtmlTemplatesViewModel htmlTemplatesViewModel,
            PackingSlipTemplateEditorViewModel packingSlipTemplatesViewModel,
            ItemPicklistTemplateEditorViewModel itemPicklistTemplateEditorViewModel,
            IAppstate appstate)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new System.ArgumentNullException(nameof(auctionServiceClient));
            ItemTagTemplateViewModel = itemTagTemplateViewModel ?? throw new System.ArgumentNullException(nameof(itemTagTemplateViewModel));
            WarehouseLabelTemplateViewModel = warehouseLabelTemplateViewModel ?? throw new System.ArgumentNullException(nameof(warehouseLabelTemplateViewModel));
            LocationSettingsViewModel = locationSettingsViewModel ?? throw new System.ArgumentNullException(nameof(locationSettingsViewModel));
            ContainerTypesViewModel = containerTypesViewModel ?? throw new System.ArgumentNullException(nameof(containerTypesViewModel));
            ContainerCategorySettingsViewModel = containerCategorySettingsViewModel ?? throw new System.ArgumentNullException(nameof(containerCategorySettingsViewModel));
            RejectReasonsViewModel = rejectReasonsViewModel ?? throw new System.ArgumentNullException(nameof(rejectReasonsViewModel));
            CategorySettingsViewModel = categorySettingsViewModel ?? throw new System.ArgumentNullException(nameof(categorySettingsViewModel));
            MarketplaceSettingsViewModel = marketplaceSettingsViewModel ?? throw new System.ArgumentNullException(nameof(marketplaceSettingsViewModel));
            AccountSettingsViewModel = accountSettingsViewModel ?? throw new System.ArgumentNullException(nameof(accountSettingsViewModel));
            ShippingSettingsViewModel = shippingSettingsViewModel ?? throw new System.ArgumentNullException(nameof(shippingSettingsViewModel));
            // These four are constructed here instead of injected, so each instance of this class
            // owns fresh ones, whereas the other children are whatever instances the caller
            // supplied. Each receives only the dependencies shown: blacklists get just the client,
            // and scheduling profiles get the client and presentation.
            ListingProfilesViewModel = new ListingProfilesViewModel(auctionServiceClient, categoryTree, presentation, appstate);
            SchedulingProfilesViewModel = new SchedulingProfilesViewModel(auctionServiceClient, presentation);
            BlacklistsViewModel = new BlacklistsViewModel(auctionServiceClient);
            BusinessPoliciesViewModel = new BusinessPoliciesViewModel(auctionServiceClient, appstate, presentation);
            HtmlTemplatesViewModel = htmlTemplatesViewModel ?? throw new System.ArgumentNullException(nameof(htmlTemplatesViewModel));
            PackingSlipTemplatesViewModel = packingSlipTemplatesViewModel ?? throw new System.ArgumentNullException(nameof(packingSlipTemplatesViewModel));
            ItemPicklistTemplateEditorVM = itemPicklistTemplateEditorViewModel ?? throw new System.ArgumentNullException(nameof(itemPicklistTemplateEditorViewModel));
        }

        protected override async Task OnLoadDataAsync()
        {
            // The busy hold lasts for both groups and is released by the using block even if a
            // load throws. All nine loads in the first group are started before any is awaited.
            // Task.WhenAll completes only after all nine have finished, and if any of them fails
            // it rethrows once the rest are done.
            using (new BusyHold(this))
            {
                // NOTE: These can run in parallel
                await Task.WhenAll(new List<Task>()
                {
                    ContainerCategorySettingsViewModel.LoadDataAsync(),
                    ItemTagTemplateViewModel.LoadAsync(),
                    WarehouseLabelTemplateViewModel.LoadAsync(), 
                    LocationSettingsViewModel.LoadDataAsync(),
                    ContainerTypesViewModel.LoadAsync(),
                    ItemPicklistTemplateEditorVM.LoadAsync(),
                    CategorySettingsViewModel.LoadDataAsync(),
                    ListingProfilesViewModel.LoadAsync(),
                    SchedulingProfilesViewModel.LoadAsync()
                });

                // Starts only after every task in the first group has completed without error, so
                // a failure above means none of these eight loads run. They then run concurrently
                // in the same way, and moving a load between groups changes which loads it can
                // overlap with.
                await Task.WhenAll(new List<Task>()
                {
                    BlacklistsViewModel.LoadDataAsync(),
                    BusinessPoliciesViewModel.LoadAsync(),
                    HtmlTemplatesViewModel.LoadAsync(),
                    PackingSlipTemplatesViewModel.LoadAsync(),
                    RejectReasonsViewModel.LoadAsync(),
                    MarketplaceSettingsViewModel.LoadAsync(),
                    AccountSettingsViewModel.LoadAsync(),
                    ShippingSettingsViewModel.LoadDataAsync()
                });
            }
        }
    }
}
