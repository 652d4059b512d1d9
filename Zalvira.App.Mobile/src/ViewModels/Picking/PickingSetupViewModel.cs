/*
 * Serves as the entry screen for picking: each of its four commands builds a new view model for
 * one picking or packing flow from the services held here and navigates to it through the
 * presentation service. The constructor rejects any null service, so every child view model
 * receives non-null instances of the services it takes.
 */
using System;
using System.Threading.Tasks;
using Zalvira.UI;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Commands;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
    public class PickingSetupViewModel : ViewModelBase
    {
        private readonly IPresentationService presentationService;
        private readonly IAppstate appstate;
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ISettings settings;
        private readonly ISoundPlayer soundPlayer;
        private readonly IBarcodeReader barcodeReader;
        private readonly Logging.IScanLog scanLog;

        public PickingSetupViewModel(
            IPresentationService presentationService,
            IAppstate appstate,
            IAuctionServiceClient auctionServiceClient, ISettings settings, ISoundPlayer soundPlayer, IBarcodeReader barcodeReader, Logging.IScanLog scanLog)
        {
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));
            this.barcodeReader = barcodeReader ?? throw new ArgumentNullException(nameof(barcodeReader));
            this.scanLog = scanLog ?? throw new ArgumentNullException(nameof(scanLog));

            this.OrdersCommand = new AsyncCommand(this.OrdersCommandExecute);
            this.ActiveUnsoldItemsCommand = new AsyncCommand(this.ActiveUnsoldItemsCommandExecute);
            this.CustomCommand = new AsyncCommand(this.CustomCommandExecute);
            this.PackOrdersCommand = new AsyncCommand(this.PackOrdersExecute);
        }

        /// <summary>
        /// The header text is read from the app resource strings each time it is accessed.
        /// </summary>
        public override string Title => Resources.AppResources.Picking_Header;

        public AsyncCommand OrdersCommand { get; }

        public AsyncCommand ActiveUnsoldItemsCommand { get; }

        public AsyncCommand CustomCommand { get; }

        public AsyncCommand PackOrdersCommand { get; }

        /// <summary>
        /// Executes the orders command.
        /// </summary>
        private async Task OrdersCommandExecute()
        {
            // A new options view model is built on each execution, so no state carries over
            // between visits; scanLog is not passed to this flow.
            await this.presentationService.NavigateToAsync(new OrderPickListOptionsViewModel(
                presentationService: this.presentationService,
                appstate: appstate,
                auctionServiceClient: this.auctionServiceClient,
                soundPlayer: this.soundPlayer,
                barcodeReader: this.barcodeReader,
                settings: this.settings));
        }

        /// <summary>
        /// Executes the items command.
        /// </summary>
        private async Task ActiveUnsoldItemsCommandExecute()
        {
            // The arguments are positional here, so their order must match that constructor's
            // parameter order.
            var viewModel = new ActiveUnsoldItemsPickListOptionsViewModel(this.presentationService, this.auctionServiceClient, this.soundPlayer, this.barcodeReader, this.settings, this.appstate);
            await this.presentationService.NavigateToAsync(viewModel);
        }

        /// <summary>
        /// Executes the custom command.
        /// </summary>
        private async Task CustomCommandExecute()
        {
            // Custom pick lists receive neither appstate nor scanLog.
            await this.presentationService.NavigateToAsync(new CustomPickListViewModel(
                this.presentationService,
                this.auctionServiceClient,
                this.soundPlayer,
                this.barcodeReader,
                this.settings));
        }

        private async Task PackOrdersExecute()
        {
            // Only the packing flow receives scanLog; the PackOrdersViewModel constructor may
            // start authentication in the background if the client has no token.
            await presentationService.NavigateToAsync(new PackOrdersViewModel(presentationService, appstate, auctionServiceClient, settings, soundPlayer, barcodeReader, scanLog));
        }
    }
}
