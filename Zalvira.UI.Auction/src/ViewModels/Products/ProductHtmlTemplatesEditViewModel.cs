/*
 * Builds the per-marketplace HTML template choices for one product and collects them again for
 * saving. On load, the editor fetches enabled templates from the auction service and creates one
 * child view model per marketplace through the injected factory. It drops marketplaces whose
 * Neatoken flag is off, restores the product's saved choices, and then subscribes to selection
 * changes. Each child holds either a stored template option or custom HTML. Listing profile
 * defaults can overwrite these choices, and the export methods read them back. OnLoadDataAsync
 * must run before the other public methods, because ProductHtmlTemplateViewModels stays null until
 * then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.Biz.Common;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Core;
using MivoTec.Common.Auction;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    /// <summary>
    /// Parent editor that owns one ProductHtmlTemplateViewModelAbstract per visible marketplace and
    /// relays their selection changes through HtmlTemplateChanged.
    /// </summary>
    public class ProductHtmlTemplatesEditViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IAppstate appstate;
        private readonly IPresentation presentation;
        /// <summary>
        /// Called during load to read the product's saved HtmlTemplates.
        /// </summary>
        private readonly Func<Product> getProduct;
        /// <summary>
        /// Receives a marketplace and the same filtered template list for every marketplace; which
        /// options a child keeps is decided by the factory.
        /// </summary>
        private readonly Func<AuctionTypes, List<HtmlTemplate>, ProductHtmlTemplateViewModelAbstract> productHtmlTemplateFactory;

        public ProductHtmlTemplatesEditViewModel(IAuctionServiceClient auctionServiceClient, IAppstate appstate, IPresentation presentation, Func<Product> getProduct, Func<AuctionTypes, List<HtmlTemplate>, ProductHtmlTemplateViewModelAbstract> productHtmlTemplateFactory)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            this.getProduct = getProduct ?? throw new ArgumentNullException(nameof(getProduct));
            this.productHtmlTemplateFactory = productHtmlTemplateFactory ?? throw new ArgumentNullException(nameof(productHtmlTemplateFactory));
        }

        /// <summary>
        /// Gets the product HTML templates.
        /// </summary>
        public ObservableCollection<ProductHtmlTemplateViewModelAbstract> ProductHtmlTemplateViewModels { get; private set; }

        /// <summary>
        /// Raised when any child's SelectedHtmlTemplateViewModel changes after loading; a change to
        /// CustomTemplate alone does not raise it.
        /// </summary>
        public event EventHandler HtmlTemplateChanged;

        protected override async Task OnLoadDataAsync()
        {
            // Get HTML templates and transform them into the view model instances we need
            var htmlTemplates = await auctionServiceClient.GetHtmlTemplatesAsync(true);
            // Only enabled templates become options, so a saved choice that points to a disabled
            // template finds no match below and stays unselected.
            htmlTemplates = htmlTemplates.Where(i => i.Enabled).ToList();
            var allOfThem = EnumEx.GetValues<AuctionTypes>().Where(at => at != AuctionTypes.None).Select(at => productHtmlTemplateFactory(at, htmlTemplates));
            ProductHtmlTemplateViewModels = allOfThem.ToObservableCollection();

            // Each disabled flag replaces the collection with a filtered copy, which removes that
            // marketplace's child.
            if (!auctionServiceClient.Neatoken.IsAuctionSgwEnabled)
            {
                ProductHtmlTemplateViewModels = ProductHtmlTemplateViewModels.Where(x => x.Marketplace != AuctionTypes.EbayManaged).ToObservableCollection();
            }

            if (!auctionServiceClient.Neatoken.IsAuctionShopifyEnabled)
            {
                ProductHtmlTemplateViewModels = ProductHtmlTemplateViewModels.Where(x => x.Marketplace != AuctionTypes.Shopify).ToObservableCollection();
            }

            if (!auctionServiceClient.Neatoken.IsAuctionGoodwillFindsEnabled)
            {
                ProductHtmlTemplateViewModels = ProductHtmlTemplateViewModels.Where(x => x.Marketplace != AuctionTypes.GoodwillFinds).ToObservableCollection();
            }

            // Raised once, after all filtering, so bindings only see the final collection.
            NotifyPropertyChanged(nameof(ProductHtmlTemplateViewModels));

            // Now select the ones that we found already applied to the products
            foreach (var productHtmlTemplate in getProduct().HtmlTemplates.Value)
            {
                // These skips mirror the filters above; the matching child was removed, and First
                // would throw InvalidOperationException if it looked for it.
                if (!auctionServiceClient.Neatoken.IsAuctionShopifyEnabled && productHtmlTemplate.Marketplace == AuctionTypes.Shopify)
                {
                    continue;
                }

                if (!auctionServiceClient.Neatoken.IsAuctionSgwEnabled && productHtmlTemplate.Marketplace == AuctionTypes.EbayManaged)
                {
                    continue;
                }

                if (!auctionServiceClient.Neatoken.IsAuctionGoodwillFindsEnabled && productHtmlTemplate.Marketplace == AuctionTypes.GoodwillFinds)
                {
                    continue;
                }

                var phtvm = ProductHtmlTemplateViewModels.First(vm => vm.Marketplace == productHtmlTemplate.Marketplace);
                // A saved custom HTML entry takes priority over its template ID. Otherwise the
                // option is looked up by ID, and it remains null if no enabled option has that ID.
                if (productHtmlTemplate.CustomHtmlTemplate == null)
                {
                    phtvm.SelectedHtmlTemplateViewModel = phtvm.HtmlTemplateOptions.FirstOrDefault(hto => hto.HtmlTemplate.HtmlTemplateID == productHtmlTemplate.HtmlTemplateID);
                }
                else
                {
                    phtvm.CustomTemplate = productHtmlTemplate.CustomHtmlTemplate;
                }
            }

            // Now bind the final stuff to this
            foreach (var phtvm in ProductHtmlTemplateViewModels)
            {
                // Handlers are attached only after the saved choices are restored, so restoring
                // does not raise HtmlTemplateChanged.
                PropertyBinding.SetHandler(phtvm, nameof(phtvm.SelectedHtmlTemplateViewModel), () =>
                {
                    HtmlTemplateChanged?.Invoke(this, EventArgs.Empty);
                });
                RegisterChildViewModel(phtvm);
            }
        }

        /// <summary>
        /// Overwrites each child's choice with the listing profile's default for its marketplace.
        /// If the default is not among the options, it is fetched from the service, added and
        /// selected. Example: options with IDs 3 and 5 and a default of 7: the lookup gives null,
        /// template 7 is fetched and added, then selected. A default with no ID leaves the
        /// selection null.
        /// </summary>
        public void ApplyListingProfileDefaults(ListingProfile listingProfile)
        {
            if (listingProfile == null)
            {
                throw new ArgumentNullException(nameof(listingProfile));
            }

            foreach (var phtvm in ProductHtmlTemplateViewModels)
            {
                // Only the first default for a marketplace is used; children without a default
                // keep their current choice.
                var defaultToSelect = listingProfile.HtmlTemplateDefaults.FirstOrDefault(htd => htd.Marketplace == phtvm.Marketplace);
                if (defaultToSelect == null)
                {
                    continue;
                }

                // Try to find someone matching the listing profile's recommendations
                phtvm.SelectedHtmlTemplateViewModel = phtvm.HtmlTemplateOptions.FirstOrDefault(hto => hto.HtmlTemplate?.HtmlTemplateID == defaultToSelect.HtmlTemplateID);
                if (phtvm.SelectedHtmlTemplateViewModel == null)
                {
                    // If we didn't find one, create it and select it
                    if (defaultToSelect.HtmlTemplateID.HasValue)
                    {
                        // Blocks the calling thread until the fetch finishes; Task.Run starts the
                        // async call on the thread pool, so its continuations do not need the
                        // caller's context.
                        var htmlTemp = Task.Run(() => auctionServiceClient.GetHtmlTemplateAsync(defaultToSelect.HtmlTemplateID.Value, true)).Result;
                        // Keeps at most one option per template ID.
                        if (!phtvm.HtmlTemplateOptions.Any(ovm => ovm.HtmlTemplate.HtmlTemplateID == htmlTemp.HtmlTemplateID))
                        {
                            phtvm.HtmlTemplateOptions.Add(new HtmlTemplateOptionViewModel(htmlTemp));
                        }

                        phtvm.SelectedHtmlTemplateViewModel = phtvm.HtmlTemplateOptions.FirstOrDefault(hto => hto.HtmlTemplate?.HtmlTemplateID == defaultToSelect.HtmlTemplateID);
                    }
                }
            }
        }

        /// <summary>
        /// Returns only the stored templates that are selected; custom HTML is left out. Before
        /// loading, it returns an empty list instead of null.
        /// </summary>
        public IEnumerable<HtmlTemplate> ExportHtmlTemplates()
        {
            return ProductHtmlTemplateViewModels?.Where(phtvm => phtvm.SelectedHtmlTemplateViewModel != null).Select(phtvm => phtvm.SelectedHtmlTemplateViewModel.HtmlTemplate) ??
                   new List<HtmlTemplate>();
        }

        /// <summary>
        /// Includes both stored and custom choices and skips marketplaces with neither. Unlike
        /// ExportHtmlTemplates, it has no fallback for an unloaded collection.
        /// </summary>
        public List<ProductHtmlTemplate> ExportProductHtmlTemplates()
        {
            return ProductHtmlTemplateViewModels
                   .Where(phtvm => phtvm.HasSelection)
                   .Select(phtvm => phtvm.ExportTemplate())
                   .ToList();
        }
    }

    /// <summary>
    /// Choice for one marketplace: a list of stored template options plus optional custom HTML.
    /// Subclasses provide the edit and preview actions.
    /// </summary>
    public abstract class ProductHtmlTemplateViewModelAbstract : ViewModel
    {
        /// <summary>
        /// HtmlTemplates can be in one of three mutually-exclusive states:
        /// \1. SelectedHtmlTemplateViewModel = null AND CustomTemplate = null -> No HTML template will be used
        /// \2. SelectedHtmlTemplateViewModel != null AND CustomTemplate = null -> Use the given HTML template
        /// \3. SelectedHtmlTemplateViewModel = null AND CustomTemplate != null -> Use the given Custom Template
        /// </summary>
        private HtmlTemplateOptionViewModel _SelectedHtmlTemplateViewModel;
        /// <summary>
        /// Custom HTML for state 3 in the summary above.
        /// </summary>
        private string _CustomTemplate;

        protected ProductHtmlTemplateViewModelAbstract(AuctionTypes marketplace, IEnumerable<HtmlTemplate> htmlTemplates)
        {
            Marketplace = marketplace;
            // Each template is wrapped once; ApplyListingProfileDefaults may add more options
            // later.
            HtmlTemplateOptions = htmlTemplates.Select(ht => new HtmlTemplateOptionViewModel(ht)).ToObservableCollection();

            EditCommand = new Commands.RelayCommand(EditCommandExecute);
            PreviewCommand = new Commands.RelayCommand(PreviewCommandExecute);
        }

        /// <summary>
        /// Gets whatever marketplace we are editing
        /// </summary>
        public AuctionTypes Marketplace { get; }

        /// <summary>
        /// True in states 2 and 3 of the summary above; false only when both values are null.
        /// </summary>
        public bool HasSelection => SelectedHtmlTemplateViewModel != null || CustomTemplate != null;

        /// <summary>
        /// Checked through SetPropertyAndValidate, so clearing the option without custom HTML
        /// produces "HTML template is required".
        /// </summary>
        [CustomValidation(typeof(ProductHtmlTemplateViewModelAbstract), nameof(ValidateProductHtmlTemplateSelection))]
        public HtmlTemplateOptionViewModel SelectedHtmlTemplateViewModel
        {
            get => _SelectedHtmlTemplateViewModel;
            set
            {
                // Picking an option clears custom HTML, which keeps the states exclusive. Setting
                // null leaves custom HTML in place, so state 3 survives.
                if (value != null)
                {
                    CustomTemplate = null;
                }
                SetPropertyAndValidate(ref _SelectedHtmlTemplateViewModel, value, nameof(SelectedHtmlTemplateViewModel));
            }
        }
        /// <summary>
        /// Ignores the value argument and judges the whole instance through HasSelection, so custom
        /// HTML alone also passes.
        /// </summary>
        public static System.ComponentModel.DataAnnotations.ValidationResult ValidateProductHtmlTemplateSelection(object value, System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            var phtvm = (ProductHtmlTemplateViewModelAbstract)validationContext.ObjectInstance;
            return phtvm.HasSelection ? System.ComponentModel.DataAnnotations.ValidationResult.Success : new System.ComponentModel.DataAnnotations.ValidationResult("HTML template is required");
        }

        /// <summary>
        /// Gets the HtmlTemplates applicable to the selected marketplace
        /// </summary>
        public ObservableCollection<HtmlTemplateOptionViewModel> HtmlTemplateOptions { get; }

        public string CustomTemplate
        {
            get => _CustomTemplate;
            // Does not clear the selected option; if both are set, ExportTemplate uses the option.
            set => SetProperty(ref _CustomTemplate, value);
        }

        /// <summary>
        /// Gets a command for editing custom HMTL.
        /// This command can be used to set custom HTML in an editable sate.
        /// The inheriting class should provide a WebView to show a the HMTL preview.
        /// </summary>
        public Commands.RelayCommand EditCommand { get; }

        /// <summary>
        /// Gets a command for previewing the selected HTML template.
        /// The inheriting class should provide a WebView to show a the HMTL preview.
        /// </summary>
        public Commands.RelayCommand PreviewCommand { get; }

        /// <summary>
        /// Code to execute when the user wants to view the full HTML template that
        /// they might customize further
        /// </summary>
        protected abstract void EditCommandExecute();

        /// <summary>
        /// Code to execute when the user wants to preview one of the available
        /// default HTML templates
        /// </summary>
        protected abstract void PreviewCommandExecute();

        /// <summary>
        /// With no option selected, it exports the custom HTML, which may be null in state 1; the
        /// parent only calls it when HasSelection is true.
        /// </summary>
        public ProductHtmlTemplate ExportTemplate()
        {
            if (SelectedHtmlTemplateViewModel == null)
            {
                return new ProductHtmlTemplate(Marketplace, CustomTemplate);
            }

            // Copies the template's ID and its current Template text into the export.
            return new ProductHtmlTemplate(Marketplace, SelectedHtmlTemplateViewModel.HtmlTemplate.HtmlTemplateID, SelectedHtmlTemplateViewModel.HtmlTemplate.Template);
        }
    }

    /// <summary>
    /// Wraps one HtmlTemplate for display in an option list; a null template is rejected.
    /// </summary>
    public class HtmlTemplateOptionViewModel : ViewModel
    {
        public HtmlTemplateOptionViewModel(HtmlTemplate htmlTemplate)
        {
            HtmlTemplate = htmlTemplate ?? throw new ArgumentNullException(nameof(htmlTemplate));
        }

        public HtmlTemplate HtmlTemplate { get; }

        /// <summary>
        /// Display text read straight from the wrapped template.
        /// </summary>
        public string TemplateName => HtmlTemplate.TemplateName;
    }
}
