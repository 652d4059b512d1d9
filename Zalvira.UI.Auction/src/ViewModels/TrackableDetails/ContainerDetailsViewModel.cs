/*
 * Shows read-only details of one container. Most properties pass straight through to the Container
 * given at construction, while ContainerType needs the list of container types fetched in
 * OnLoadDataAsync. The constructor wraps each item of the container in an ItemDetailsViewModel
 * that shares the same service client and presentation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MivoTec.Common;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.TrackableDetails
{
    public class ContainerDetailsViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;

        #region Public Properties

        public Container Container { get; }

        public string DisplayID
        {
            get { return Container.DisplayID; }
        }

        public string WarehouseLocation
        {
            get { return Container.WarehouseLocationFriendly; }
        }

        public string SecuritySealNumber
        {
            get { return Container.SecuritySealNumber; }
        }

        public Building OriginBuilding
        {
            get { return Container.OriginBuilding; }
        }

        public Building CurrentBuilding
        {
            get { return Container.CurrentBuilding; }
        }

        public string ContainerStatus
        {
            get { return Container.ContainerStatus.DisplayName(); }
        }

        /// <summary>
        /// Looks up the name by the container's type ID in ContainerTypes and yields null when Find
        /// returns null. It only has a value to show after OnLoadDataAsync fills the list.
        /// </summary>
        public string ContainerType
        {
            get { return ContainerTypes.Find(Container.ContainerTypeID)?.Name; }
        }

        private IReadOnlyList<ContainerType> _ContainerTypes;

        public IReadOnlyList<ContainerType> ContainerTypes
        {
            get { return _ContainerTypes; }
            private set { SetProperty(ref _ContainerTypes, value); }
        }

        private List<ItemDetailsViewModel> _ItemDetailsViewModels;

        public List<ItemDetailsViewModel> ItemDetailsViewModels
        {
            get { return _ItemDetailsViewModels; }
            private set { SetProperty(ref _ItemDetailsViewModels, value); }
        }

        public string Category
        {
            get { return Container.Category; }
        }

        #endregion Public Properties

        #region Construction

        public ContainerDetailsViewModel(IAuctionServiceClient auctionServiceClient, Container container, IPresentation presentation = null)
        {
            ItemDetailsViewModels = new List<ItemDetailsViewModel>();
            this.auctionServiceClient = auctionServiceClient;
            Container = container ?? throw new System.ArgumentNullException(nameof(container));

            // When the container carries no item collection, ItemDetailsViewModels is set to null
            // rather than left empty, so bindings can tell an absent collection from an empty one.
            if (Container.Items != null)
            {

                foreach (Item item in Container.Items)
                {
                    // Each item view model gets the same service client and presentation. The
                    // presentation may be null, since that parameter is optional here.
                    ItemDetailsViewModel detailsViewModel = new ItemDetailsViewModel(item, auctionServiceClient, presentation, true);
                    ItemDetailsViewModels.Add(detailsViewModel);
                }
            }
            else
            {
                ItemDetailsViewModels = null;
            }
        }

        protected override async Task OnLoadDataAsync()
        {
            ContainerTypes = await auctionServiceClient.GetContainerTypesAsync(true);
            // ContainerType is computed from ContainerTypes, so its change must be raised
            // separately once the list arrives.
            NotifyPropertyChanged(nameof(ContainerType));
        }
        #endregion Construction

    }
}
