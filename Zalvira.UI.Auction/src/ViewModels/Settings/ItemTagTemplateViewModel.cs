/*
 * Edits the item tag XAML template stored by the auction service, with a fixed sample item for
 * test prints. LoadAsync must run before save or discard, since both use originalTemplate. It
 * takes the first ItemTag template or, when none exists, builds one from the service default and
 * saves it. templateHasChanges is set by any real change to XamlTemplate and cleared after load,
 * save and discard. It gates SaveCommand and DiscardChangesCommand.
 */
namespace Zalvira.UI.Auction.ViewModels.Settings
{
    using Commands;
    using Zalvira.UI.Auction.Models;
    using Zalvira.UI.Auction.Models.LocalPersistence;
    using Zalvira.UI.ViewModels;
    using Zalvira.WCF.Auction;
    using Zalvira.WCF.Auction.Biz;
    using MivoTec.Common.Auction;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    /// <summary>
    /// View model settings for the default item tag template.
    /// </summary>
    public class ItemTagTemplateViewModel : ViewModel
    {
        #region Fields

        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ILabelPrinter labelPrinter;
        private readonly IAppstate appstate;

        /// <summary>
        /// Baseline for discard and the object sent on save; it is replaced by the service's
        /// returned copy after each save.
        /// </summary>
        private AuctionTemplate originalTemplate;
        /// <summary>
        /// Dirty flag read by the can-execute checks of save and discard.
        /// </summary>
        private bool templateHasChanges;

        // Properties
        private string _XamlTemplate;
        #endregion
        #region Constructors

        /// <summary>
        /// Creates a new <see cref="ItemTagTemplateViewModel"/>.
        /// </summary>
        public ItemTagTemplateViewModel(IAuctionServiceClient auctionServiceClient, ILabelPrinter labelPrinter, IAppstate appstate)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.labelPrinter = labelPrinter ?? throw new ArgumentNullException(nameof(labelPrinter));
            this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));

            // Sample data for test prints. The origin building is the workstation's building when
            // one is set, otherwise a placeholder building with ID 0.
            TestItem = new Item(50)
            {
                Product = new Product()
                {
                    ApprovedBy = "kbrown",
                    ApprovedDate = DateTime.UtcNow,
                    ConditionID = 1008,
                    Title = "Nalgene Water Bottle, 32oz blue"
                },
                CreatedBy = "kbrown",
                CreatedDate = DateTime.UtcNow,
                OriginBuilding = this.appstate.WorkstationBuilding != null ? this.appstate.WorkstationBuilding : new Building(0, "Test Origin Building"),
                SortedDate = DateTime.UtcNow,
            };

            // Save and discard are enabled only while there are unsaved edits; reset and test
            // print are always enabled.
            SaveCommand = new AsyncCommand(SaveAsync, () => templateHasChanges);
            DiscardChangesCommand = new RelayCommand(param => DiscardChanges(), param => templateHasChanges);
            ResetToDefaultCommand = new AsyncCommand(ResetToDefaultAsync);
            TestPrintCommand = new AsyncCommand(TestPrintAsync);
        }
        #endregion
        #region Properties

        /// <summary>
        /// The item tag template (XAML).
        /// </summary>
        public string XamlTemplate
        {
            get { return _XamlTemplate; }
            set
            {
                // Only a real change marks the template dirty; assigning the same text leaves the
                // flag as it was.
                if (SetProperty(ref _XamlTemplate, value))
                {
                    templateHasChanges = true;
                }
            }
        }

        /// <summary>
        /// The test item used to display the template.
        /// </summary>
        public Item TestItem { get; }

        #endregion
        #region Commands

        /// <summary>
        /// Saves any changes to the template.
        /// </summary>
        public AsyncCommand SaveCommand { get; }

        /// <summary>
        /// Discards any unsaved changes. Revert the template to the persisted version.
        /// </summary>
        public ICommand DiscardChangesCommand { get; }

        /// <summary>
        /// Resets the template to the default value.
        /// </summary>
        public AsyncCommand ResetToDefaultCommand { get; }

        /// <summary>
        /// Prints a test label using the template.
        /// </summary>
        public AsyncCommand TestPrintCommand { get; }
        #endregion

        /// <summary>
        /// Loads the template.
        /// </summary>
        /// <returns>An awaitable task.</returns>
        public async Task LoadAsync()
        {
            using (new BusyHold(this))
            {
                IReadOnlyList<AuctionTemplate> templates = await auctionServiceClient.GetTemplatesAsync(TemplateTypes.ItemTag);
                // Any further ItemTag templates are ignored.
                originalTemplate = templates.FirstOrDefault(); // should only be one
                if (originalTemplate == null)
                {
                    originalTemplate = new AuctionTemplate() { TemplateType = TemplateTypes.ItemTag };
                    // The reset assigns XamlTemplate, which sets templateHasChanges. The save then
                    // stores the default as the new template and clears the flag.
                    await ResetToDefaultAsync();
                    await SaveCommand.ExecuteAsync();
                    return;
                }

                XamlTemplate = originalTemplate.Template;
                // Assigning XamlTemplate just above marked the template dirty, so the flag is
                // cleared to treat the loaded text as saved.
                templateHasChanges = false;
            }
        }

        private async Task SaveAsync()
        {
            using (new BusyHold(this))
            {
                originalTemplate.Template = XamlTemplate;
                // The returned template becomes the new baseline, so a later discard reverts to
                // what the service stored.
                originalTemplate = await auctionServiceClient.UpdateTemplateAsync(originalTemplate);
                templateHasChanges = false;
            }
        }

        private void DiscardChanges()
        {
            // The setter marks the template dirty again, so the flag is cleared after it.
            XamlTemplate = originalTemplate.Template;
            templateHasChanges = false;
        }

        private async Task ResetToDefaultAsync()
        {
            using (new BusyHold(this))
            {
                IEnumerable<AuctionTemplate> variables = await auctionServiceClient.GetTempateDefaultsAsync(TemplateTypes.ItemTag);
                // If the service returns no defaults, the template becomes null. The reset is not
                // saved; it only marks the template dirty for a later save.
                XamlTemplate = variables.FirstOrDefault()?.Template;
            }
        }

        private async Task TestPrintAsync()
        {
            // Prints with the current, possibly unsaved text, so edits can be checked on a label
            // before saving.
            await labelPrinter.PrintItemLabelAsync(TestItem, XamlTemplate);
        }
    }
}
