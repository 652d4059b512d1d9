using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.ViewModels.Settings.SchedulingProfiles
{
	/// <summary>
	/// Lists the scheduling profiles and opens add, edit and delete for them; the list reloads
	/// after every change.
	/// </summary>
	public class SchedulingProfilesViewModel : ViewModel
	{
		readonly IAuctionServiceClient auctionServiceClient;
		readonly IPresentation presentation;

		IReadOnlyList<SchedulingProfile> _SchedulingProfiles;
		/// <summary>
		/// Get the collection of <see cref="SchedulingProfile"/> instances.
		/// </summary>
		public IReadOnlyList<SchedulingProfile> SchedulingProfiles
		{
			get => _SchedulingProfiles;
			private set => SetProperty(ref _SchedulingProfiles, value);
		}

		SchedulingProfile _SelectedProfile;
		/// <summary>
		/// Get or set the <see cref="SchedulingProfile"/> that is currently selected.
		/// </summary>
		public SchedulingProfile SelectedProfile
		{
			get => _SelectedProfile;
			set => SetProperty(ref _SelectedProfile, value);
		}

		/// <summary>
		/// Get the command that adds a new scheduling profile.
		/// </summary>
		public AsyncCommand AddCommand { get; }

		public AsyncCommand EditCommand { get; }

		public AsyncCommand DeleteCommand { get; }

		/// <summary>
		/// Create a new instance of <see cref="SchedulingProfilesViewModel"/>.
		/// </summary>
		/// <param name="auctionServiceClient"></param>
		/// <param name="presentation"></param>
		public SchedulingProfilesViewModel(IAuctionServiceClient auctionServiceClient, IPresentation presentation)
		{
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
			this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

			AddCommand = new AsyncCommand(AddProfileCommandExecute);
			EditCommand = new AsyncCommand(EditProfile);
			DeleteCommand = new AsyncCommand(DeleteProfile);
		}

		/// <summary>
		/// Load the initial data.
		/// </summary>
		/// <returns><see cref="Task"/>.</returns>
		public async Task LoadAsync()
		{
			await RefreshAsync();
		}

		/// <summary>
		/// Refresh the list of Scheduling profiles.
		/// </summary>
		private async Task RefreshAsync()
		{
			using (new ViewModel.BusyHold(this))
			{
				var response = await auctionServiceClient.GetSchedulingProfilesAsync();
				//Profiles without a friendly name are not shown.
				if (response != null)
				{
					// When the response is null the list is left as it was instead of being
					// cleared.
					this.SchedulingProfiles = response.Where(i=>!string.IsNullOrEmpty(i.FriendlyName)).ToList();
				}
			}
		}

		private async Task AddProfileCommandExecute()
		{
			// Cancelling the dialog skips the reload; any other result reloads the list so it
			// shows the server's state.
			var results = presentation.ShowViewModel<SchedulingProfileViewModel, SchedulingProfile>(auctionServiceClient, new SchedulingProfile());

			if (!results.WasCanceled)
			{
				await RefreshAsync();
			}
		}

		private async Task EditProfile()
		{
			// The command has no enable condition, so nothing happens when no profile is selected.
			if (SelectedProfile == null)
			{
				return;
			}

			var results = presentation.ShowViewModel<SchedulingProfileViewModel, SchedulingProfile>(auctionServiceClient, SelectedProfile);

			if (!results.WasCanceled)
			{
				await RefreshAsync();
			}
		}

		/// <summary>
		/// Deletes on the server, then reloads the list so the removed profile disappears.
		/// </summary>
		private async Task DeleteProfile()
		{
			await auctionServiceClient.DeleteSchedulingProfileAsync(SelectedProfile);
			await RefreshAsync();
		}
	}
}
