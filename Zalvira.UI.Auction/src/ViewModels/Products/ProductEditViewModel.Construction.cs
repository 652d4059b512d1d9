/*
 * Sets up the product editing dialog: the constructor checks its services, builds the child view
 * models for description, category, images, video, warehouse location, HTML templates and listing
 * settings, then binds property-change handlers and creates the commands. Child view models are
 * registered with the parent, and the single DialogCloseRequest handler undoes the direct-link
 * subscription and tears those children down. CreateListingEditViewModel can run again to replace
 * the listing editor, and it detaches and deregisters the previous one first. Close stops a
 * Cubiscan scale when one is in use and then raises the dialog close request with the caller's
 * result.
 */
using Zalvira.TP.SellHound;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.Models.DirectLink;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Auction.ViewModels.Products.Snippets;
using Zalvira.UI.Commands;
using Zalvira.UI.Controls.BannerMessages;
using Zalvira.UI.ViewModels;
using Zalvira.UI.Shipping;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata;
using Zalvira.WCF.Metadata.Categories;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using MoreLinq;
using System.Data.Common;
using MivoTec.Common;
using MivoTec.Common.Auction;
using Zalvira.WCF.Warehouse;
using FluentValidation;
using MivoTec.Common.Enumerators;
using Zalvira.Biz.Barcodes;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public partial class ProductEditViewModel : DialogViewModel<bool>, IAuctionServiceClientProvider
    {
        #region GWF Conditions

        /// <summary>
        /// Fixed set of thirteen condition labels, kept in the order listed and exposed only as a
        /// read-only list.
        /// </summary>
        private IReadOnlyList<string> gwfConditions = new List<string>()
        {
            "New" ,
            "New Open Box" ,
            "Pre Owned",
            "Pre Owned, For Repair or For Parts",
            "Pre Owned, Fully Functional",
            "Pre Owned, Fully Tested",
            "Pre Owned, Minor Defects",
            "Pre Owned, Power onTested",
            "Used, Excellent",
            "Used, Fair",
            "Used, Good",
            "Used, Poor",
            "Vintage"
        };


        #endregion

        #region ViewModel Fields
        public BannerMessagesViewModel BannerMessagesViewModel { get; } = new BannerMessagesViewModel();

        /// <summary>
        /// Backs LoadTask, so awaiting LoadTask waits until this source is completed.
        /// </summary>
        private readonly TaskCompletionSource<object> loadTcs = new TaskCompletionSource<object>();
        #endregion

        public ProductEditViewModel(
            Product product,
            IAuctionServiceClient auctionServiceClient,
            IMetadataServiceClient metadataServiceClient,
            ICategoryTree categoryTree,
            IAppstate appstate,
            ILabelPrinter labelPrinter,
            IPresentation presentation,
            IDirectLinkService directLinkService,
            CategoryAttributesViewModel categoryAttributesViewModel,
            CategorySelectionAbstractionViewModel categorySelectionAbstractionViewModel,
            ImagesPickerViewModel imagesPickerViewModel,
            IScaleHelper scaleHelper,
            Func<AuctionTypes, List<HtmlTemplate>, Func<string, string>, ProductHtmlTemplateViewModelAbstract> productHtmlTemplateViewModelFactory,
            bool isInReview = false,
            bool isReadOnly = false
        )
        {
            // Each required service is checked before any child view model is built, so a missing
            // one fails fast with ArgumentNullException naming the parameter.
            this.AuctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.MetadataServiceClient = metadataServiceClient ?? throw new ArgumentNullException(nameof(metadataServiceClient));
            this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));
            this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));
            this.labelPrinter = labelPrinter ?? throw new ArgumentNullException(nameof(labelPrinter));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            // directLinkService is checked but not kept in a field; the close handler below
            // captures it so it can unsubscribe later.
            if (directLinkService is null)
                throw new ArgumentNullException(nameof(directLinkService));
            this.scaleHelper = scaleHelper;
            this.productHtmlTemplateViewModelFactory = productHtmlTemplateViewModelFactory ?? throw new ArgumentNullException(nameof(productHtmlTemplateViewModelFactory));
            this.isReadonly = isReadOnly;
            // Both text editors share the same snippet services and a 5,000-character limit, each
            // with its own validation message.
            this.DescriptionViewModel = new SnippetsEnabledTextBoxViewModel(auctionServiceClient, presentation, 5_000, "Description cannot exceed 5000 characters");
            this.PrivateDescriptionViewModel = new SnippetsEnabledTextBoxViewModel(auctionServiceClient, presentation, 5_000, "Private description cannot exceed 5000 characters");


            this.CategoryAttributesViewModel = categoryAttributesViewModel;
            this.RegisterChildViewModel(this.CategoryAttributesViewModel);

            // Product must be set before CreateListingEditViewModel, VideoSubmissionViewModel and
            // the warehouse location below, since all of them read it.
            Product = product ?? throw new ArgumentNullException(nameof(product));

            // Any change to the three unit dimensions or to the padding recomputes the shipping
            // box options.
            PropertyBinding.SetHandler(this, nameof(this.UnitWidth), RefreshShippingBoxOptions);
            PropertyBinding.SetHandler(this, nameof(this.UnitHeight), RefreshShippingBoxOptions);
            PropertyBinding.SetHandler(this, nameof(this.UnitLength), RefreshShippingBoxOptions);
            PropertyBinding.SetHandler(this, nameof(this.PackagePadding), RefreshShippingBoxOptions);
            // FirstValidationErrorVisible is derived from the message, so its change notice is
            // raised whenever the message changes.
            PropertyBinding.SetHandler(this, nameof(this.FirstValidationErrorMessage), delegate
            {
                NotifyPropertyChanged(nameof(FirstValidationErrorVisible));
            });
            // Uploaded image data is routed into the image picker; the matching unsubscribe
            // happens in the DialogCloseRequest handler.
            directLinkService.ProductImageDataUpload += DirectLinkService_ProductImageDataUpload;

            // isInReview takes priority; otherwise the SubmitListingForReview permission picks
            // EditingForSubmit, and its absence picks EditingToBeReviewed.
            if (isInReview)
                this.ProductEditViewModelUserPurpose = ProductEditViewModelUserPurpose.Reviewing;
            else if (this.AuctionServiceClient.CheckPermissions(UserPermission.SubmitListingForReview))
                this.ProductEditViewModelUserPurpose = ProductEditViewModelUserPurpose.EditingForSubmit;
            else
                this.ProductEditViewModelUserPurpose = ProductEditViewModelUserPurpose.EditingToBeReviewed;

            this.CategorySelectionAbstractionViewModel = categorySelectionAbstractionViewModel ?? throw new ArgumentNullException(nameof(categorySelectionAbstractionViewModel));
            // Changing the selected Neatoscan category in the child view model runs
            // NeatoscanSelectedCategoryChangedHandler on this view model.
            PropertyBinding.SetHandler(this.CategorySelectionAbstractionViewModel, nameof(this.CategorySelectionAbstractionViewModel.SelectedNeatoscanCategory), NeatoscanSelectedCategoryChangedHandler);

            this.RegisterChildViewModel(this.CategorySelectionAbstractionViewModel);
            // The lambdas passed to the listing editor read VideoSubmissionViewModel when they
            // run, not when they are created.
            CreateListingEditViewModel();

            this.ImagesPickerViewModel = imagesPickerViewModel ?? throw new ArgumentNullException(nameof(imagesPickerViewModel));
            this.VideoSubmissionViewModel = new VideoSubmissionViewModel(AuctionServiceClient, appstate, presentation, Product);

            this.RegisterChildViewModel(this.ImagesPickerViewModel);

            this.SnippetViewModel = new SnippetViewModel(this.AuctionServiceClient, this.presentation, null);
            // First() throws InvalidOperationException if the product has no items, so a product
            // must carry at least one item here.
            this.WarehouseLocationSelectionViewModel = new WarehouseLocationSelectionViewModel(this.presentation) { WarehouseLocation = this.Product.Items.Value.First().WarehouseLocation };

            // The product is passed as a getter so the template editor always sees the current
            // Product, and its factory adds GenerateHtmlTemplate as the third argument.
            this.HtmlTemplatesEditViewModel = new ProductHtmlTemplatesEditViewModel(
                auctionServiceClient,
                appstate,
                presentation,
                () => this.Product,
                (marketplace, htmlTemplates) =>
                    this.productHtmlTemplateViewModelFactory(marketplace, htmlTemplates, this.GenerateHtmlTemplate)
            );
            // A template change refreshes the attributes in the background; WatchTaskAndForget
            // keeps the constructor and the event from waiting on it.
            this.HtmlTemplatesEditViewModel.HtmlTemplateChanged += (sender, e) => this.WatchTaskAndForget(this.RefreshAttributesAsync(null));
            this.RegisterChildViewModel(this.HtmlTemplatesEditViewModel);

            this.ReadWeightFromScaleCommand = new AsyncCommand(this.ReadWeightFromScaleCommandExecuteAsync);
            // Most of the commands below can run only while the category attributes are not busy.
            this.SubmitForReviewCommand = new AsyncCommand(this.SubmitForReviewCommandExecuteAsync, () => !this.CategoryAttributesViewModel.Busy);
            this.FinalizeListingCommand = new AsyncCommand(this.FinalizeListingCommandExecuteAsync, () => !this.CategoryAttributesViewModel.Busy);
            // Besides the busy check, all three SellHound image lists need at least one entry; if
            // the picker is null, null > 0 is false and the command stays disabled.
            this.SubmitToSellHoundCommand = new AsyncCommand(this.SubmitToSellHoundExecuteAsync, () =>
                !this.CategoryAttributesViewModel.Busy
                && this.ImagesPickerViewModel?.SH_CoverImageEditViewModels.Count > 0
                && this.ImagesPickerViewModel?.SH_BackImageEditViewModels.Count > 0
                && this.ImagesPickerViewModel?.SH_TagImageEditViewModels.Count > 0
                );
            this.SaveAndCloseCommand = new AsyncCommand(this.SaveAndCloseCommandExecuteAsync, () => !this.CategoryAttributesViewModel.Busy);
            this.SaveCommand = new AsyncCommand(this.SaveCommandExecuteAsync, () => !this.CategoryAttributesViewModel.Busy);
            this.CloseCommand = new RelayCommand(this.CloseCommandExecute);

            this.ViewOnlineCommand = new RelayCommand(this.ViewOnlineCommandExecute);
            // The command parameter is cast straight to Product, so any other non-null type throws
            // InvalidCastException.
            this.ProductViewDetailsCommand = new RelayCommand(param => this.ProductViewDetailsCommandExecute((Product)param));

            this.CopyTextCommand = new RelayCommand(param => this.CopyTextCommandExecute(param));


            this.ReprintItemCommand = new AsyncCommand(this.ReprintItemCommandExecute);

            this.ShowEBayProductSelectorCommand = new RelayCommand(this.ShowEBayProductSelectorCommandExecute);
            // Retiring is allowed only when the product reports CanRetireItem.
            this.SetProductStatusToRetiredCommand = new AsyncCommand(this.SetProductStatusToRetiredCommandExecuteAsync, () => this.Product.CanRetireItem);

            this.ResortItem = new AsyncCommand(ExecuteResortItem);

            this.AddQuantityCommand = new RelayCommand(this.AddQuantityCommandExecute);
            // Title generation also waits for the listing editor to be idle, not just the category
            // attributes.
            this.AutoGenerateTitleCommand = new AsyncCommand(this.AutoGenerateTitleCommandExecute, () => !this.CategoryAttributesViewModel.Busy && !this.ListingEditViewModel.Busy);
            this.DescriptionAssistCommand = new AsyncCommand(this.DescriptionAssistCommandExecute);
            this.ManageSellHoundFlyoutCommand = new AsyncCommand(this.ManageSellHoundFlyoutCommandExecute, () => !this.CategoryAttributesViewModel.Busy);
            this.GetSellHoundSuggestedCategories = new AsyncCommand(this.GetSuggestedCategoriesExecuteAsync, () => !this.CategoryAttributesViewModel.Busy);
            this.SetSellHoundPostCategory = new AsyncCommand(this.SetSellHoundPostCategoryExecuteAsync, () => !this.CategoryAttributesViewModel.Busy);
            this.SetSellHoundPostSpecifics = new AsyncCommand(this.SetSellHoundPostSpecificsExecuteAsync, () => !this.CategoryAttributesViewModel.Busy);
            this.SetSellHoundTitleAndDescription = new AsyncCommand(this.SetSellHoundTitleAndDescriptionExecuteAsync, () => !this.CategoryAttributesViewModel.Busy);

            //Unsubscribe & cleanup on destroy
            this.DialogCloseRequest += (sender, e) =>
            {
                // Unsubscribing comes before the picker is nulled, so a late upload cannot reach a
                // null ImagesPickerViewModel through the handler.
                directLinkService.ProductImageDataUpload -= DirectLinkService_ProductImageDataUpload;

                // Children are deregistered before the category selection and image picker are
                // destroyed and their references cleared.
                this.DeregisterChildViewModelsRecursive();

                this.CategorySelectionAbstractionViewModel?.OnDestroy();
                this.CategorySelectionAbstractionViewModel = null;

                this.ImagesPickerViewModel?.Cleanup();
                this.ImagesPickerViewModel = null;
            };
        }


        #region Listing edit view model
        /// <summary>
        /// Builds or replaces the listing editor; a previous instance has its PropertyChanged
        /// handler removed and is deregistered so it stops feeding the parent.
        /// </summary>
        private void CreateListingEditViewModel()
        {
            if (this.ListingEditViewModel != null)
            {
                this.ListingEditViewModel.PropertyChanged -= ListingEditViewModel_PropertyChanged;
                this.DeregisterChildViewModel(this.ListingEditViewModel);
            }

            ListingProfileActionType? listingProfileActionType;

            // A listing profile that has a value but an empty action list gets no action type and
            // no defaults callback; every other case takes the else branch.
            if (this.Product.ListingProfile is not null && this.Product.ListingProfile.HasValue && (this.Product.ListingProfile.Value?.Actions?.Count == 0))
            {
                this.ListingEditViewModel = new ListingEditViewModel(
                   auctionServiceClient: this.AuctionServiceClient,
                   appstate: this.appstate,
                   presentation: this.presentation,
                   product: this.Product,
                   actionType: null,
                   applyDefaults: null,
                   setNonSGWCategoriesToNotRequired: x => this.MarkNonSgwCategoriesAsNotRequired(x),
                    changeVideoSubmissionControls: x =>
                       this.VideoSubmissionViewModel.ShowVideoSubmissionControls = x
                   );
            }
            else
            {
                // With a null profile or null actions this yields null; otherwise the first
                // action's type is used, so with actions [A, B] the editor gets A's type.
                listingProfileActionType = this.Product.ListingProfile == null ? null : this.Product.ListingProfile?.Value?.Actions?.First()?.ActionType;

                this.ListingEditViewModel = new ListingEditViewModel(
                auctionServiceClient: this.AuctionServiceClient,
                appstate: this.appstate,
                presentation: this.presentation,
                product: this.Product,
                actionType: listingProfileActionType,
                applyDefaults: () => this.ApplyListingProfileDefaults(),
                setNonSGWCategoriesToNotRequired: x => this.MarkNonSgwCategoriesAsNotRequired(x),
                    changeVideoSubmissionControls: x =>
                       this.VideoSubmissionViewModel.ShowVideoSubmissionControls = x
                );
            }
            // Registering and raising the change notice lets the parent and the bindings switch to
            // the new instance.
            this.RegisterChildViewModel(this.ListingEditViewModel);
            NotifyPropertyChanged(nameof(ListingEditViewModel));
        }
        #endregion

        #region DirectLink
        private void DirectLinkService_ProductImageDataUpload(object sender, ProductImageData e)
        {
            // The raw bytes of each uploaded image are added to the picker as a new image.
            this.ImagesPickerViewModel.AddNewImage(e.RawBytes);
        }
        #endregion

        public Task LoadTask => loadTcs?.Task;

        /// <summary>
        /// specialCase takes priority over wasCanceled: it closes with false and OpenResort, while
        /// otherwise the close request carries wasCanceled alone.
        /// </summary>
        private void Close(bool wasCanceled = true, bool specialCase = false)
        {
            try
            {
                // Only a Cubiscan scale is stopped here; other scale types are left as they are.
                if (scaleHelper.IsCubiscan())
                {
                    scaleHelper.Stop();
                }
            }
            catch (Exception ex)
            {
                // The alert is not awaited, so a failure to stop the scale is reported but does
                // not prevent the dialog from closing.
                presentation.ShowAlertAsync(ex);
            }
            if (specialCase)
            {
                OnCloseDialogRequest(false, OpenResort);
            }
            else
            {
                OnCloseDialogRequest(wasCanceled);
            }
        }
    }
}
