/*
 * Lets a picker search orders by typed or scanned text and pick which of them go into a new pick
 * list. A search fills Results with item view models. Each item's IsSelected changes are forwarded
 * here to refresh the summary properties and to recompute which other results may still be chosen.
 * Single-item orders can be combined freely among themselves. Any combination that involves a
 * multi-item order needs every order to be for pickup, with matching buyer name and address.
 * Creating the pick list gathers the items of all selected orders, starts navigation to the edit
 * screen and then clears the search.
 */
using MoreLinq;
using Zalvira.UI;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using MivoTec.Common.Enumerators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
    public class CustomPickListViewModel : ViewModelBase_BarcodeReader
	{
		/// <summary>
		/// These services are kept so they can be passed on to the pick list edit screen when a
		/// pick list is created.
		/// </summary>
		readonly IPresentationService presentationService;
		readonly IAuctionServiceClient auctionServiceClient;
		readonly ISoundPlayer soundPlayer;
		readonly IBarcodeReader barcodeReader;
		readonly ISettings settings;


		public CustomPickListViewModel(IPresentationService presentationService, IAuctionServiceClient auctionServiceClient, ISoundPlayer soundPlayer, IBarcodeReader barcodeReader, ISettings settings) : base(barcodeReader)
		{
			this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
			this.auctionServiceClient = auctionServiceClient ?? throw new System.ArgumentNullException(nameof(auctionServiceClient));
			this.soundPlayer = soundPlayer ?? throw new System.ArgumentNullException(nameof(soundPlayer));
			this.barcodeReader = barcodeReader ?? throw new System.ArgumentNullException(nameof(barcodeReader));
			this.settings = settings ?? throw new System.ArgumentNullException(nameof(settings));

			SearchCommand = new AsyncCommand(SearchCommandExecuteAsync);
			CreatePickListCommand = new AsyncCommand(CreatePickListCommandExecuteAsync);
		}

		string _SearchQueryText;
		public string SearchQueryText
		{
			get => _SearchQueryText;
			set => SetProperty(ref _SearchQueryText, value);
		}

		IReadOnlyList<CustomPickListItemViewModel> _Results;
		public IReadOnlyList<CustomPickListItemViewModel> Results
		{
			get => _Results;
			// Moves the PropertyChanged subscriptions from the old list to the new one, so that
			// items from a discarded search no longer drive selection logic here.
			private set
			{
				// Captured before SetProperty overwrites the field, since the old items are still
				// needed for unsubscribing.
				var prevResults = _Results;
				if (SetProperty(ref _Results, value))
				{
					if (prevResults != null)
					{
						foreach (var result in prevResults)
						{
							result.PropertyChanged -= Result_PropertyChanged;
						}
					}
					if (_Results != null)
					{
						foreach (var result in _Results)
						{
							result.PropertyChanged += Result_PropertyChanged;
						}
					}
					NotifyPropertyChanged(nameof(SelectionSummaryText));
					NotifyPropertyChanged(nameof(HasSelectedResults));
					NotifyPropertyChanged(nameof(HasMultipleResults));
				}
			}
		}

		/// <summary>
		/// Handles IsSelected changes only. Setting IsSelectable or SelectableReason during the
		/// eligibility refresh raises other property names, so it does not re-enter this branch.
		/// </summary>
		void Result_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(CustomPickListItemViewModel.IsSelected))
			{
				NotifyPropertyChanged(nameof(SelectionSummaryText));
				NotifyPropertyChanged(nameof(HasSelectedResults));
				NotifyPropertyChanged(nameof(HasMultipleResults));

				RefreshSelectionEligibility();

				// directly initiate the pick list creation if this is the only order in the result set
				if (Results.Count == 1 && Results[0].IsSelected)
				{
					WatchTaskAndForget(CreatePickListCommand.ExecuteAsync());
				}
			}
		}

		bool _ShowNoResultsFound;
		public bool ShowNoResultsFound
		{
			get => _ShowNoResultsFound;
			set => SetProperty(ref _ShowNoResultsFound, value);
		}

		/// <summary>
		/// Null rather than a count when nothing is selected. For example, three selected results
		/// give "3 orders selected".
		/// </summary>
		public string SelectionSummaryText
		{
			get
			{
				if (Results == null)
				{
					return null;
				}

				var selectedCount = Results.Count(x => x.IsSelected);

				if (selectedCount == 0)
				{
					return null;
				}
				else if (selectedCount == 1)
				{
					return "1 order selected";
				}
				else
				{
					return $"{selectedCount} orders selected";
				}
			}
		}
		public bool HasSelectedResults
		{
			get
			{
				var results = Results;
				if (results is null) return false;
				return results.Count(x => x.IsSelected) > 0;
			}
		}
		/// <summary>
		/// When Results is null, the lifted comparison null &gt; 1 is false.
		/// </summary>
		public bool HasMultipleResults => Results?.Count > 1;

		public AsyncCommand SearchCommand { get; }
		public AsyncCommand CreatePickListCommand { get; }
		/// <summary>
		/// Returns at once for an empty query. Otherwise it runs up to three queries that share one
		/// result budget of 15.
		/// </summary>
		public async Task SearchCommandExecuteAsync()
		{
			if (string.IsNullOrEmpty(SearchQueryText))
			{
				return;
			}

			using (new ViewModel.BusyHold(this))
			{
				try
				{
					var query = new InventoryQuery()
					{
						SearchQuery = SearchQueryText
					};

					// Each query may return only what the earlier ones left. For example, 10
					// consignment orders leave 5; if 3 multi-orders follow, the single-order query
					// may return at most 2.
					int remainingCapacity = 15;
					ShowNoResultsFound = false;
					// Cleared before querying so a failed search does not leave stale results, and
					// so the old items are unsubscribed.
					Results = null;

					var orders = await auctionServiceClient.GetOrdersAsync(OrderItemFilterMode.ItemsForConsignmentsOnly, query, 0, remainingCapacity);

					remainingCapacity -= orders.Count;
					var multiOrders = await auctionServiceClient.GetOrdersAsync(OrderItemFilterMode.PackedMultiOrders, query, 0, remainingCapacity);

					remainingCapacity -= multiOrders.Count;
					orders.AddRange(multiOrders);

					var singleOrders = await auctionServiceClient.GetOrdersAsync(OrderItemFilterMode.PackedSingleOrders, query, 0, remainingCapacity);
					orders.AddRange(singleOrders);

					// DistinctBy keeps the first occurrence of each OrderID, so an order found by
					// several queries appears once, in its earliest query's position.
					Results = orders.DistinctBy(o => o.OrderID).Select(o => new CustomPickListItemViewModel(o, presentationService)).ToList();

					if (Results.Count == 0)
					{
						ShowNoResultsFound = true;
					}

				}
				catch (Exception ex)
				{
					Logger.LogException(ex);
					await presentationService.ShowAlertAsync($"An error has occurred causing the custom search to fail. If this error persists, please contact Neatoscan support!");
				}
			}
		}

		/// <summary>
		/// An async void event handler, so any failure is caught and reported here rather than left
		/// to escape the handler.
		/// </summary>
		protected override async void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e)
		{
		    try
		    {
				SearchQueryText = e.Barcode;
				await SearchCommand.ExecuteAsync();
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				await presentationService.ShowAlertAsync($"An error has occurred causing the scanned search query to fail. If this error persists, please contact Neatoscan support!");
			}
		}

		/// <summary>
		/// Flattens the items of every selected order into one list for the edit screen. With no
		/// selection it only shows an alert.
		/// </summary>
		async Task CreatePickListCommandExecuteAsync()
		{
			// create the OrderItem which will be passed to the pick list edit view model
			
			var orderItems = 
				Results.Where(x => x.IsSelected).Select(x => x.Order)
				.SelectMany(x => x.Items).ToList();

			if (orderItems.Count == 0)
			{
				await presentationService.ShowAlertAsync("Select at least one order to create a pick list.");
				return;
			}
			
			// Navigation is started before the delay so the two overlap. The delay only keeps the
			// selection visible briefly.
			var navigateTask = 
				presentationService.NavigateToPickListEditViewModelAsync(orderItems, auctionServiceClient, soundPlayer, barcodeReader, settings);

			//UX touch: show user that there is a pick list created
			await Task.Delay(1500);
			
			// Clearing Results unsubscribes every item before navigation is awaited, so the list
			// is empty on return.
			Results = null;
			SearchQueryText = null;

			await navigateTask;
		}

		/// <summary>
		/// Re-evaluates every result against the currently selected others. Orders with more than
		/// one item use the multi-order rules and the rest use the single-order rules.
		/// </summary>
		void RefreshSelectionEligibility()
		{
			foreach (var result in Results)
			{
				// Excludes the result itself, so an order's own selection never blocks it.
				var otherSelectedOrders = Results.Except(new CustomPickListItemViewModel[] { result }).Where(x => x.IsSelected).Select(x => x.Order).ToList();

				if (result.Order.Items.Count > 1)
				{
					var (isEligible, reason) = IsMultiOrderSelectable(result.Order, otherSelectedOrders);
					result.IsSelectable = isEligible;
					result.SelectableReason = reason;
				}
				else
				{
					var (isEligible, reason) = IsSingleOrderSelectable(result.Order, otherSelectedOrders);
					result.IsSelectable = isEligible;
					result.SelectableReason = reason;
				}
			}
		}
		/// <summary>
		/// Requires exactly one item. It checks only the selected multi-item orders: other
		/// single-item orders never block it.
		/// </summary>
		static (bool isEligible, string reason) IsSingleOrderSelectable(Order order, IEnumerable<Order> otherSelectedOrders)
		{
			if (order.Items.Count != 1)
			{
				throw new ArgumentException("Expected exactly one item on the order.", nameof(order));
			}

			if (otherSelectedOrders.Count() == 0)
			{
				return (true, null);
			}

			var firstIsPickup = order.FulfillmentLevel == "Pickup" || order.FulfillmentLevel == "Local Pickup";

			// The first selected multi-order that fails decides the reason. It fails when that
			// multi-order is not for pickup, or is for pickup while this order is not. Buyer name
			// and first address line are compared case-insensitively, and this order's address
			// must be non-empty.
			foreach (var otherSelectedOrder in otherSelectedOrders.Where(x => x.Items.Count > 1).ToList())
			{
				var multiIsPickup = otherSelectedOrder.FulfillmentLevel == "Pickup" || otherSelectedOrder.FulfillmentLevel == "Local Pickup";
				if (multiIsPickup && !firstIsPickup)
				{
					return (false, "A multi-order that is for pickup is already selected.");
				}
				else if (!multiIsPickup)
				{
					return (false, "A multi-order that is not for pickup is already selected.");
				}
				else if (order.ShippingName?.ToLower() != otherSelectedOrder.ShippingName?.ToLower())
				{
					return (false, "A multi-order with a different buyer name is already selected.");
				}
				else if (order.AddressLine1?.ToLower() != otherSelectedOrder.AddressLine1?.ToLower() || string.IsNullOrEmpty(order.AddressLine1))
				{
					return (false, "A multi-order with a different address is already selected.");
				}
			}

			return (true, null);
		}
		/// <summary>
		/// Requires two or more items. Alone it is always eligible. With others selected, it must
		/// itself be for pickup, and each selected order must be for pickup with an exactly equal
		/// buyer name and first address line, and a non-empty address.
		/// </summary>
		static (bool isEligible, string reason) IsMultiOrderSelectable(Order order, IEnumerable<Order> otherSelectedOrders)
		{
			if (order.Items.Count < 2)
			{
				throw new ArgumentException("Expected two or more items on the order.", nameof(order));
			}

			if (otherSelectedOrders.Count() == 0)
			{
				return (true, null);
			}

			if (order.FulfillmentLevel != "Pickup" && order.FulfillmentLevel != "Local Pickup")
			{
				return (false, "Only pickup multi orders are eligible for multi-selection.");
			}

			foreach (var otherSelectedOrder in otherSelectedOrders)
			{
				if (otherSelectedOrder.FulfillmentLevel != "Pickup" && otherSelectedOrder.FulfillmentLevel != "Local Pickup")
				{
					return (false, "An order that is not for pickup is already selected.");
				}
				else if (order.ShippingName != otherSelectedOrder.ShippingName)
				{
					return (false, "An order with a different buyer name is already selected.");
				}
				else if (order.AddressLine1 != otherSelectedOrder.AddressLine1 || string.IsNullOrEmpty(order.AddressLine1))
				{
					return (false, "An order with a different address is already selected.");
				}
			}

			return (true, null);
		}
	}
}
