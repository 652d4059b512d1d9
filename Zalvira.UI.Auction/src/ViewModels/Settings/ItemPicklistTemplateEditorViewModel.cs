/*
 * Holds the account's pick list templates for a settings section. Templates starts as an empty
 * list, so bindings see no items rather than null before LoadAsync runs. LoadAsync fetches only
 * pick list templates from the auction service and swaps in the whole list, raising a change
 * notification through SetProperty.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using MivoTec.Common.Auction;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    /// <summary>
    /// Settings section holding the account's item pick list templates.
    /// </summary>
    public class ItemPicklistTemplateEditorViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;

        public ItemPicklistTemplateEditorViewModel(IAuctionServiceClient auctionServiceClient)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
        }

        private IReadOnlyList<AuctionTemplate> _Templates = new List<AuctionTemplate>();
        public IReadOnlyList<AuctionTemplate> Templates
        {
            get => _Templates;
            private set => SetProperty(ref _Templates, value);
        }

        public async Task LoadAsync()
        {
            // Each call replaces the list rather than appending to it, so calling LoadAsync again
            // refreshes it.
            Templates = await auctionServiceClient.GetTemplatesAsync(TemplateTypes.PickList);
        }
    }
}
