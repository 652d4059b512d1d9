/*
 * Holds the account's Shopify settings for a settings section. ShopifySettings stays null until
 * LoadAsync completes. It is then replaced by what the auction service returns, with a change
 * notification raised through SetProperty, so bindings must cope with null before loading.
 */
using System;
using System.Threading.Tasks;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    /// <summary>
    /// Settings section for the account's marketplace connections (Shopify).
    /// </summary>
    public class MarketplaceSettingsViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;

        public MarketplaceSettingsViewModel(IAuctionServiceClient auctionServiceClient)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
        }

        private ShopifySettings _ShopifySettings;
        public ShopifySettings ShopifySettings
        {
            get => _ShopifySettings;
            // Private setter: within this class only LoadAsync assigns it.
            private set => SetProperty(ref _ShopifySettings, value);
        }

        public async Task LoadAsync()
        {
            ShopifySettings = await auctionServiceClient.GetShopifySettingsAsync();
        }
    }
}
