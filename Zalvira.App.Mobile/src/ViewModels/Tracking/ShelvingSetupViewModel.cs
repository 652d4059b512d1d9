/*
 * Serves as a menu screen that sends the user to one of four tracking screens: shelving, shelving
 * by manifest, trackable details, or shelving audit. Each command runs a handler that calls its
 * injected factory for the target view model and awaits the presentation service's navigation to
 * it. The class keeps no state besides the read-only dependencies set in the constructor.
 */
using System;
using System.Threading.Tasks;
using Zalvira.App.Mobile.Resources;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;

namespace Zalvira.App.Mobile.ViewModels.Tracking
{
    /// <summary>
    /// View model for shelving setup
    /// </summary>
    public class ShelvingSetupViewModel : ViewModelBase
    {
        #region Private Members

        /// <summary>
        /// Does every navigation here; the same instance is used by all four handlers.
        /// </summary>
        private readonly IPresentationService presentationService;
        /// <summary>
        /// Each factory is called once per command run rather than in the constructor, so the
        /// screen shown is whatever the factory returns at that moment.
        /// </summary>
        private readonly Func<ShelvingViewModel> shelvingViewModelFactory;
        /// <summary>
        /// Despite its "item" name, this builds the view model for the trackable details screen.
        /// </summary>
        private readonly Func<TrackableDetailsViewModel> itemDetailsViewModelFactory;
        private readonly Func<ShelvingAuditViewModel> shelvingAuditViewModelFactory;
        private readonly Func<ShelvingByManifestViewModel> shelvingByManifestViewModelFactory;

        #endregion Private Members

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ShelvingSetupViewModel(IPresentationService presentationService, 
            Func<ShelvingViewModel> shelvingViewModelFactory, 
            Func<TrackableDetailsViewModel> itemDetailsViewModelFactory,
            Func<ShelvingAuditViewModel> shelvingAuditViewModelFactory, Func<ShelvingByManifestViewModel> shelvingByManifestViewModelFactory)
        {
            // Null dependencies are rejected here, so the handlers below call the fields without
            // checking them.
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.shelvingViewModelFactory = shelvingViewModelFactory ?? throw new ArgumentNullException(nameof(shelvingViewModelFactory));
            this.itemDetailsViewModelFactory = itemDetailsViewModelFactory ?? throw new ArgumentNullException(nameof(itemDetailsViewModelFactory));
            this.shelvingAuditViewModelFactory = shelvingAuditViewModelFactory ?? throw new ArgumentNullException(nameof(shelvingAuditViewModelFactory));
            this.shelvingByManifestViewModelFactory = shelvingByManifestViewModelFactory ?? throw new ArgumentNullException(nameof(shelvingByManifestViewModelFactory));

            // The commands are built after every field is assigned because their handlers read
            // those fields when run.
            ShelveTrackablesCommand = new AsyncCommand(ShelveTrackablesCommandExecuteAsync);
            TrackableDetailsCommand = new AsyncCommand(TrackableDetailsCommandExecuteAsync);
            ShelvingAuditCommand = new AsyncCommand(ShelvingAuditCommandExecuteAsync);
            ShelveByManifestCommand = new AsyncCommand(ShelveByManifestCommandExecuteAsync);
        }
        #endregion Constructor

        #region Public Properties

        ///<inheritdoc />
        public override string Title => AppResources.Tracking_Header;

        /// <summary>
        /// Command for shelving a trackable.
        /// </summary>
        public AsyncCommand ShelveTrackablesCommand { get; }

        /// <summary>
        /// Command for shelving a trackable by manifest.
        /// </summary>
        public AsyncCommand ShelveByManifestCommand { get; }

        /// <summary>
        /// Command for trackable details
        /// </summary>
        public AsyncCommand TrackableDetailsCommand { get; }

        /// <summary>
        /// Command for shelving audit
        /// </summary>
        public AsyncCommand ShelvingAuditCommand { get; }
        #endregion Public Properties

        #region Command Handlers

        /// <summary>
        /// If the factory or the navigation throws, the exception surfaces through the returned
        /// task to the command rather than being handled here.
        /// </summary>
        private async Task ShelveTrackablesCommandExecuteAsync()
        {
            await presentationService.NavigateToAsync(shelvingViewModelFactory());
        }

        /// <summary>
        /// Opens the manifest-based shelving screen built by its own factory.
        /// </summary>
        private async Task ShelveByManifestCommandExecuteAsync()
        {
            await presentationService.NavigateToAsync(shelvingByManifestViewModelFactory());
        }

        /// <summary>
        /// Passes a new trackable details view model from the item details factory to navigation.
        /// </summary>
        private async Task TrackableDetailsCommandExecuteAsync()
        {
            await presentationService.NavigateToAsync(itemDetailsViewModelFactory());
        }

        /// <summary>
        /// Opens the audit screen built by the audit factory, using the same factory-then-navigate
        /// steps as the other handlers.
        /// </summary>
        private async Task ShelvingAuditCommandExecuteAsync()
        {
            await presentationService.NavigateToAsync(shelvingAuditViewModelFactory());
        }

        #endregion Command Handlers

    }
}
