namespace Zalvira.UI.Auction.ViewModels.Settings
{
	using Zalvira.UI.Auction.Models;
	using Zalvira.UI.Commands;
	using Zalvira.UI.ViewModels;
	using Zalvira.WCF.Auction;
	using Zalvira.WCF.Auction.Biz;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows.Input;

	/// <summary>
	/// Settings view model for adding new classifications and updating the locations of them.
	/// </summary>
	public class LocationSettingsViewModel : ViewModel
	{
		#region Fields

		private readonly IAuctionServiceClient auctionServiceClient;
		private readonly IPresentation presentation;
		private string _AddFromFilePath;
		private string _AddFromFileStatus;

		// Backing fields
		private Building _SelectedBuilding;
		private IReadOnlyList<Building> _Buildings;
		private bool _ShowAllBuildings;
		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets the path to browse to building information.
		/// </summary>
		public string AddFromFilePath
		{
			get { return _AddFromFilePath; }
			set { SetProperty(ref _AddFromFilePath, value); }
		}

		/// <summary>
		/// Gets the status for adding buildings from a file.
		/// </summary>
		public string AddFromFileStatus
		{
			get { return _AddFromFileStatus; }
			set { SetProperty(ref _AddFromFileStatus, value); }
		}

		/// <summary>
		/// The building of the selected row.
		/// </summary>
		public Building SelectedBuilding
		{
			get { return _SelectedBuilding; }
			set { SetProperty(ref _SelectedBuilding, value); }
		}

		/// <summary>
		/// Gets the list of buildings.
		/// </summary>
		public IReadOnlyList<Building> Buildings
		{
			get { return _Buildings; }
			private set
			{
				SetProperty(ref _Buildings, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether all buildings should be display or only active ones.
		/// </summary>
		public bool ShowAllBuildings
		{
			get { return _ShowAllBuildings; }
			private set 
			{
				SetProperty(ref _ShowAllBuildings, value);
			}
		}
		#endregion
		#region Commands

		/// <summary>
		/// Requests to create a new building.
		/// </summary>
		public ICommand BuildingAddCommand { get; }

		/// <summary>
		/// Requests to update a building.
		/// </summary>
		public ICommand BuildingEditCommand { get; }

		/// <summary>
		/// Requests to add buildings from a file.
		/// </summary>
		public ICommand BuildingAddFromFileCommand { get; }

		/// <summary>
		/// Requests to toggle whether a building is available for checkin.
		/// </summary>
		public AsyncCommand ToggleEnabled { get; }

		/// <summary>
		/// Request to toggle whether all buildings show or only the active buildings.
		/// </summary>
		public AsyncCommand ToggleShowAllBuildings { get; }
		#endregion

		/// <summary>
		/// Create a new <see cref="LocationSettingsViewModel"/>.
		/// </summary>
		/// <param name="auctionServiceClient">Service client for auction services.</param>
		/// <param name="presentation">Navigation tools.</param>
		public LocationSettingsViewModel(IAuctionServiceClient auctionServiceClient, IPresentation presentation)
		{
			// Backing field sets
			this.auctionServiceClient = auctionServiceClient ?? throw new System.ArgumentNullException(nameof(auctionServiceClient));
			this.presentation = presentation ?? throw new System.ArgumentNullException(nameof(presentation));

			// Command sets
			BuildingAddCommand = new AsyncCommand(BuildingAddCommandExecuteAsync);
			BuildingEditCommand = AsyncCommand.Create<Building>(BuildingEditCommandExecuteAsync);
			BuildingAddFromFileCommand = new AsyncCommand(AddBuldingsFromFileAsync);
			ToggleEnabled = new AsyncCommand(ToggleEnabledExecuteAsync);
			ToggleShowAllBuildings = new AsyncCommand(ToggleShowAllBuildingsExecuteAsync);
		}

		private async Task ToggleEnabledExecuteAsync()
		{
			using (new BusyHold(this))
			{
				// This acts on the selected row, not a command parameter, and with no selection it
				// only reloads.
				var building = SelectedBuilding;
				if (building != null)
				{
					building.Enabled = !building.Enabled;
					await auctionServiceClient.UpdateBuildingAsync(building);
				}

				await RefreshBuildingsAsync();
			}

		}

		private async Task ToggleShowAllBuildingsExecuteAsync()
		{
			ShowAllBuildings = !ShowAllBuildings;
			await RefreshBuildingsAsync();
		}

		/// <summary>
		/// Loads initial data.
		/// </summary>
		/// <returns>An awaitable task.</returns>
		protected override async Task OnLoadDataAsync()
		{
			// Authentication is tried only when no token is held yet, before the first fetch.
			if (auctionServiceClient.Neatoken == null)
			{
				await auctionServiceClient.TryAuthenticateAsync();
			}

			await RefreshBuildingsAsync();
		}

		private async Task BuildingAddCommandExecuteAsync()
		{
			var viewModelClosedArgs = presentation.ShowViewModel<BuildingViewModel, Building>(new Building(), BuildingViewModel.Mode.Add, auctionServiceClient);
			if (!viewModelClosedArgs.WasCanceled)
			{
				await RefreshBuildingsAsync();
			}
		}

		private async Task BuildingEditCommandExecuteAsync(Building building)
		{
			var viewModelClosedArgs = presentation.ShowViewModel<BuildingViewModel, Building>(building, BuildingViewModel.Mode.Edit, auctionServiceClient);
			if (!viewModelClosedArgs.WasCanceled)
			{
				await RefreshBuildingsAsync();
			}
		}

		private async Task RefreshBuildingsAsync()
		{
			using (new BusyHold(this))
			{
				var buildings = await auctionServiceClient.GetBuildingsAsync();
				// A null result leaves the list as it was.
				if (buildings != null)
				{
					Buildings = buildings.Where(b => b.Enabled || ShowAllBuildings).ToList();
				}
			}
		}

		private async Task AddBuldingsFromFileAsync()
		{
			try
			{
				AddFromFileStatus = "Loading File";
				// ReadAllLines throws on a missing or empty path; the catch below shows the
				// message as the status.
				var fileBuildings = BuildingFileLine.ParseFile(File.ReadAllLines(AddFromFilePath));
				AddFromFileStatus = "Adding Buildings";
				foreach (var fileBuilding in fileBuildings)
				{
					// Each row is saved through the same view model as a manual add, so it gets
					// the same save path.
					var addVm = new BuildingViewModel(fileBuilding.ToBuilding(), BuildingViewModel.Mode.Add, auctionServiceClient);
					// Rows are saved one at a time, so a failure part-way leaves the earlier rows
					// saved and skips the rest.
					await addVm.SaveCommand.ExecuteAsync();
				}
				AddFromFileStatus = "Done.";
			}
			catch (System.Exception ex)
			{
				AddFromFileStatus = ex.Message;
			}
			// The list is reloaded whether the import worked or failed, so any rows that were
			// saved still show up.
			await RefreshBuildingsAsync();
		}
	}
}
