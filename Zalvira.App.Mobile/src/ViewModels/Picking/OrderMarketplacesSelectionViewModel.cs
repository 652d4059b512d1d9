/*
 * Keeps the marketplace choices for the pick list and a one-line summary of them. A refresh
 * replaces every node. Before it does, it reads which marketplaces were selected and reapplies
 * that to the new nodes, then wires each node so that toggling it updates the summary.
 */
using MivoTec.Common;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
	/// <summary>
	/// Picks the marketplaces whose orders go on the pick list; none selected means all.
	/// </summary>
	public class OrderMarketplacesSelectionViewModel : ViewModelBase, IMultiSelectionViewModel<OrderMarketplacesSelectionNodeViewModel>
	{
		public string PromptText => "Select marketplaces";

		public IReadOnlyList<OrderMarketplacesSelectionNodeViewModel> Nodes { get; private set; } = new List<OrderMarketplacesSelectionNodeViewModel>();
		/// <summary>
		/// Re-evaluated on each access, so it always reflects the current nodes.
		/// </summary>
		public IEnumerable<OrderMarketplacesSelectionNodeViewModel> SelectedNodes => Nodes.Where(n => n.IsSelected);

		/// <summary>
		/// For example, two selected nodes give their display names joined as "A, B".
		/// </summary>
		public string BriefText => SelectedNodes.Any() ? string.Join(", ", SelectedNodes.Select(n => n.ToString())) : "All";

		/// <summary>
		/// Offers the given marketplaces; one still offered keeps its selection.
		/// </summary>
		public void RefreshOrderItems(List<AuctionTypes> marketplaces)
		{
			if (marketplaces == null) throw new ArgumentNullException(nameof(marketplaces));

			// The selection is read before Nodes is replaced, because the old nodes are discarded.
			var selected = SelectedNodes.Select(n => n.Marketplace).ToList();
			// Distinct drops repeated marketplaces, so three orders from one marketplace give one
			// node.
			Nodes = marketplaces.Distinct().Select(m => new OrderMarketplacesSelectionNodeViewModel(m) { IsSelected = selected.Contains(m) }).ToList();
			foreach (var node in Nodes)
			{
				// Without this handler, toggling a node would leave BriefText stale.
				node.PropertyChanged += (sender, e) =>
				{
					if (e.PropertyName == nameof(OrderMarketplacesSelectionNodeViewModel.IsSelected))
						NotifyPropertyChanged(nameof(BriefText));
				};
			}
			// The private setter raises nothing, so the new list is announced here.
			NotifyPropertyChanged(nameof(Nodes));
			NotifyPropertyChanged(nameof(BriefText));
		}
	}
}
