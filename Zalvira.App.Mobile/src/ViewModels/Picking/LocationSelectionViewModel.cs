/*
 * Builds the warehouse-location choices for a multi-select filter and reports which locations are
 * chosen. Nodes come either from grouping items by the first warehouse location part or from a
 * given list of locations. On each rebuild, a new node copies the selection of an old node with
 * the same Location, and every node's IsSelected change refreshes BriefText.
 */
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvira.WCF.Core;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
	public class LocationSelectionViewModel : ViewModelBase, IMultiSelectionViewModel<LocationSelectionNodeViewModel>
	{
		public LocationSelectionViewModel()
		{
			Nodes = new List<LocationSelectionNodeViewModel>();
		}

		public string PromptText => "Select warehouse locations";

		public IReadOnlyList<LocationSelectionNodeViewModel> Nodes { get; private set; }
		/// <summary>
		/// Evaluated anew on each access, so it always reflects the current nodes' IsSelected
		/// values.
		/// </summary>
		public IEnumerable<LocationSelectionNodeViewModel> SelectedNodes => Nodes.Where(n => n.IsSelected);

		/// <summary>
		/// "All" when nothing is selected, since an empty selection filters nothing. Otherwise it
		/// joins the selected locations, for example "A1, B2".
		/// </summary>
		public string BriefText
		{
			get
			{
				if (SelectedNodes.Any())
				{
					return string.Join(", ", Nodes.Where(n => n.IsSelected).Select(n => n.Location).ToArray());
				}
				else
				{
					return "All";
				}
			}
		}

		/// <summary>
		/// Matches the item's first location part, or "[Unshelved]" when it has none, against each
		/// selected node's Location.
		/// </summary>
		public bool GetIsLocationSelected(Item item)
		{
			return SelectedNodes.FirstOrDefault(n => (item.WarehouseLocationParts.FirstOrDefault() ?? "[Unshelved]") == n.Location) != null;
		}

		public void RefreshItems(List<Item> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException(nameof(items));
			}

			var prevNodes = Nodes;
			// One node per distinct first location part. Items with no parts are grouped under
			// "[Unshelved]".
			Nodes = items
				.GroupBy(i => i.WarehouseLocationParts.FirstOrDefault() ?? "[Unshelved]")
				.SelectToList(g => new LocationSelectionNodeViewModel(g.Key));
			// Selections are carried over by matching Location, so a location that disappears
			// loses its selection.
			foreach (var oldNode in prevNodes)
			{
				var newNode = Nodes.FirstOrDefault(n => n.Location == oldNode.Location);
				if (newNode != null)
				{
					newNode.IsSelected = oldNode.IsSelected;
				}
			}
			// Removing the handler before adding it prevents a second subscription on any node
			// that already has one.
			foreach (var node in Nodes)
			{
				node.PropertyChanged -= Node_PropertyChanged;
				node.PropertyChanged += Node_PropertyChanged;
			}
			NotifyPropertyChanged(nameof(Nodes));
			NotifyPropertyChanged(nameof(BriefText));
		}
		/// <summary>
		/// This method was added to get the list of the locations with count from backend, instead of getting only limited locations and their counts.
		/// </summary>
		/// <param name="warehouseLocations"></param>
		public void RefreshItems(List<string> warehouseLocations)
		{
			if (warehouseLocations == null)
			{
				throw new ArgumentNullException(nameof(warehouseLocations));
			}
			var prevNodes = Nodes;

			// Replaces nulls in the caller's list itself. Entries are not grouped, so each entry
			// becomes its own node, duplicates included.
			for (int i = 0; i < warehouseLocations.Count; i++)
			{
				warehouseLocations[i] = warehouseLocations[i] ?? "[Unshelved]";

			}
			Nodes = warehouseLocations.SelectToList(g => new LocationSelectionNodeViewModel(g));
			foreach (var oldNode in prevNodes)
			{
				var newNode = Nodes.FirstOrDefault(n => n.Location == oldNode.Location);
				if (newNode != null)
				{
					newNode.IsSelected = oldNode.IsSelected;
				}
			}
			foreach (var node in Nodes)
			{
				node.PropertyChanged -= Node_PropertyChanged;
				node.PropertyChanged += Node_PropertyChanged;
			}
			NotifyPropertyChanged(nameof(Nodes));
			NotifyPropertyChanged(nameof(BriefText));
		}
		/// <summary>
		/// Keeps BriefText in step with user toggles made through each node's SelectCommand.
		/// </summary>
		void Node_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(LocationSelectionNodeViewModel.IsSelected))
			{
				//node.IsSelected must be set before NotifyPropertyChanged is called
			this.NotifyPropertyChanged(nameof(this.BriefText));
			}	

		}

		/// <summary>
		/// Throws on a null list. Otherwise it maps each order item to its Item.Value and rebuilds
		/// through RefreshItems.
		/// </summary>
		public void RefreshOrderItems(List<OrderItem> orderItems)
		{
			if (orderItems == null)
			{
				throw new ArgumentNullException(nameof(orderItems));
			}

			RefreshItems(orderItems.SelectToList(oi => oi.Item.Value));
		}
	}
}
