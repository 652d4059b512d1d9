using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.ViewModels.Settings.BusinessPolicies;

/// <summary>
/// Lists the seller's business policies and handles adding, editing, enabling or disabling, and
/// showing or hiding disabled ones. Every action ends by reloading the list from the server.
/// </summary>
public class BusinessPoliciesViewModel : ViewModel
{
    #region Private Declarations
    private readonly IAuctionServiceClient auctionServiceClient;
    private readonly IAppstate appstate;
    private readonly IPresentation presentation;
    private bool _ShowAllPolicies;
    private IReadOnlyList<ListingBusinessPolicy> _BusinessPolicies;
    private ListingBusinessPolicy _SelectedBusinessPolicy;
    #endregion

    #region Constructor/Destructor/Disposers/Event Handlers

    public BusinessPoliciesViewModel(IAuctionServiceClient auctionServiceClient, IAppstate appstate, IPresentation presentation)
    {
        this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
        this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));
        this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

        AddBusinessPolicyCommand = new AsyncCommand(AddBusinessPolicyCommandExecute);
        EditBusinessPolicyCommand = new AsyncCommand(EditBusinessPolicyCommandExecute);
        ToggleShowAllPoliciesCommand = new AsyncCommand(ToggleShowAllPoliciesCommandExecuteAsync);
        ToggleEnabledCommand = AsyncCommand.Create<ListingBusinessPolicy>(ToggleEnabledComandExecuteAsync);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// If disabled business policies should be shown as well as active ones
    /// </summary>
    public bool ShowAllPolicies
    {
        get => _ShowAllPolicies;
        private set => SetProperty(ref _ShowAllPolicies, value);
    }

    /// <summary>
    /// Collection of all business policies, will be filtered based on <see cref="ShowAllPolicies"/>
    /// </summary>
    public IReadOnlyList<ListingBusinessPolicy> BusinessPolicies
    {
        get => _BusinessPolicies;
        private set => SetProperty(ref _BusinessPolicies, value);
    }

    /// <summary>
    /// The currently selected business policy for actions
    /// </summary>
    public ListingBusinessPolicy SelectedBusinessPolicy
    {
        get => _SelectedBusinessPolicy;
        set => SetProperty(ref _SelectedBusinessPolicy, value);
    }

    /// <summary>
    /// The command for adding a business policy to the system
    /// </summary>
    public AsyncCommand AddBusinessPolicyCommand { get; }
    /// <summary>
    /// The command for editing the business policy selected in <see cref="SelectedBusinessPolicy"/>
    /// </summary>
    public AsyncCommand EditBusinessPolicyCommand { get; }
    /// <summary>
    /// Toggles the <see cref="ShowAllPolicies"/> property
    /// </summary>
    public AsyncCommand ToggleShowAllPoliciesCommand { get; }
    /// <summary>
    /// Toggles the enabled status of a business policy
    /// </summary>
    public AsyncCommand ToggleEnabledCommand { get; }
    #endregion

    #region Public Functions

    /// <summary>
    /// Loads all business policies from the system depending on <see cref="ShowAllPolicies"/>
    /// </summary>
    public async Task LoadAsync()
    {
        await RefreshAsync();
    }

    #endregion

    #region Private Functions

    private async Task RefreshAsync()
    {
        // BusyHold marks the view model busy for the duration of the load and clears it when
        // disposed, even if the call throws.
        using (new BusyHold(this))
        {
            // All policies are always fetched. Disabled ones are filtered out locally, so toggling
            // ShowAllPolicies needs no different server query.
            var allPolicies = await auctionServiceClient.GetListingBusinessPoliciesAsync(false, false);
            // With ShowAllPolicies off, only enabled policies remain. With it on, every fetched
            // policy is kept.
            this.BusinessPolicies = allPolicies.Where(bp => bp.Enabled || ShowAllPolicies).ToList();
        }
    }
    #endregion

    #region Command Executes

    private async Task AddBusinessPolicyCommandExecute()
    {
        // A new policy starts as a Return type with an empty name. The list is reloaded afterwards
        // to pick up anything saved.
        presentation.ShowViewModel<BusinessPolicyViewModel, ListingBusinessPolicy>(auctionServiceClient, new ListingBusinessPolicy("", ListingBusinessPolicyType.Return), appstate);
        await RefreshAsync();
    }

    private async Task EditBusinessPolicyCommandExecute()
    {
        // Edits act on SelectedBusinessPolicy, so a policy must be selected before this command
        // runs.
        presentation.ShowViewModel<BusinessPolicyViewModel, ListingBusinessPolicy>(auctionServiceClient, SelectedBusinessPolicy, appstate);
        await RefreshAsync();
    }

    private async Task ToggleShowAllPoliciesCommandExecuteAsync()
    {
        // The flag must flip before the refresh, because the filter in RefreshAsync reads it.
        ShowAllPolicies = !ShowAllPolicies;
        await RefreshAsync();
    }

    private async Task ToggleEnabledComandExecuteAsync(ListingBusinessPolicy policy)
    {
        using (new BusyHold(this))
        {
            // Set enabled and update server
            policy.Enabled = !policy.Enabled;
            // The passed policy object is changed locally before the server call. The list is then
            // reloaded, so what is shown reflects the server.
            await auctionServiceClient.UpdateListingBusinessPolicyAsync(policy);

            // Refresh the business policies from the server
            await RefreshAsync();
        }
    }
    #endregion
}
