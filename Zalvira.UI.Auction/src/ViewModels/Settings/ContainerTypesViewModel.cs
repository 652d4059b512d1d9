namespace Zalvira.UI.Auction.ViewModels.Settings
{
    using Commands;
    using Zalvira.UI.Auction.Models;
    using Zalvira.UI.ViewModels;
    using Zalvira.WCF.Auction;
    using Zalvira.WCF.Auction.Biz;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// The view model for managing container types.
    /// </summary>
    public class ContainerTypesViewModel : ViewModel
    {
        #region Fields

        // Services
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentation presentation;
        private readonly ILabelPrinter labelPrinter;

        // Properties
        private ContainerType _SelectedContainerType;
        private bool _ShowAllContainerTypes;
        private IReadOnlyList<ContainerType> _ContainerTypes;

        #endregion
        #region Properties

        /// <summary>
        /// The selected container type.
        /// </summary>
        public ContainerType SelectedContainerType
        {
            get { return _SelectedContainerType; }
            set
            {
                SetProperty(ref _SelectedContainerType, value);
                // ToggleDefaultText depends on the selection, so bindings to it must be told to
                // re-read whenever the selection changes.
                NotifyPropertyChanged(nameof(ToggleDefaultText));
            }
        }

        /// <summary>
        /// Toggles whether to show all container types or only the enabled ones.
        /// </summary>
        public bool ShowAllContainerTypes
        {
            get { return _ShowAllContainerTypes; }
            private set
            {
                SetProperty(ref _ShowAllContainerTypes, value);
            }
        }

        /// <summary>
        /// The container types to display.
        /// </summary>
        public IReadOnlyList<ContainerType> ContainerTypes
        {
            get { return _ContainerTypes; }
            private set
            {
                SetProperty(ref _ContainerTypes, value);
            }
        }

        /// <summary>
        /// The text for the SelectedContainerType .DefaultOption toggle.
        /// </summary>
        public string ToggleDefaultText
        {
            // The null-conditional treats "no selection" like a non-default type, so the button
            // offers "Set as Default" when nothing is selected.
            get { return SelectedContainerType?.DefaultOption == true ? "Unset as Default" : "Set as Default"; }
        }


        #endregion
        #region Commands
        /// <summary>
        /// Invoked when a container type Add operation has been requested
        /// </summary>
        public AsyncCommand ContainerTypeAddCommand { get; }

        /// <summary>
        /// Invoked when a container type Edit operation has been requested
        /// </summary>
        public AsyncCommand ContainerTypeEditCommand { get; }

        /// <summary>
        /// Invoked when a container type's ShowAllContainerTypes toggle has been requested
        /// </summary>
        public AsyncCommand ToggleShowAllContainerTypes { get; }

        /// <summary>
        /// Invoked when a container type's Enabled toggle has been requested
        /// </summary>
        public AsyncCommand ToggleEnabled { get; }

        /// <summary>
        /// Invoked when a container type's DefaultOption toggle has been requested
        /// </summary>
        public AsyncCommand ToggleDefaultOption { get; }
        #endregion

        /// <summary>
        /// Creates a new <see cref="ContainerTypesViewModel"/>.
        /// </summary>
        /// <param name="auctionServiceClient">The service client for auction services.</param>
        /// <param name="presentation">The presenter to use for navigation.</param>
        /// <param name="labelPrinter">The printer to use for printing container type templates.</param>
        public ContainerTypesViewModel(IAuctionServiceClient auctionServiceClient, IPresentation presentation, ILabelPrinter labelPrinter)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new System.ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new System.ArgumentNullException(nameof(presentation));
            this.labelPrinter = labelPrinter ?? throw new System.ArgumentNullException(nameof(labelPrinter));

            ContainerTypeAddCommand = new AsyncCommand(ContainerTypeAddCommandExecuteAsync);
            ContainerTypeEditCommand = AsyncCommand.Create<ContainerType>(ContainerTypeEditAsync);
            ToggleEnabled = AsyncCommand.Create<ContainerType>(ExecuteToggleEnabled);
            ToggleShowAllContainerTypes = new AsyncCommand(ToggleShowAllContainerTypesExecuteAsync);
            ToggleDefaultOption = AsyncCommand.Create<ContainerType>(ToggleDefaultOptionExecute);
        }

        #region Methods
        /// <summary>
        /// Loads the view model.
        /// </summary>
        /// <returns>An awaitable task.</returns>
        public async Task LoadAsync()
        {
            await RefreshAsync();
        }

        private async Task RefreshAsync()
        {
            using (new BusyHold(this))
            {
                // The full list is always fetched and filtered here, so toggling the show-all flag
                // needs a refresh to take effect.
                var cts = await auctionServiceClient.GetContainerTypesAsync();
                // With ShowAllContainerTypes off, only enabled types are kept; with it on, every
                // type returned by the service is listed.
                ContainerTypes = cts.Where(ct => ct.Enabled || ShowAllContainerTypes).ToList();
            }
        }

        private async Task ContainerTypeAddCommandExecuteAsync()
        {
            // A fresh ContainerType is handed to the editor, so an add and an edit go through the
            // same dialog and the same update call.
            var viewModelClosedArgs = presentation.ShowViewModel<ContainerTypeViewModel, ContainerType>(new ContainerType(), auctionServiceClient, labelPrinter);
            // A canceled dialog leaves the server untouched, so the reload is skipped.
            if (!viewModelClosedArgs.WasCanceled)
            {
                await RefreshAsync();
            }
        }

        private async Task ContainerTypeEditAsync(ContainerType containerType)
        {
            var viewModelClosedArgs = presentation.ShowViewModel<ContainerTypeViewModel, ContainerType>(containerType, auctionServiceClient, labelPrinter);
            if (!viewModelClosedArgs.WasCanceled)
            {
                await RefreshAsync();
            }
        }

        private async Task ExecuteToggleEnabled(ContainerType containerType)
        {
            using (new BusyHold(this))
            {
                // The flag is flipped on the bound instance before the save, so the row shows the
                // new state even if the update call throws.
                containerType.Enabled = !containerType.Enabled;
                await auctionServiceClient.UpdateContainerTypeAsync(containerType);

                // The reload replaces the list, so a type that was just disabled drops out of view
                // unless show-all is on.
                await RefreshAsync();
            }

        }

        private async Task ToggleDefaultOptionExecute(ContainerType containerType)
        {
            using (new BusyHold(this))
            {
                // Turning the default off leaves Enabled as it was; only turning it on forces
                // Enabled.
                containerType.DefaultOption = !containerType.DefaultOption;

                // Can't set a container type to be the default one if it's not enabled
                if (containerType.DefaultOption)
                {
                    containerType.Enabled = true;
                }

                // Nothing here clears the flag on other types, so whether only one default exists
                // depends on the service.
                await auctionServiceClient.UpdateContainerTypeAsync(containerType);

                await RefreshAsync();
            }
        }

        private async Task ToggleShowAllContainerTypesExecuteAsync()
        {
            // The flag is flipped before the reload because RefreshAsync reads it when filtering.
            ShowAllContainerTypes = !ShowAllContainerTypes;
            await RefreshAsync();
        }
        #endregion
    }
}
