/*
 * One marketplace entry in the pick list's marketplace selection. It can be toggled on and off and
 * shows the marketplace's display name.
 */
using MivoTec.Common;
using MivoTec.Common.Auction;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
	public class OrderMarketplacesSelectionNodeViewModel : ViewModelBase, IMultiSelectionNodeViewModel
	{
		public OrderMarketplacesSelectionNodeViewModel(AuctionTypes marketplace)
		{
			Marketplace = marketplace;
			// Each execution flips the selection.
			SelectCommand = new Command(() => IsSelected = !IsSelected);
		}

		public AuctionTypes Marketplace { get; }

		bool _IsSelected;
		public bool IsSelected
		{
			get => _IsSelected;
			// SetProperty raises PropertyChanged, which the parent list watches to refresh its
			// summary text.
			set => SetProperty(ref _IsSelected, value);
		}

		public Command SelectCommand { get; }

		public override string ToString()
		{
			// This text is what the parent's BriefText joins.
			return Marketplace.DisplayName();
		}
	}
}
