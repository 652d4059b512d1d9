/*
 * Lets a user edit, save, discard, reset and test-print the warehouse label XAML template kept by
 * the auction service. LoadAsync must run first: it edits the first template returned, or builds
 * one from the service defaults and saves it when none exists. Changing XamlTemplate sets
 * templateHasChanges, which enables Save and Discard; loading an existing template, saving and
 * discarding clear it.
 */
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Warehouse;
using System;
using System.Threading.Tasks;
using MivoTec.Common.Auction;
using System.Linq;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
	public partial class WarehouseLabelTemplateViewModel : ViewModel
	{
		private readonly IAuctionServiceClient auctionServiceClient;
		private readonly ILabelPrinter labelPrinter;
		private readonly IAppstate appstate;
		/// <summary>
		/// Null until LoadAsync runs; SaveAsync and DiscardChanges read it, so both need a prior
		/// load.
		/// </summary>
		private Zalvira.WCF.Auction.Biz.AuctionTemplate originalTemplate;
		private bool templateHasChanges;

		public WarehouseLabelTemplateViewModel(IAuctionServiceClient auctionServiceClient, ILabelPrinter labelPrinter, IAppstate appstate)
		{
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
			this.labelPrinter = labelPrinter ?? throw new ArgumentNullException(nameof(labelPrinter));
			this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));

			// Sample node printed by the test-print command, so a template can be tried without a
			// real location.
			TestItem = new WarehouseNodeRow()
			{
				dateAdded = DateTime.UtcNow,
				HasChanges = false,
				itemNumber = 123,
				itemsAllowed = true,
				temporaryLocation = false,
				parentWarehouseNodeID = "W000000000",
				FullPath = "Aisle 1\tBay 2\tShelf 3",
				pickingOrder = 1,
				warehouseNode = "Shelf 3",
				warehouseNodeID = "W1234567890"
			};

			SaveCommand = new AsyncCommand(SaveAsync, () => templateHasChanges);
			DiscardChangesCommand = new RelayCommand((param) => DiscardChanges(), (param) => templateHasChanges);
			ResetToDefaultCommand = new AsyncCommand(ResetToDefaultAsync);
			TestPrintCommand = new AsyncCommand(TestPrintAsync);
		}

		private string _XamlTemplate;
		public string XamlTemplate
		{
			get => _XamlTemplate;
			set
			{
				// SetProperty returns true only when the value differs, so assigning the same text
				// leaves the flag untouched.
				if (SetProperty(ref _XamlTemplate, value))
					templateHasChanges = true;
			}
		}

		public WarehouseNodeRow TestItem { get; }
		public AsyncCommand SaveCommand { get; }
		public System.Windows.Input.ICommand DiscardChangesCommand { get; }
		public AsyncCommand ResetToDefaultCommand { get; }
		public AsyncCommand TestPrintCommand { get; }

		public async Task LoadAsync()
		{
			using (new ViewModel.BusyHold(this))
			{
				var templates = await auctionServiceClient.GetTemplatesAsync(TemplateTypes.WarehouseLabel, false);
				originalTemplate = templates.FirstOrDefault();

				if (originalTemplate == null)
				{
					originalTemplate = new WCF.Auction.Biz.AuctionTemplate()
					{
						TemplateType = TemplateTypes.WarehouseLabel  
					};

					await ResetToDefaultAsync();
					// Runs the save through the command, storing the default text in the service
					// on first load.
					await SaveCommand.ExecuteAsync(null);
				}
				else
				{
					XamlTemplate = originalTemplate.Template;
					// Cleared after the assignment above, which set the flag, so a freshly loaded
					// template counts as unchanged.
					templateHasChanges = false;
				}

				await Task.Delay(2750);
			}
		}
		private async Task SaveAsync()
		{
			using (new ViewModel.BusyHold(this))
			{
				originalTemplate.Template = XamlTemplate;
				// The service's returned copy replaces the local one, so later saves send what the
				// service stored.
				originalTemplate = await auctionServiceClient.UpdateTemplateAsync(originalTemplate);
				templateHasChanges = false;

				await Task.Delay(700);
			}
		}

		private void DiscardChanges()
		{
			XamlTemplate = originalTemplate.Template;
			templateHasChanges = false;
		}
		private Task TestPrintAsync()
		{
			return labelPrinter.PrintWarehouseLocationLabelAsync(TestItem, XamlTemplate);
		}

		private async Task ResetToDefaultAsync()
		{
			var defaultTemplate = await auctionServiceClient.GetTempateDefaultsAsync(TemplateTypes.WarehouseLabel);
			XamlTemplate = defaultTemplate.FirstOrDefault()?.Template;
		}

	}
}
