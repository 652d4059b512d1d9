namespace Zalvira.UI.Auction.ViewModels.Settings
{
    using Commands;
    using Zalvira.UI.Auction.Models;
    using Zalvira.UI.ViewModels;
    using Zalvira.WCF.Auction;
    using Zalvira.WCF.Auction.Biz;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Threading.Tasks;
    using System.Windows.Input;

    /// <summary>
    /// The view model for a container type.
    /// </summary>
    public partial class ContainerTypeViewModel : DialogViewModel<ContainerType>
    {
        #region Fields

        // Service fields
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ILabelPrinter labelPrinter;

        // Properties
        private string _Name;
        private string _XamlTemplate;
        private string _XamlManifestTemplate;
        private string _PreviewError;
        #endregion
        #region Properties

        /// <summary>
        /// The selected tab.
        /// </summary>
        public int SelectedTab { get; set; }

        /// <inheritdoc/>
        public override string DialogTitle { get { return "Container Type"; } }

        /// <summary>
        /// Gets the test test container built off the container type.
        /// </summary>
        public Container TestContainer { get; }

        /// <summary>
        /// Gets the test template for the manifest (generated from the container type).
        /// </summary>
        public IManifestPrintViewModel ManifestPrinterVM { get; set; }

        /// <summary>
        /// The name of the container type.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "Name is required")]
        public string Name
        {
            get { return _Name; }
            set { SetPropertyAndValidate(ref _Name, value); }
        }

        /// <summary>
        /// The XAML template of the container type.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "XAML template is required")]
        public string XamlTemplate
        {
            get { return _XamlTemplate; }
            set { SetPropertyAndValidate(ref _XamlTemplate, value); }
        }

        /// <summary>
        /// The XAML manifest template of the container type.
        /// </summary>
        public string XamlManifestTemplate
        {
            get { return _XamlManifestTemplate; }
            set { SetPropertyAndValidate(ref _XamlManifestTemplate, value); }
        }

        /// <summary>
        /// The error message from generating the preview (manifest).
        /// </summary>
        public string PreviewError
        {
            get { return _PreviewError; }
            set { SetProperty(ref _PreviewError, value); }
        }
        #endregion
        #region Commands

        /// <summary>
        /// Command to save the container type.
        /// </summary>
        public AsyncCommand SaveCommand { get; }

        /// <summary>
        /// Command to cancel editing the container type.
        /// </summary>
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Command to test printing the container type.
        /// </summary>
        public AsyncCommand TestPrintCommand { get; }

        /// <summary>
        /// Command to set the container type to its default.
        /// </summary>
        public ICommand ResetToDefaultCommand { get; }
        #endregion

        /// <summary>
        /// Creates a new <see cref="ContainerTypeViewModel"/> for a particular <see cref="ContainerType"/>
        /// area.
        /// </summary>
        public ContainerTypeViewModel(ContainerType containerType, IAuctionServiceClient auctionServiceClient, ILabelPrinter labelPrinter)
        {
            // The container type is checked for null further down, inside the TestContainer
            // initializer.
            this.auctionServiceClient = auctionServiceClient ?? throw new System.ArgumentNullException(nameof(auctionServiceClient));
            this.labelPrinter = labelPrinter ?? throw new System.ArgumentNullException(nameof(labelPrinter));

            // Creates a mock container to use for the label tests
            TestContainer = new Container(new Building { BuildingID = 7 }, new ContainerType { ContainerTypeID = 1 })
            {
                ContainerID = 4567,
                Category = "Hard Goods",
                ContainerType = containerType ?? throw new ArgumentNullException(nameof(containerType)),
                Items = new List<Item>()
                {
                    new Item(101, 101) { ItemID = 101, Product = new Product { Title = "Test Item 1" }, CreatedBy = "jsmith" },
                    new Item(102, 102) { ItemID = 102, Product = new Product { Title = "Test Item 2" }, CreatedBy = "mjones" },
                },
                ChildContainers = new List<Container>() { new Container() { Category = "Hard Goods" } }
            };
            // Items 3 to 50 bring the sample to 50 items, enough for a manifest preview to show
            // how a long list lays out.
            for (int i = 3; i <= 50; i++)
            {
                // Item IDs run from 103 to 150, following on from the two hand-made items 101 and
                // 102.
                TestContainer.Items.Add(new Item(i + 100, i + 100) { Product = new Product { Title = $"Test Item {i}" }, CreatedBy = "jsmith" });
            }

            // The edit fields start from the type being edited; for an add, that is the empty new
            // ContainerType.
            Name = TestContainer.ContainerType.Name;
            XamlTemplate = TestContainer.ContainerType.XamlTemplate;
            XamlManifestTemplate = TestContainer.ContainerType.XamlManifestTemplate;

            // The manifest preview is built once from TestContainer and holds its own reference to
            // it.
            ManifestPrinterVM = new ManifestPrintViewModel(TestContainer) { Parent = this };

            SaveCommand = new AsyncCommand(SaveAsync);
            CancelCommand = new RelayCommand(param => Cancel());
            TestPrintCommand = new AsyncCommand(TestPrintAsync);
            ResetToDefaultCommand = new RelayCommand(param => ResetToDefault());
        }

        #region Methods

        private async Task SaveAsync()
        {
            // Validate and check for errors
            bool isValid = Validate();
            // Validation failures leave the dialog open so the errors stay visible on the bound
            // fields.
            if (!isValid)
            {
                return;
            }

            // Persist template
            var result = await auctionServiceClient.UpdateContainerTypeAsync(ExportContainerType());
            // The saved type returned by the service is the dialog result, not the locally edited
            // copy.
            OnCloseDialogRequest(false, result);
        }

        private ContainerType ExportContainerType()
        {
            // A new object is built so the edits reach the container type only through the save
            // call.
            var result = new ContainerType()
            {
                ContainerTypeID = TestContainer.ContainerType.ContainerTypeID,
                Name = Name,
                XamlTemplate = XamlTemplate,
                XamlManifestTemplate = XamlManifestTemplate
            };
            return result;
        }

        /// <summary>
        /// Drops the template edits, going back to the container type's saved templates.
        /// </summary>
        private void ResetToDefault()
        {
            XamlTemplate = TestContainer.ContainerType.XamlTemplate;
            XamlManifestTemplate = TestContainer.ContainerType.XamlManifestTemplate;
        }

        private void Cancel()
        {
            OnCloseDialogRequest(true, null);
        }

        private async Task TestPrintAsync()
        {
            // The tab index picks what to print: 0 is the container label, 1 is the manifest, and
            // any other tab prints nothing.
            switch (SelectedTab)
            {
                case 0:
                    // The label prints from the current, unsaved template fields, so edits can be
                    // tried before saving.
                    await labelPrinter.PrintContainerLabelAsync(TestContainer, ExportContainerType());
                    break;
                case 1:
                    await labelPrinter.PrintContainerManifestAsync(ManifestPrinterVM);
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
