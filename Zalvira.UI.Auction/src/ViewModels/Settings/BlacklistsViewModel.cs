/*
 * Loads blacklists from the auction service and adds an empty one for each enabled marketplace
 * that has none. It keeps only those for enabled marketplaces, wraps each in a BlacklistViewModel
 * for editing and selects the first. SaveCommand exports every wrapper and sends each to the
 * service in turn. Both loading and saving run inside a BusyHold on this view model.
 */
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public class BlacklistsViewModel : ViewModel
    {
        #region Fields
        private readonly IAuctionServiceClient auctionServiceClient;

        IReadOnlyList<BlacklistViewModel> _BlacklistViewModels;
        BlacklistViewModel _SelectedBlacklistViewModel;
        #endregion

        public BlacklistsViewModel(IAuctionServiceClient auctionServiceClient)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException();

            SaveCommand = new AsyncCommand(SaveCommandExecuteAsync);
        }

        #region Properties

        public IReadOnlyList<BlacklistViewModel> BlacklistViewModels
        {
            get { return _BlacklistViewModels; }
            private set { SetProperty(ref _BlacklistViewModels, value); }
        }

        public BlacklistViewModel SelectedBlacklistViewModel
        {
            get { return _SelectedBlacklistViewModel; }
            set { SetProperty(ref _SelectedBlacklistViewModel, value); }
        }

        public AsyncCommand SaveCommand { get; }

        #endregion

        protected override async Task OnLoadDataAsync()
        {
            using (new BusyHold(this))
            {
                List<Blacklist> blacklists = (await auctionServiceClient.GetBlacklistsAsync(false)).ToList();

                List<AuctionTypes> enabledMarketplaces = OptionsProvider.GetEnabledMarketplaces();

                // For example, if marketplaces A and B are enabled and the service returns only A,
                // a new Blacklist for B is added here with a default ID and no Body.
                List<Blacklist> defaultBlacklists = enabledMarketplaces
                    .Where((m) => { return !blacklists.Any((b) => { return b.Marketplace == m; }); })
                    .Select(m => new Blacklist { Marketplace = m })
                    .ToList();

                blacklists.AddRange(defaultBlacklists);

                // Blacklists the service returns for marketplaces that are no longer enabled are
                // dropped here, so they are neither shown nor saved.
                BlacklistViewModels = blacklists
                    .Where((b) => { return enabledMarketplaces.Contains(b.Marketplace); })
                    .Select((b) => { return new BlacklistViewModel(b); })
                    .ToList();

                // This is null when no marketplace is enabled.
                SelectedBlacklistViewModel = BlacklistViewModels.FirstOrDefault();
            }
        }

        private async Task SaveCommandExecuteAsync()
        {
            using (new BusyHold(this))
            {
                // Every entry is sent, including defaults created at load and unchanged ones. Each
                // update is awaited before the next starts.
                foreach (BlacklistViewModel blackListViewModel in BlacklistViewModels)
                {
                    Blacklist blacklist = blackListViewModel.ExportBlacklist();
                    await auctionServiceClient.UpdateBlacklistAsync(blacklist);
                }
            }
        }
    }
}
