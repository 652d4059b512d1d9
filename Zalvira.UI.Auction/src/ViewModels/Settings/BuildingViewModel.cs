/*
 * Dialog view model that adds or edits one building. The Building passed in is exposed as is, and
 * Save sends that same object to UpdateBuildingAsync. The dialog then closes as not canceled,
 * carrying the building the service returned. Cancel closes as canceled with no value. Mode only
 * decides the title.
 */
using System;
using System.Threading.Tasks;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
	/// <summary>
	/// Adds or edits one building; Save stores it and closes with the saved building.
	/// </summary>
	public class BuildingViewModel : DialogViewModel<Building>
	{
		public enum Mode { Add, Edit }

		private readonly IAuctionServiceClient auctionServiceClient;
		private readonly Mode mode;

		public BuildingViewModel(Building building, Mode mode, IAuctionServiceClient auctionServiceClient)
		{
			Building = building ?? throw new ArgumentNullException(nameof(building));
			this.mode = mode;
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
			SaveCommand = new AsyncCommand(SaveCommandExecuteAsync);
			// Passes true as wasCanceled; the value falls back to the default, so the dialog
			// result carries null.
			CancelCommand = new RelayCommand(() => OnCloseDialogRequest(true));
		}

		public override string DialogTitle => mode == Mode.Add ? "Add Building" : "Edit Building";

		public Building Building { get; }

		public AsyncCommand SaveCommand { get; }

		public RelayCommand CancelCommand { get; }

		private async Task SaveCommandExecuteAsync()
		{
			// The close request is raised only after the update returns. If the call throws, no
			// close request is raised and the dialog stays open.
			OnCloseDialogRequest(false, await auctionServiceClient.UpdateBuildingAsync(Building));
		}
	}
}
