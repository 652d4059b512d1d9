/*
 * Offers a choice between two photography modes and navigates to a view model for the mode the
 * user picks. Each command runs its factory delegate, so every navigation receives a newly
 * produced target instead of one shared instance. SellHoundPhotographyEnabled is a bindable flag
 * that starts true, and only its setter changes it.
 */
using Zalvira.App.Mobile.Resources;
using Zalvira.App.Mobile.ViewModels.Photo;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using System;
using System.Threading.Tasks;

namespace Zalvira.App.Mobile.ViewModels.Photo
{
    public class PhotographySelectionViewModel : ViewModelBase
    {
        private readonly IPresentationService presentationService;
        private readonly IAuctionServiceClient auctionService;
        /// <summary>
        /// Invoked on each ZalviraModeCommand execution, never at construction, so no photography
        /// view model exists until a mode is chosen.
        /// </summary>
        private readonly Func<PhotographyViewModel> zalviraPhotographyViewModelFactory;
        /// <summary>
        /// Invoked on each SellHoundModeCommand execution to produce the scan view model that is
        /// navigated to.
        /// </summary>
        private readonly Func<SellHoundScanViewModel> sellHoundPhotographyViewModelFactory;

        private bool _SellHoundPhotographyEnabled = true;

        public PhotographySelectionViewModel(IPresentationService presentationService, IAuctionServiceClient auctionService, Func<PhotographyViewModel> zalviraPhotographyViewModelFactory, Func<SellHoundScanViewModel> sellHoundPhotographyViewModelFactory)
        {
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.auctionService = auctionService ?? throw new ArgumentException(nameof(auctionService));
            this.zalviraPhotographyViewModelFactory = zalviraPhotographyViewModelFactory ?? throw new ArgumentNullException(nameof(zalviraPhotographyViewModelFactory));
            this.sellHoundPhotographyViewModelFactory = sellHoundPhotographyViewModelFactory ?? throw new ArgumentNullException(nameof(sellHoundPhotographyViewModelFactory));

            // Both commands are created once here and exposed through get-only properties, so
            // bindings always see the same command instances.
            ZalviraModeCommand = new AsyncCommand(ZalviraModeCommandExecuteAsync);
            SellHoundModeCommand = new AsyncCommand(SellHoundModeCommandExecuteAsync);
        }

        public override string Title => AppResources.Photography_Header;
        public bool SellHoundPhotographyEnabled
        {
            get => _SellHoundPhotographyEnabled;
            // Assigns through the base class's SetProperty, so bound views can be told when the
            // flag changes.
            set => SetProperty(ref _SellHoundPhotographyEnabled, value);
        }
        public AsyncCommand ZalviraModeCommand { get; }
        public AsyncCommand SellHoundModeCommand { get; }


        private async Task ZalviraModeCommandExecuteAsync()
        {
            // The factory result goes straight to navigation, and this view model keeps no
            // reference to it.
            await presentationService.NavigateToAsync(zalviraPhotographyViewModelFactory());
        }
        private async Task SellHoundModeCommandExecuteAsync()
        {
            // This mirrors the Zalvira mode but uses the other factory; neither command checks
            // SellHoundPhotographyEnabled before navigating.
            await presentationService.NavigateToAsync(sellHoundPhotographyViewModelFactory());
        }
    }
}
